// A plain stand-in for the Unity engine (UnityEngine), not the engine: its values, settings, media and
// attributes, as far as the game's scripts use them.
using System;
using System.IO;
using System.Linq;
using StbImageWriteSharp;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static float Distance(Vector3 a, Vector3 b)
        {
            return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
        }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public static Quaternion identity { get { return new Quaternion { w = 1f }; } }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) { return random.Next(minInclusive, maxExclusive); }
        public static float Range(float minInclusive, float maxInclusive) { return minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive); }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; internal set; }
        public static double timeAsDouble { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, IPhonePlayer, Android, LinuxPlayer }

    public static class Application
    {
        static string persistent = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ActionGame");
        static string cache = Path.Combine(Path.GetTempPath(), "ActionGame");
        public static int targetFrameRate = -1;
        /// <summary>
        /// This is fixed at LinuxPlayer whatever the machine, where Unity reports the platform it
        /// runs on; a test may set it.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static event Action quitting;

        // Folders on this machine; the host may point them elsewhere.
        public static string persistentDataPath { get { Directory.CreateDirectory(persistent); return persistent; } set { persistent = value; } }
        public static string temporaryCachePath { get { Directory.CreateDirectory(cache); return cache; } set { cache = value; } }
        /// <summary>
        /// Unlike Unity, which closes the player, Quit here only raises quitting, and the process
        /// keeps running.
        /// </summary>
        public static void Quit() { if (quitting != null) quitting(); }
    }

    public static class QualitySettings
    {
        public static int vSyncCount = 1;
    }

    public static class Screen
    {
        public static int width = 1280, height = 720;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public enum SystemLanguage { English, German }

    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    /// <summary>An orthographic camera: WorldToScreenPoint maps world units onto the screen around its position.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera"); } }
        /// <summary>
        /// Unlike Unity, the camera's rotation, viewport and projection mode are ignored. With the
        /// 1280×720 screen and size 5, one unit is 720 / 10 = 72 pixels, so a point 2 units right
        /// of the camera lands at x 2 × 72 + 640 = 784.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float pixelsPerUnit = Screen.height / (2f * orthographicSize);
            Vector3 eye = transform.position;
            return new Vector3((position.x - eye.x) * pixelsPerUnit + Screen.width / 2f, (position.y - eye.y) * pixelsPerUnit + Screen.height / 2f, position.z - eye.z);
        }
    }

    /// <summary>No animation runs: Play records the state, which the host reads as state.</summary>
    public class Animator : Behaviour
    {
        public float speed = 1f;
        public string state { get; private set; }
        public void Play(string stateName) { state = stateName; }
    }

    public class AudioClip : Object { }

    /// <summary>No sound is made: the source only keeps its clip, pitch and whether it plays.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class Collider2D : Behaviour { }

    public enum TextureFormat { RGB24 }

    public class Texture2D : Object
    {
        readonly int width, height;
        readonly byte[] pixels;
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 3];
        }
        // There is no renderer: the pixels read from the screen stay blank.
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
        public byte[] EncodeToPNG()
        {
            using (MemoryStream png = new MemoryStream())
            {
                new ImageWriter().WritePng(pixels, width, height, ColorComponents.RedGreenBlue, png);
                return png.ToArray();
            }
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    public static class Resources
    {
        /// <summary>Reads Resources/path.txt beside the program, where the build copies the game's Resources folder.</summary>
        public static T Load<T>(string path) where T : Object
        {
            // Only text assets are found: for any T that a TextAsset cannot be cast to, the
            // as-cast gives null, while Unity loads every asset type from Resources.
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) as T : null;
        }
    }
}
