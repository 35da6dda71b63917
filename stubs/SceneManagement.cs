// A plain stand-in for Unity's scene management (UnityEngine.SceneManagement), not the engine: the host registers
// its build list with a builder for each scene, and a load takes effect at the end of the frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly List<string> build = new List<string>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static Scene active = new Scene { buildIndex = -1 };

        /// <summary>Stand-in only: adds the next scene of the build list, with what makes its objects.</summary>
        public static void AddToBuild(string name, Action builder)
        {
            build.Add(name);
            builders[name] = builder;
        }

        public static Scene GetActiveScene() { return active; }

        public static void LoadScene(string sceneName)
        {
            if (builders.ContainsKey(sceneName))
                EngineLoop.pendingScene = sceneName;
            else
                Debug.Log("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
        }

        internal static void Activate(string name)
        {
            active = new Scene { name = name, buildIndex = build.IndexOf(name) };
            builders[name]();
        }
    }
}
