// The host's start: loads level 0, then runs frames of 1/60 s on the commands read from standard
// input, one a line, until the input ends. See the README for the commands.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    const float FrameTime = 1f / 60f;

    public static void Main()
    {
        Host.LevelBuilder = Levels.Build;
        Host.LoadLevel(0);
        Host.Frame(FrameTime);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length > 0 && !line.TrimStart().StartsWith("#"))
            {
                Console.WriteLine("> " + line.Trim());
                Execute(line);
            }
        }
    }

    public static void Execute(string line)
    {
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "click":
                GameObject target = GameObject.Find(words[1]);
                if (target == null)
                {
                    Console.WriteLine("No active object named " + words[1]);
                    return;
                }
                Host.Press(Input.mousePosition, target);
                Host.Frame(FrameTime);
                Host.Release();
                Host.Frame(FrameTime);
                break;
            case "tap":
                Host.Press(new Vector3(Number(words[1]), Number(words[2]), 0), null);
                Host.Frame(FrameTime);
                Host.Release();
                Host.Frame(FrameTime);
                break;
            case "key":
                if (words[1] != "escape")
                {
                    Console.WriteLine("Unknown key: " + words[1]);
                    return;
                }
                Host.PressKey(KeyCode.Escape);
                Host.Frame(FrameTime);
                break;
            case "wait":
                Host.Run(Number(words[1]));
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine("Unknown command: " + line.Trim());
                break;
        }
    }

    static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    /// <summary>Each active text that isn't empty as "name: text" (a line break as " / "), then the ragdoll's position and,
    /// while the round's arrow shows, the direction it points in (minus its forward).</summary>
    static void Show()
    {
        foreach (MyDynamicFont font in UnityEngine.Object.FindObjectsOfType(typeof(MyDynamicFont)))
        {
            if (font._Text.Length > 0)
            {
                Console.WriteLine(font.name + ": " + font._Text.Replace("§", " / "));
            }
        }
        foreach (TextMesh text in UnityEngine.Object.FindObjectsOfType(typeof(TextMesh)))
        {
            if (text.text.Length > 0)
            {
                Console.WriteLine(text.name + ": " + text.text.Replace("\n", " / "));
            }
        }
        if (Levels.Torso != null)
        {
            Console.WriteLine("ragdoll: " + Levels.Torso.position);
        }
        if (Levels.Arrow != null && Levels.Arrow.activeSelf)
        {
            Console.WriteLine("arrow: " + -(Levels.Arrow.transform.rotation * Vector3.forward));
        }
    }
}
