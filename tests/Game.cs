// Drives the game as the example host does: levels built by the example's own builders, frames run
// through the stand-in's loop, clicks and taps as the example's commands give them.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Game
{
    [ModuleInitializer]
    internal static void Initialize()
    {
        string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", folder);
        Host.LevelBuilder = Levels.Build;
    }

    /// <summary>A new player: no preferences and no save files.</summary>
    public static void NewPlayer()
    {
        WaitForSaves();
        PlayerPrefs.DeleteAll();
        foreach (string file in Directory.GetFiles(Application.persistentDataPath, "*.sav"))
        {
            File.Delete(file);
        }
    }

    /// <summary>Waits until the save threads have written their files.</summary>
    public static void WaitForSaves()
    {
        while (SaveData._IsSaving || SaveData2._IsSaving)
        {
            System.Threading.Thread.Sleep(1);
        }
    }

    public static void Menu()
    {
        NewPlayer();
        Host.LoadLevel(0);
        Host.Frame(1f / 60f);
    }

    /// <summary>A round of that mode chosen in the menu, started with no bonus bombs.</summary>
    public static BombManager Round(string modeButton, bool start = true)
    {
        Menu();
        Do("click " + modeButton);
        Do("wait 0.1");
        if (start)
        {
            Do("click StartButton");
        }
        return UnityEngine.Object.FindObjectOfType<BombManager>();
    }

    public static void Do(string command) { Program.Execute(command); }

    public static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<MyDynamicFont>()._Text;
    }

    public static bool Shown(string name) { return GameObject.Find(name) != null; }

    /// <summary>What the game printed while the action ran.</summary>
    public static string Log(Action action)
    {
        TextWriter old = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(old);
        }
        return log.ToString();
    }

    public static object Field(object target, string name)
    {
        return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
    }

    public static void SetField(object target, string name, object value)
    {
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    /// <summary>Moves the whole ragdoll by an offset, as a long flight would.</summary>
    public static void MoveRagdoll(BombManager manager, Vector3 offset)
    {
        foreach (BodyPart part in manager._BodyParts)
        {
            part.transform.position += offset;
        }
    }

    /// <summary>Runs frames of 1/60 s until the condition holds, for that many seconds at the most.</summary>
    public static bool RunUntil(Func<bool> condition, float seconds)
    {
        for (int i = 0; i < seconds * 60 && !condition(); i++)
        {
            Host.Frame(1f / 60f);
        }
        return condition();
    }
}
