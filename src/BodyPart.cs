/*
 * Relays Unity physics collisions on this object to OnCollision subscribers, passing itself as
 * sender.
 */
using UnityEngine;

public class BodyPart : MonoBehaviour
{
    public bool _CorrectPosition = false;
    public bool _CorrectRotation = false;
    public float _CorrectPositionTreshold = 1f;
    public float _CorrectTreshold = 90f;

    public event OnCollisionHandler OnCollision;

    private void Start()
    {
    }

    private void OnCollisionEnter(Collision c)
    {
        // Without subscribers the event is null, and invoking it would throw.
        if (this.OnCollision != null)
        {
            this.OnCollision(this, c);
        }
    }
}
