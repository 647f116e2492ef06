// Stand-in for Unity's UnityEngine.SceneManagement: scenes are registered with AddScene (stand-in API) as
// code that builds them; LoadScene replaces every object not kept by DontDestroyOnLoad.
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
        private static readonly List<(string Name, int Index, Action Build)> Scenes = new List<(string, int, Action)>();
        private static Scene _active;
        private static int _pending = -1;

        // Stand-in API: registers the scene `name` with its build index and the code that builds it.
        public static void AddScene(string name, int buildIndex, Action build)
        {
            Scenes.RemoveAll(s => s.Name == name);
            Scenes.Add((name, buildIndex, build));
        }

        public static Scene GetActiveScene() => _active;
        public static void LoadScene(string sceneName) => Load(Scenes.FindIndex(s => s.Name == sceneName), sceneName);
        public static void LoadScene(int sceneBuildIndex) => Load(Scenes.FindIndex(s => s.Index == sceneBuildIndex), "#" + sceneBuildIndex);

        // At the end of the current frame (or of the command being run); at once when no frame runs.
        private static void Load(int index, string scene)
        {
            if (index < 0) Debug.LogError("Scene '" + scene + "' couldn't be loaded because it has not been added to the build settings.");
            else if (Engine.Busy) _pending = index;
            else
            {
                _pending = index;
                LoadPending();
            }
        }

        // Destroys the old scene, builds the new one without messages, then Awake and OnEnable in creation order,
        // OnLevelWasLoaded(buildIndex) to every object, and Start.
        internal static void LoadPending()
        {
            while (_pending >= 0)
            {
                var scene = Scenes[_pending];
                _pending = -1;
                Engine.Loading = true;
                try
                {
                    Engine.EndOfFrame();
                    foreach (var go in Engine.Objects.ToArray())
                        if (go.transform.parent is null && !go.Keep && !go.IsPrefab) Engine.DestroyNow(go);
                    _active = new Scene { name = scene.Name, buildIndex = scene.Index };
                    Engine.Building = true;
                    try { scene.Build(); }
                    finally { Engine.Building = false; }
                    foreach (var c in Engine.Components.ToArray()) if (!c.Awoken) Engine.Wake(c);
                    Engine.EndOfFrame(); // what Awake destroyed (a second copy of a kept object) goes before Start
                    Engine.Broadcast("OnLevelWasLoaded", scene.Index);
                    Engine.RunStarts();
                }
                finally { Engine.Loading = false; }
            }
        }

        internal static void Reset()
        {
            Scenes.Clear();
            (_active, _pending) = (default, -1);
        }
    }
}
