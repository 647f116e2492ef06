// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour and the
// serialization attributes. A destroyed Object equals null and is false, while its C# fields stay readable.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public class Object
    {
        internal bool Destroyed;
        private string _name;

        public virtual string name { get => _name; set => _name = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.Destroyed, bNull = b is null || b.Destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.Destroyed;
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static T Instantiate<T>(T original) where T : Object => Engine.Instantiate(original, null, null, default);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Instantiate(original, parent, null, default);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Engine.Instantiate(original, null, position, rotation);

        // Takes effect at the end of the frame; OnDestroy runs before the object counts as destroyed.
        public static void Destroy(Object obj)
        {
            if (obj is null || obj.Destroyed || Engine.PendingDestroy.Contains(obj)) return;
            Engine.PendingDestroy.Add(obj);
        }

        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (!(go is null)) go.transform.root.gameObject.Keep = true;
        }
    }

    public class Component : Object
    {
        internal GameObject Owner;
        internal bool Awoken, EnableSent, Started;

        public GameObject gameObject => Owner;
        public Transform transform => Owner.transform;
        public override string name { get => Owner.name; set => Owner.name = value; }
        public T GetComponent<T>() => Owner.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => Owner.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Owner.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => Owner.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        // OnEnable / OnDisable follow when an awake behaviour of an active object is switched.
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (Awoken && Engine.Wakes(Owner)) { if (value) Engine.Enable(this); else Engine.Disable(this); }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        // Calls the method (public or not) after `time` seconds of game time, also if the object was deactivated
        // meanwhile; dropped when the object is destroyed.
        public void Invoke(string methodName, float time)
        {
            Engine.Later(time, this, () =>
            {
                if (!Engine.Send(this, methodName)) Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
            });
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        internal bool IsPrefab, Keep, ActiveSelf = true;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        // With typeof(RectTransform) among the components, the object's transform is a RectTransform.
        public GameObject(string name, params Type[] components)
            : this(name, components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform())
        {
            foreach (var type in components) AddComponent(type);
        }

        internal GameObject(string name, Transform transform)
        {
            this.name = name;
            Attach(transform);
            Engine.Objects.Add(this);
        }

        // Stand-in API: a prefab is never awake nor updated, survives scene loads and is not shown by the host;
        // what is parented under it belongs to it.
        public static GameObject CreatePrefab(string name) => new GameObject(name) { IsPrefab = true };

        public Transform transform => (Transform)Components[0];
        public bool activeSelf => ActiveSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (var t = transform; !(t is null); t = t.Parent)
                    if (!t.Owner.ActiveSelf || t.Owner.Destroyed) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (ActiveSelf == value) return;
            bool was = Engine.Wakes(this);
            ActiveSelf = value;
            Engine.Changed(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return transform;
            if (type == typeof(RectTransform)) return transform as RectTransform ?? transform.ToRect();
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(required.m_Type0) is null) AddComponent(required.m_Type0);
            var component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            if (Engine.Wakes(this)) Engine.Wake(component);
            return component;
        }

        internal void Attach(Component component)
        {
            component.Owner = this;
            Components.Add(component);
            Engine.Components.Add(component);
        }

        public T GetComponent<T>()
        {
            foreach (var c in Components) if (c is T t) return t;
            return default;
        }

        public Component GetComponent(Type type) => Components.FirstOrDefault(type.IsInstanceOfType);

        // As Unity's documentation puts it, the object called on is always searched; without includeInactive,
        // children switched off (SetActive(false)) are skipped with what is under them. Scripts find the content
        // of a panel that is still hidden (UIManagerScript.Awake, TutorialPanelScript.Init).
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        private void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.ActiveSelf && go != this) return;
            found.AddRange(go.Components.OfType<T>());
            foreach (var child in go.transform.Children) Collect(child.Owner, includeInactive, found);
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; !(t is null); t = t.Parent)
            {
                var c = t.Owner.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }
    }
}
