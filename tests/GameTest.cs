using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets its own data folders and reads what the game logs; it starts a scene as the example does and
/// drives it with the example's commands.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly string folder = Directory.CreateTempSubdirectory().FullName;
    readonly TextWriter output = Console.Out;
    protected readonly StringWriter log = new StringWriter();

    protected GameTest()
    {
        Application.persistentDataPath = Path.Combine(folder, "data");
        Application.temporaryCachePath = Path.Combine(folder, "cache");
        Console.SetOut(log);
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        Console.SetOut(output);
        Directory.Delete(folder, true);
    }

    protected static GlobalControl Control { get { return GlobalControl.control; } }

    protected static void Do(params string[] commands)
    {
        foreach (string command in commands)
            Program.Execute(command);
    }

    // Writes the save files as a game played before would have left them.
    protected static void Saved(Action<GlobalControl> change)
    {
        GlobalControl saved = new GameObject("Saved").AddComponent<GlobalControl>();
        change(saved);
        saved.Save();
        saved.SavePointsAndGameSettings();
        EngineLoop.Reset();
    }

    protected static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }

    protected static GameObject Named(string name)
    {
        return Object.FindObjectsOfType<Transform>().First(t => t.name == name).gameObject;
    }

    protected static bool Active(string name)
    {
        return Object.FindObjectsOfType<Transform>().Any(t => t.name == name);
    }

    protected static string State(string name) { return Named(name).GetComponent<Animator>().state; }
}
