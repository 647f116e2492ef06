// The example's editor: plain helpers that make the scenes' objects the way Unity's editor would.
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Ui
{
    // An object under parent (parented first, so that a prefab's children stay asleep).
    public static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent) go.transform.SetParent(parent, false);
        if (!active) go.SetActive(false);
        return go;
    }

    public static GameObject Make(string name, GameObject parent, bool active = true)
    {
        return Make(name, parent ? parent.transform : null, active);
    }

    public static T Add<T>(string name, GameObject parent, bool active = true) where T : Component
    {
        return Make(name, parent, active).AddComponent<T>();
    }

    public static Text Label(string name, GameObject parent, string text = "", string key = null)
    {
        var label = Add<Text>(name, parent);
        label.text = text;
        if (key != null) label.gameObject.AddComponent<TextLocalization>().TextKey = key;
        return label;
    }

    public static Button Btn(string name, GameObject parent, UnityAction onClick = null, bool active = true)
    {
        var go = Make(name, parent, active);
        var image = go.AddComponent<Image>();
        image.sprite = Art(name);
        var button = go.AddComponent<Button>();
        button.image = image;
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    public static Image Img(string name, GameObject parent, Sprite sprite = null, bool active = true)
    {
        var image = Add<Image>(name, parent, active);
        image.sprite = sprite ?? Art(name);
        return image;
    }

    public static Slider Slide(string name, GameObject parent)
    {
        return Add<Slider>(name, parent);
    }

    public static GameObject Panel(string name, GameObject parent, bool active = false)
    {
        var go = Make(name, parent, active);
        go.AddComponent<RectTransform>();
        return go;
    }

    public static GameObject Prefab(string name)
    {
        return GameObject.CreatePrefab(name);
    }

    // Blank art, named for what it stands for.
    public static Sprite Art(string name)
    {
        return new Sprite(name, 100, 100);
    }

    public static Sprite[] Arts(params string[] names)
    {
        var sprites = new Sprite[names.Length];
        for (int i = 0; i < names.Length; i++) sprites[i] = Art(names[i]);
        return sprites;
    }

    // A private [SerializeField] field, as the inspector sets it.
    public static void Set(object target, string field, object value)
    {
        var type = target.GetType();
        FieldInfo info = null;
        while (info == null && type != null)
        {
            info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            type = type.BaseType;
        }
        info.SetValue(target, value);
    }

    // Highlights a control ("<- here" on look) at the quest steps given as (quest, step) pairs; the control
    // stays usable at the other steps.
    public static TutorialLighter Lighter(GameObject control, params Vector2[] steps)
    {
        var lighter = Add<TutorialLighter>("Lighter", control);
        Set(lighter, "_stepIds", steps);
        Set(lighter, "_linkedControl", control);
        lighter.DontDisable = true;
        Label("Hint", lighter.gameObject, "<- here");
        return lighter;
    }
}
