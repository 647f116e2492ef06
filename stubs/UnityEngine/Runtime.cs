// Stand-in for Unity's runtime services: Application, Time, Debug, PlayerPrefs (a file in
// persistentDataPath), Resources.Load (files copied to <output>/Resources) and Input (fed by the host).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public enum SystemLanguage { English, Russian }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        private static string _dataPath;

        // From SetPersistentDataPath, else env GAME_SAVE_DIR, else <current dir>/save; created when missing.
        public static string persistentDataPath
        {
            get
            {
                var path = _dataPath ?? Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
                path = Path.GetFullPath(string.IsNullOrEmpty(path) ? "save" : path);
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void SetPersistentDataPath(string path) => _dataPath = path;
        public static bool isEditor { get; private set; }
        public static void SetEditor(bool editor) => isEditor = editor;
        public static bool runInBackground { get; set; }

        /// <summary>
        /// Only English or Russian, taken from the LANG environment variable (a value starting with
        /// ru); Unity asks the operating system and knows many more languages.
        /// </summary>
        public static SystemLanguage systemLanguage =>
            (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("ru", StringComparison.OrdinalIgnoreCase) ? SystemLanguage.Russian : SystemLanguage.English;

        /// <summary>
        /// Never reports carrier data, unlike Unity, which tells a mobile data connection from a
        /// local network.
        /// </summary>
        public static NetworkReachability internetReachability =>
            NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;

        /// <summary>
        /// Only logs the address; Unity opens it in the system's browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);

        // Destroys every object (OnDestroy runs) and ends the host's run.
        public static void Quit() => Host.Quit();
    }

    public static class Time
    {
        private static double _time;
        /// <summary>
        /// A fixed step set by the host, so every frame lasts as long; Unity measures each frame.
        /// </summary>
        public static float deltaTime => Host.FrameStep;
        public static float time => (float)_time;
        public static int frameCount { get; private set; }

        internal static void Step()
        {
            frameCount++;
            _time += Host.FrameStep;
        }

        internal static void Reset() => (_time, frameCount) = (0, 0);
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Write(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Host.Write("Warning: " + message);
        public static void LogError(object message) => Host.Write("Error: " + message);

        public static void LogException(Exception e)
        {
            var all = (e.StackTrace ?? "").Split('\n').Select(l => l.TrimEnd()).ToList();
            var own = all.Where(l => !Regex.IsMatch(l, @"^\s*at (System|Microsoft|Interop)\.")).ToList();
            var frames = (own.Count > 0 ? own : all).Take(3);
            Host.Write("Exception: " + e.GetType().Name + ": " + e.Message + "\n" + string.Join("\n", frames));
        }
    }

    public static class PlayerPrefs
    {
        private static string _file;
        private static Dictionary<string, object> _values;

        // Loaded lazily from <persistentDataPath>/PlayerPrefs.txt, again when that folder changes.
        private static Dictionary<string, object> Values
        {
            get
            {
                var file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
                if (_values != null && file == _file) return _values;
                (_file, _values) = (file, new Dictionary<string, object>());
                if (File.Exists(file))
                    foreach (var parts in File.ReadAllLines(file).Select(l => l.Split('\t')).Where(p => p.Length == 3))
                        _values[parts[0]] = parts[1] == "f" ? float.Parse(parts[2], CultureInfo.InvariantCulture) : (object)int.Parse(parts[2], CultureInfo.InvariantCulture);
                return _values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;

        public static void Save()
        {
            var lines = Values.Select(kv => kv.Key + (kv.Value is float ? "\tf\t" : "\ti\t") + Convert.ToString(kv.Value, CultureInfo.InvariantCulture));
            File.WriteAllLines(_file, lines);
        }

        internal static void Reset() => _values = null;
    }

    public static class Resources
    {
        // The TextAsset of <output>/Resources/<path>.<any extension>, or null.
        public static Object Load(string path)
        {
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            var name = Path.GetFileName(path);
            // Any matching file becomes a TextAsset, whatever its extension; Unity loads images
            // and other assets as their own types.
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, name + ".*").FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name) : null;
            return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = name };
        }
    }

    public enum KeyCode
    {
        /// <summary>
        /// Only a few keys, numbered by their order here; in Unity A is 97 and Space is 32, so
        /// casts to int differ.
        /// </summary>
        None, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Space, Escape, Return
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    // Keys and touches are set by the host's `key` and `touch` commands.
    public static class Input
    {
        private static readonly Dictionary<KeyCode, int> Held = new Dictionary<KeyCode, int>(); // key -> first frame
        internal static Touch[] Touches = new Touch[0];
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetKey(KeyCode key) => Held.ContainsKey(key);
        public static bool GetKeyDown(KeyCode key) => Held.TryGetValue(key, out var frame) && frame == Time.frameCount;
        public static Touch[] touches => (Touch[])Touches.Clone();
        public static int touchCount => Touches.Length;
        internal static void Press(KeyCode key) => Held[key] = Time.frameCount + 1;
        internal static void Release(KeyCode key) => Held.Remove(key);

        internal static void Reset()
        {
            Held.Clear();
            Touches = new Touch[0];
            mousePosition = default;
        }
    }
}
