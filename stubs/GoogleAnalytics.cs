/*
 * Stand-in for the analytics plug-in (no analytics service is reached here): a scene object that
 * logs each screen name it is given. The last one awoken is the instance.
 */
using UnityEngine;

public class GoogleAnalytics : MonoBehaviour
{
    public static GoogleAnalytics instance;

    void Awake()
    {
        instance = this;
    }

    public void LogScreen(string title)
    {
        Debug.Log("Analytics: screen " + title);
    }
}
