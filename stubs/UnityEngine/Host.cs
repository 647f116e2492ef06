// Stand-in for the Unity player: the frame loop, and the console that is the player's screen and fingers.
// One command a line (a path holding spaces goes in double quotes):
//   look                        the active scene, then every active object's Text ("PATH: text", with
//                               "[color R G B]" where it is not white and "[angle A]" where it is turned about
//                               the vertical axis), the main Camera ("PATH [camera X Y Z, angle A]"), Button
//                               ("PATH [button]" or "[button, not interactable]"), Slider ("PATH [slider 0.50]")
//                               filled Image ("PATH [fill 0.50]") and Image whose sprite a script chose
//                               ("PATH [sprite NAME]"), in hierarchy order
//   click PATH                  the Button's onClick where it is interactable, else the pointer down and click
//                               handlers; like a tap, it reaches the nearest parent that takes it
//   drag PATH PATH              begin drag, drag, drop on the second object (or the nearest parent, else the
//                               first child, that takes a drop), end drag
//   slide PATH VALUE            sets the Slider's value (onValueChanged runs)
//   key KEY SECONDS             holds KEY (a KeyCode: W, A, Q, ...) for SECONDS of frames; GetKeyDown on the first
//   touch move DX DY [SECONDS]  one finger moving DX,DY pixels a frame
//   touch zoom D [SECONDS]      two fingers side by side moving apart D pixels a frame each (D < 0: pinching)
//   touch rotate D [SECONDS]    two fingers one above the other: the upper moves D pixels a frame right, the
//                               lower D left (D < 0: the other way round)
//   wait SECONDS                runs SECONDS / FrameStep frames
//   pause | resume              OnApplicationPause(true | false) to every object
//   quit                        Application.Quit()
// PATH: the path `look` prints ("Canvas/BuildPanel/Close"; siblings of one name are told apart as "Name#2"),
// or its end (e.g. the object's name) where that is unique among active objects.
// Each command is followed by one frame; key, touch and wait run their own frames instead (at least one; touch
// without SECONDS: one). What a command shows goes to standard output; log lines to standard error and Host.Log.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        private static bool _quit;

        // Log lines (Debug, sounds, notifications, analytics), for tests.
        public static readonly List<string> Log = new List<string>();

        // Seconds of game time a frame lasts: Time.deltaTime.
        public static float FrameStep { get; set; } = 0.1f;

        internal static void Write(string line)
        {
            Console.Error.WriteLine(line);
            Log.Add(line);
        }

        // Destroys everything (also kept objects and prefabs), forgets the scenes, time, timers, input and log.
        public static void Reset()
        {
            foreach (var go in Engine.Objects.ToArray()) if (go.transform.parent is null) Engine.DestroyNow(go);
            Engine.Objects.Clear();
            Engine.Components.Clear();
            Engine.Ticking.Clear();
            Engine.PendingDestroy.Clear();
            Engine.Ticks.Clear();
            Engine.Building = Engine.InFrame = Engine.InCommand = Engine.Loading = _quit = false;
            SceneManager.Reset();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reset();
            NotificationManager.Scheduled.Clear();
            FrameStep = 0.1f;
            Log.Clear();
        }

        // One frame: Start where due, Update, tweens, Invoke timers and animation events, then the end-of-frame
        // destroys and a pending scene load.
        public static void Frame()
        {
            if (Engine.InFrame || _quit) return;
            Engine.InFrame = true;
            try
            {
                Time.Step();
                Engine.RunStarts();
                Engine.RunUpdates();
                Engine.RunTicks();
                Engine.EndOfFrame();
                SceneManager.LoadPending();
            }
            finally { Engine.InFrame = false; }
        }

        internal static void Quit()
        {
            if (_quit) return;
            _quit = true;
            foreach (var go in Engine.Objects.ToArray()) if (go.transform.parent is null && !go.IsPrefab) Engine.DestroyNow(go);
            Engine.EndOfFrame();
            PlayerPrefs.Save();
        }

        // The console loop, until quit; the end of the input closes the game as quit does.
        public static void Run(TextReader input, TextWriter output)
        {
            string line;
            while (!_quit && (line = input.ReadLine()) != null)
            {
                var shown = Execute(line);
                if (shown.Length > 0) output.WriteLine(shown);
                output.Flush();
            }
            Quit();
        }

        // Runs one command and its frames; returns what the player sees.
        public static string Execute(string command)
        {
            var args = Regex.Matches(command, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToList();
            if (args.Count == 0 || args[0].StartsWith("#")) return "";
            int frames = 1;
            Action<int> eachFrame = null;
            Action after = null;
            string shown;
            Engine.InCommand = true;
            try { shown = Command(args, ref frames, ref eachFrame, ref after); }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException t ? t.InnerException : e);
                shown = "";
            }
            finally { Engine.InCommand = false; }
            for (int i = 0; i < frames && !_quit; i++)
            {
                try
                {
                    eachFrame?.Invoke(i);
                    Frame();
                }
                catch (Exception e) { Debug.LogException(e); }
            }
            after?.Invoke();
            return shown;
        }

        private const string Usage = "Commands: look, click PATH, drag PATH PATH, slide PATH VALUE, key KEY SECONDS, " +
                                     "touch move DX DY|zoom D|rotate D [SECONDS], wait SECONDS, pause, resume, quit";

        private static string Command(List<string> a, ref int frames, ref Action<int> eachFrame, ref Action after)
        {
            string rest = string.Join(" ", a.Skip(1));
            switch (a[0].ToLowerInvariant())
            {
                case "look": return Look();
                case "click": return a.Count < 2 ? "Usage: click PATH" : Click(rest);
                case "drag": return a.Count != 3 ? "Usage: drag PATH PATH" : Drag(a[1], a[2]);
                case "slide":
                {
                    if (a.Count < 3 || !Number(a[a.Count - 1], out var value)) return "Usage: slide PATH VALUE";
                    var path = string.Join(" ", a.Skip(1).Take(a.Count - 2));
                    var go = Find(path, out var error);
                    if (go == null) return error;
                    var slider = go.GetComponent<Slider>();
                    if (slider == null) return "No slider at " + path;
                    slider.value = value;
                    return "";
                }
                case "key":
                {
                    if (a.Count != 3 || !Enum.TryParse<KeyCode>(a[1], true, out var key) || !Number(a[2], out var seconds)) return "Usage: key KEY SECONDS";
                    frames = Frames(seconds);
                    Input.Press(key);
                    after = () => Input.Release(key);
                    return "";
                }
                case "touch":
                {
                    var n = a.Skip(2).Select(s => Number(s, out var v) ? v : float.NaN).ToArray();
                    int count = a.Count > 1 && a[1] == "move" ? 2 : 1;
                    if (a.Count < 3 || n.Any(float.IsNaN) || n.Length < count || count == 1 && a[1] != "zoom" && a[1] != "rotate")
                        return "Usage: touch move DX DY|zoom D|rotate D [SECONDS]";
                    frames = n.Length > count ? Frames(n[count]) : 1;
                    float d = n[0], dy = count == 2 ? n[1] : 0;
                    eachFrame = a[1] == "move" ? i => Input.Touches = new[] { Finger(0, 500 + d * (i + 1), 500 + dy * (i + 1), d, dy) }
                        : a[1] == "zoom" ? i => Input.Touches = new[] { Finger(0, 300 - d * (i + 1), 500, -d, 0), Finger(1, 700 + d * (i + 1), 500, d, 0) }
                        : i => Input.Touches = new[] { Finger(0, 500 + d * (i + 1), 800, d, 0), Finger(1, 500 - d * (i + 1), 200, -d, 0) };
                    after = () => Input.Touches = new Touch[0];
                    return "";
                }
                case "wait":
                    if (a.Count != 2 || !Number(a[1], out var wait)) return "Usage: wait SECONDS";
                    frames = Frames(wait);
                    return "";
                case "pause":
                case "resume":
                    Engine.Broadcast("OnApplicationPause", a[0] == "pause");
                    return "";
                case "quit":
                    Application.Quit();
                    return "";
                default: return "Unknown command '" + a[0] + "'. " + Usage;
            }
        }

        private static bool Number(string s, out float value) => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        private static int Frames(float seconds) => Math.Max(1, (int)Math.Round(seconds / FrameStep));

        private static Touch Finger(int id, float x, float y, float dx, float dy) =>
            new Touch { fingerId = id, position = new Vector2(x, y), deltaPosition = new Vector2(dx, dy), phase = TouchPhase.Moved };

        private static string Sprite(Image image) => image.SpriteSet && image.sprite != null ? " [sprite " + image.sprite.name + "]" : "";

        // A text coloured other than white, as the scripts mark a missing resource in red.
        private static string Tint(Color c) => c.r == 1 && c.g == 1 && c.b == 1 ? "" : " [color " + F(c.r) + " " + F(c.g) + " " + F(c.b) + "]";

        // A building's sign turns with the camera: its angle about the vertical axis, in whole degrees.
        private static string Turn(Transform t) => Angle(t) == 0 ? "" : " [angle " + Angle(t) + "]";
        private static int Angle(Transform t) => (int)Math.Round(t.rotation.eulerAngles.y) % 360;

        private static string F(float value) => value.ToString("0.00", CultureInfo.InvariantCulture);

        private static string Look()
        {
            var screen = new StringBuilder("Scene: " + SceneManager.GetActiveScene().name);
            foreach (var (go, path) in Visible())
                foreach (var c in go.Components)
                {
                    var line = c switch
                    {
                        Text t when t.enabled && !string.IsNullOrWhiteSpace(t.text) => path + ": " + t.text.Trim().Replace("\r", "").Replace("\n", " | ") + Tint(t.color) + Turn(t.transform),
                        Camera m when m == Camera.main => path + " [camera " + F(m.transform.position.x) + " " + F(m.transform.position.y) + " " +
                                                          F(m.transform.position.z) + ", angle " + Angle(m.transform) + "]",
                        Button b when b.enabled => path + (b.interactable ? " [button]" : " [button, not interactable]"),
                        Slider s when s.enabled => path + " [slider " + F(s.value) + "]",
                        Image i when i.enabled && (i.type == Image.Type.Filled || i.fillAmount < 1) => path + " [fill " + F(i.fillAmount) + "]" + Sprite(i),
                        Image i when i.enabled && i.SpriteSet && i.sprite != null => path + Sprite(i),
                        _ => null
                    };
                    if (line != null) screen.Append('\n').Append(line);
                }
            return screen.ToString();
        }

        // Active objects of the scene and the kept ones in hierarchy order, with their paths.
        private static List<(GameObject Go, string Path)> Visible()
        {
            var found = new List<(GameObject, string)>();
            Walk(Engine.Objects.Where(g => g.transform.parent is null && !g.IsPrefab).Select(g => g.transform).ToList(), "", found);
            return found;
        }

        private static void Walk(List<Transform> level, string prefix, List<(GameObject, string)> found)
        {
            foreach (var t in level)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                var namesakes = level.Where(s => s.name == t.name).ToList();
                var path = prefix + t.name + (namesakes.Count > 1 ? "#" + (namesakes.IndexOf(t) + 1) : "");
                found.Add((t.gameObject, path));
                Walk(t.Children, path + "/", found);
            }
        }

        // The object at a full path, or the one active object whose path ends with "/" + path.
        private static GameObject Find(string path, out string error)
        {
            error = null;
            var all = Visible();
            var exact = all.Where(v => v.Path == path).ToList();
            var matches = exact.Count == 1 ? exact : all.Where(v => Ends(v.Path, path) || Ends(Regex.Replace(v.Path, "#\\d+", ""), path)).ToList();
            if (matches.Count == 1) return matches[0].Go;
            error = matches.Count == 0 ? "No active object '" + path + "'."
                : "'" + path + "' is ambiguous: " + string.Join(", ", matches.Take(10).Select(m => m.Path)) + (matches.Count > 10 ? ", ..." : "");
            return null;
        }

        private static bool Ends(string full, string path) => full == path || full.EndsWith("/" + path);

        // Where a component of type T (an enabled behaviour) takes the event: the object or its nearest parent.
        private static GameObject At<T>(GameObject go)
        {
            for (var t = go.transform; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Any()) return t.gameObject;
            return null;
        }

        private static List<T> Handlers<T>(GameObject go) => go.Components.Where(c => c is T && c is Behaviour b && b.enabled).Cast<T>().ToList();

        private static string Click(string path)
        {
            var go = Find(path, out var error);
            if (go == null) return error;
            var data = new PointerEventData(null) { pointerEnter = go };
            var down = At<IPointerDownHandler>(go);
            var click = At<IPointerClickHandler>(go);
            if (down == null && click == null) return "Nothing to click at " + path;
            if (down != null) foreach (var h in Handlers<IPointerDownHandler>(down)) h.OnPointerDown(data);
            if (click == null) return "";
            var button = click.GetComponent<Button>();
            bool blocked = button != null && button.enabled && !button.interactable;
            data.pointerPress = click;
            foreach (var h in Handlers<IPointerClickHandler>(click)) h.OnPointerClick(data);
            return blocked ? path + " is not interactable" : "";
        }

        private static string Drag(string from, string to)
        {
            var a = Find(from, out var error);
            var b = a == null ? null : Find(to, out error);
            if (b == null) return error;
            var source = At<IBeginDragHandler>(a) ?? At<IDragHandler>(a);
            if (source == null) return "Nothing to drag at " + from;
            var data = new PointerEventData(null) { pointerPress = source, pointerDrag = source };
            foreach (var h in Handlers<IBeginDragHandler>(source)) h.OnBeginDrag(data);
            foreach (var h in Handlers<IDragHandler>(source)) h.OnDrag(data);
            data.pointerEnter = b;
            var target = At<IDropHandler>(b) ?? b.GetComponentsInChildren<Transform>().Select(t => t.gameObject).FirstOrDefault(g => Handlers<IDropHandler>(g).Any());
            if (target != null) foreach (var h in Handlers<IDropHandler>(target)) h.OnDrop(data);
            foreach (var h in Handlers<IEndDragHandler>(source)) h.OnEndDrag(data);
            return target == null ? "Nothing takes a drop at " + to : "";
        }
    }
}
