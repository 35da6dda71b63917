// The host's part, as the engine does it: loads a scene of the build list, runs its frames at 30 a second, and
// delivers the commands read from standard input as the touch screen and the physics engine would.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    public const float FrameTime = 1f / 30f;
    static bool quit;

    public static void Main(string[] args)
    {
        Application.quitting += () => quit = true;
        Start(args.Length > 0 ? args[0] : "Intro");
        Show();
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0)
                continue;
            Console.WriteLine("> " + line.Trim());
            try
            {
                Execute(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
            Show();
        }
    }

    /// <summary>Loads the scene from a fresh start and runs its first frame.</summary>
    public static void Start(string scene)
    {
        Scenes.Register();
        EngineLoop.Reset();
        SceneManager.LoadScene(scene);
        EngineLoop.RunFrame(FrameTime);
        EngineLoop.RunFrame(FrameTime);
    }

    /// <summary>
    /// Runs one command: "wait S", "shoot TYPE POINTS [Bullet|EnemyBullet]", or "Class.Method [number]" pressed as
    /// a button's OnClick on the active component of that class. A press or a shot is delivered within one frame.
    /// </summary>
    public static void Execute(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words[0] == "wait")
        {
            int frames = (int)Math.Round(double.Parse(words[1], CultureInfo.InvariantCulture) * 30);
            for (int i = 0; i < frames; i++)
                Frame();
            return;
        }
        if (words[0] == "shoot")
            Shoot(Enum.Parse<Bullet.BulletType>(words[1]), int.Parse(words[2]), words.Length > 3 ? words[3] : "EnemyBullet");
        else
            Press(words);
        Frame();
    }

    // A scene loaded at the end of a frame runs its first frame too, so that the screen shows it started.
    static void Frame()
    {
        string scene = SceneManager.GetActiveScene().name;
        EngineLoop.RunFrame(FrameTime);
        if (SceneManager.GetActiveScene().name != scene)
            EngineLoop.RunFrame(FrameTime);
    }

    static void Press(string[] words)
    {
        string[] call = words[0].Split('.');
        Component target = Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(c => c.GetType().Name == call[0] && c.enabled);
        if (target == null)
            throw new ArgumentException("no active " + call[0]);
        MethodInfo method = target.GetType().GetMethod(call[1], BindingFlags.Instance | BindingFlags.Public);
        if (method == null)
            throw new ArgumentException(call[0] + " has no method " + call[1]);
        object[] arguments = method.GetParameters()
            .Select((p, i) => Convert.ChangeType(words[i + 1], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        method.Invoke(target, arguments);
    }

    // A bullet with its collider and tag enters every active shield, as the physics engine reports a trigger.
    static void Shoot(Bullet.BulletType type, int hitPoints, string tag)
    {
        GameObject shot = new GameObject("Bullet");
        shot.tag = tag;
        Bullet bullet = shot.AddComponent<Bullet>();
        bullet.bulletType = type;
        bullet.hitPoints = hitPoints;
        Collider2D collider = shot.AddComponent<Collider2D>();
        foreach (Shield shield in Object.FindObjectsOfType<Shield>())
            shield.gameObject.SendMessage("OnTriggerEnter2D", collider);
    }

    /// <summary>Prints what the screen shows: the scene, each active Text and each Animator's state.</summary>
    public static void Show()
    {
        Console.WriteLine("[" + SceneManager.GetActiveScene().name + "]");
        foreach (Text text in Object.FindObjectsOfType<Text>())
            if (text.enabled)
                Console.WriteLine("  " + text.name + ": " + text.text.Replace("\n", "\\n") + (text.color.Equals(Color.red) ? " (red)" : ""));
        foreach (Animator animator in Object.FindObjectsOfType<Animator>())
            if (animator.state != null)
                Console.WriteLine("  " + animator.name + " <" + animator.state + ">");
    }
}
