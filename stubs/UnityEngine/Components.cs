// Stand-in for Unity's built-in components and assets: Camera, Animator (records parameters; animation
// events), AudioSource (logs Play, Pause and UnPause), Canvas, CanvasGroup, MeshRenderer, and blank
// placeholder assets (Sprite, Texture2D, AudioClip, TextAsset).
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public static Camera main =>
            Engine.Components.OfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera" && Engine.Live(c.gameObject));
    }

    public sealed class Animator : Behaviour
    {
        private Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        private List<(string Name, bool? Value, string Method)> _events = new List<(string, bool?, string)>();

        // Stand-in API: the triggers set so far, in order.
        public List<string> Triggers = new List<string>();

        public void SetTrigger(string name)
        {
            Triggers.Add(name);
            Fire(name, null);
        }

        public void SetBool(string name, bool value)
        {
            _bools[name] = value;
            Fire(name, value);
        }

        public bool GetBool(string name) => _bools.TryGetValue(name, out var value) && value;

        // Stand-in API: an animation event. When the clip started by SetTrigger(trigger), or by SetBool(boolName,
        // value), ends (0.3 s of game time later) `method` is sent to the behaviours of the animator's object.
        public void AddEvent(string trigger, string method) => _events.Add((trigger, null, method));
        public void AddEvent(string boolName, bool value, string method) => _events.Add((boolName, value, method));

        private void Fire(string name, bool? value)
        {
            foreach (var e in _events.Where(e => e.Name == name && e.Value == value))
                Engine.Later(0.3f, this, () => Engine.SendAll(gameObject, e.Method));
        }
    }

    public sealed class AudioSource : Behaviour
    {
        private bool _playing, _paused;
        private int _startFrame;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool mute { get; set; }
        public bool loop { get; set; }

        // A clip that does not loop lasts until the end of the frame it was started in.
        public bool isPlaying => _playing && !_paused && (loop || _startFrame == Time.frameCount);

        public void Play()
        {
            (_playing, _paused, _startFrame) = (true, false, Time.frameCount);
            Say("Play");
        }

        public void Pause()
        {
            if (!isPlaying) return;
            _paused = true;
            Say("Pause");
        }

        public void UnPause()
        {
            if (!_paused) return;
            _paused = false;
            Say("UnPause");
        }

        public void Stop() => _playing = false;

        private void Say(string action) =>
            Debug.Log("Sound: " + action + " " + (clip ? clip.name : "none") + " volume " + volume.ToString("0.##", CultureInfo.InvariantCulture));
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public class Renderer : Component
    {
        public Bounds bounds { get; set; }
    }

    public sealed class MeshRenderer : Renderer { }

    public class RectOffset
    {
        public int left, right, top, bottom;
        public int horizontal => left + right;
        public int vertical => top + bottom;
    }

    public sealed class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; }

        // Stand-in API: a blank sprite named for what it stands for, with its texture's size.
        public Sprite(string name, float width, float height)
        {
            this.name = name;
            texture = new Texture2D((int)width, (int)height) { name = name };
        }
    }

    public sealed class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; } // stand-in API: a silent clip
    }

    public sealed class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; } // stand-in API
    }
}
