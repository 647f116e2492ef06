// Stand-in for Unity's player loop internals: the objects, the messages found by reflection (Awake, OnEnable,
// Start, Update, OnDisable, OnDestroy, ...), destruction, timers and Instantiate's copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();        // creation order
        internal static readonly List<Component> Components = new List<Component>();       // creation order
        internal static readonly List<MonoBehaviour> Ticking = new List<MonoBehaviour>();  // those with Start or Update
        internal static readonly List<Object> PendingDestroy = new List<Object>();
        internal static readonly List<Func<bool>> Ticks = new List<Func<bool>>();          // true when done
        internal static bool Building, InFrame, InCommand, Loading;
        private static readonly Dictionary<(Type, string, int), MethodInfo> Methods = new Dictionary<(Type, string, int), MethodInfo>();
        private const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static bool Busy => InFrame || InCommand || Loading;

        internal static bool InPrefab(GameObject go)
        {
            var t = go.transform;
            while (!(t.Parent is null)) t = t.Parent;
            return t.Owner.IsPrefab;
        }

        internal static bool Live(GameObject go) => !go.Destroyed && go.activeInHierarchy && !InPrefab(go);
        internal static bool Wakes(GameObject go) => !Building && Live(go);
        private static bool Runs(MonoBehaviour b) => b.enabled && !b.Destroyed && Live(b.Owner);

        // The message `name` taking `argc` arguments (or none), declared on the type or a base, public or not.
        private static MethodInfo Find(Type type, string name, int argc)
        {
            if (Methods.TryGetValue((type, name, argc), out var found)) return found;
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var methods = t.GetMethods(All).Where(m => m.Name == name).ToList();
                found = methods.FirstOrDefault(m => m.GetParameters().Length == argc) ?? methods.FirstOrDefault(m => m.GetParameters().Length == 0);
            }
            return Methods[(type, name, argc)] = found;
        }

        // Sends a message as Unity does: an exception is logged and the game goes on.
        internal static bool Send(Component c, string name, params object[] args)
        {
            if (!(c is MonoBehaviour)) return false;
            var method = Find(c.GetType(), name, args.Length);
            if (method == null) return false;
            try { method.Invoke(c, method.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return true;
        }

        internal static void SendAll(GameObject go, string name)
        {
            foreach (var c in go.Components.ToArray()) Send(c, name);
        }

        internal static void Broadcast(string name, object arg)
        {
            foreach (var c in Components.ToArray())
                if (c.Awoken && !c.Destroyed && Live(c.Owner) && !Dying(c.Owner)) Send(c, name, arg);
        }

        // Destroyed at the end of this frame, itself or with a parent.
        private static bool Dying(GameObject go)
        {
            for (var t = go.transform; !(t is null); t = t.Parent) if (PendingDestroy.Contains(t.Owner)) return true;
            return false;
        }

        internal static void Wake(Component c)
        {
            if (c.Destroyed || !Wakes(c.Owner)) return;
            if (!c.Awoken)
            {
                c.Awoken = true;
                if (c is MonoBehaviour b && (Find(c.GetType(), "Start", 0) != null || Find(c.GetType(), "Update", 0) != null)) Ticking.Add(b);
                Send(c, "Awake");
            }
            Enable(c);
        }

        internal static void Enable(Component c)
        {
            if (c is MonoBehaviour b && !b.EnableSent && Runs(b) && !Building)
            {
                b.EnableSent = true;
                Send(b, "OnEnable");
            }
        }

        internal static void Disable(Component c)
        {
            if (!c.EnableSent) return;
            c.EnableSent = false;
            Send(c, "OnDisable");
        }

        // After activeSelf or the parent changed: Awake/OnEnable or OnDisable down the hierarchy.
        internal static void Changed(GameObject go, bool was)
        {
            if (Wakes(go) == was) return;
            if (was) Sleep(go); else WakeTree(go);
        }

        internal static void WakeTree(GameObject go)
        {
            if (!Wakes(go)) return;
            foreach (var c in go.Components.ToArray()) Wake(c);
            foreach (var child in go.transform.Children.ToArray()) WakeTree(child.Owner);
        }

        private static void Sleep(GameObject go)
        {
            foreach (var c in go.Components.ToArray()) Disable(c);
            foreach (var child in go.transform.Children.ToArray()) Sleep(child.Owner);
        }

        internal static void RunStarts()
        {
            foreach (var b in Ticking.ToArray())
                if (!b.Started && Runs(b))
                {
                    b.Started = true;
                    Send(b, "Start");
                }
        }

        internal static void RunUpdates()
        {
            foreach (var b in Ticking.ToArray())
                if (b.Started && Runs(b)) Send(b, "Update");
        }

        // A timer in game time, dropped when its owner is destroyed.
        internal static void Later(float delay, Object owner, Action action)
        {
            float due = Time.time + delay;
            Ticks.Add(() =>
            {
                if (!(owner is null) && owner.Destroyed) return true;
                if (Time.time + 1e-4f < due) return false;
                action();
                return true;
            });
        }

        internal static void RunTicks()
        {
            foreach (var tick in Ticks.ToArray())
            {
                bool done = true;
                try { done = tick(); }
                catch (Exception e) { Debug.LogException(e); }
                if (done) Ticks.Remove(tick);
            }
        }

        internal static void EndOfFrame()
        {
            while (PendingDestroy.Count > 0)
            {
                var list = PendingDestroy.ToArray();
                PendingDestroy.Clear();
                foreach (var obj in list) DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.Destroyed) return;
            if (obj is Component c)
            {
                // Destroying a Transform is ignored silently here; Unity refuses it as well, but
                // it logs an error.
                if (c is Transform) return;
                Disable(c);
                if (c.Awoken) Send(c, "OnDestroy");
                Forget(c);
                c.Owner.Components.Remove(c);
            }
            else if (obj is GameObject go)
            {
                var tree = new List<GameObject>();
                Subtree(go, tree);
                foreach (var g in tree) foreach (var comp in g.Components.ToArray()) Disable(comp);
                foreach (var g in tree) foreach (var comp in g.Components.ToArray()) if (comp.Awoken) Send(comp, "OnDestroy");
                foreach (var g in tree)
                {
                    g.Destroyed = true;
                    foreach (var comp in g.Components) Forget(comp);
                    Objects.Remove(g);
                }
                go.transform.Parent?.Children.Remove(go.transform);
            }
            else obj.Destroyed = true;
        }

        private static void Forget(Component c)
        {
            c.Destroyed = true;
            Components.Remove(c);
            if (c is MonoBehaviour b) Ticking.Remove(b);
        }

        private static void Subtree(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (var child in go.transform.Children) Subtree(child.Owner, tree);
        }

        // Instantiate: copies the object with its children and components; serialized fields (public or
        // [SerializeField]) are copied, and references into the original point into the copy.
        internal static T Instantiate<T>(T original, Transform parent, Vector3? position, Quaternion rotation) where T : Object
        {
            var source = original as GameObject ?? (original as Component)?.gameObject;
            // Only GameObjects and Components are copied here; Unity's Instantiate also clones
            // other Objects, such as a ScriptableObject, which here throws this exception.
            if (source is null) throw new ArgumentException("The Object you want to instantiate is null or not a GameObject.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<Component>();
            bool building = Building;
            Building = true;
            try
            {
                var copy = Copy(source, map, pairs);
                copy.name = source.name + "(Clone)";
                foreach (var c in pairs) CopyFields(c, (Component)map[c], map);
                if (!(parent is null)) copy.transform.SetParent(parent, false);
                if (position.HasValue)
                {
                    copy.transform.position = position.Value;
                    copy.transform.rotation = rotation;
                }
            }
            finally { Building = building; }
            WakeTree(((Component)map[source.transform]).Owner);
            return (T)map[original];
        }

        private static GameObject Copy(GameObject source, Dictionary<object, object> map, List<Component> pairs)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new RectTransform() : new Transform())
            {
                ActiveSelf = source.ActiveSelf, tag = source.tag
            };
            map[source] = copy;
            map[source.transform] = copy.transform;
            pairs.Add(source.transform);
            foreach (var c in source.Components.Skip(1))
            {
                var component = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(component);
                map[c] = component;
                pairs.Add(c);
            }
            foreach (var child in source.transform.Children)
            {
                var childCopy = Copy(child.Owner, map, pairs).transform;
                childCopy.Parent = copy.transform;
                copy.transform.Children.Add(childCopy);
            }
            return copy;
        }

        private static void CopyFields(Component source, Component target, Dictionary<object, object> map)
        {
            for (var t = source.GetType(); t != typeof(Component); t = t.BaseType)
            {
                if (t == typeof(Transform))
                {
                    var (from, to) = ((Transform)source, (Transform)target);
                    (to.LocalPosition, to.LocalRotation, to.LocalScale) = (from.LocalPosition, from.LocalRotation, from.LocalScale);
                    continue;
                }
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(All))
                    if (engine || !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType))
                        f.SetValue(target, CopyValue(f.GetValue(source), map, 0));
            }
        }

        // What Unity serializes: primitives, strings, enums, Objects, its own structs and classes, [Serializable]
        // types of the game, and one-dimensional arrays and Lists of these.
        private static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            // Nested containers such as int[][] or List<List<int>> pass this test here, but Unity
            // serializes neither, so its Instantiate does not copy them.
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
            return t.Assembly == typeof(Object).Assembly || t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;
        }

        private static readonly MethodInfo Clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        private static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            switch (value)
            {
                // A null custom-class field stays null in the copy; Unity's serializer has no null
                // for fields of its serializable custom classes and gives the copy a new instance
                // instead.
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case Delegate d: return Remap(d, map);
                case string _: return value;
            }
            var type = value.GetType();
            // Past ten levels the object is shared with the original rather than copied; Unity
            // stops serializing at a depth of ten.
            if (type.IsValueType || depth > 10) return value;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (value is IList list)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in list) copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            if (value is IDictionary dictionary)
            {
                var copy = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry e in dictionary) copy[e.Key] = CopyValue(e.Value, map, depth + 1);
                return copy;
            }
            var clone = Clone.Invoke(value, null);
            // Every field of a nested object is copied here, private and [NonSerialized] ones
            // included; Unity copies only serialized fields and leaves the rest as the constructor
            // sets them.
            for (var t = type; t != null; t = t.BaseType)
                foreach (var f in t.GetFields(All)) f.SetValue(clone, CopyValue(f.GetValue(value), map, depth + 1));
            return clone;
        }

        // A listener on the original calls the copy's object; a lambda's captured objects are remapped too.
        private static Delegate Remap(Delegate d, Dictionary<object, object> map)
        {
            // Delegates in engine-type fields are copied and retargeted here; Unity's Instantiate
            // copies only a UnityEvent's persistent listeners, not those added with AddListener at
            // runtime.
            var calls = d.GetInvocationList();
            if (calls.Length > 1) return Delegate.Combine(calls.Select(c => Remap(c, map)).ToArray());
            var target = RemapTarget(d.Target, map);
            return ReferenceEquals(target, d.Target) ? d : Delegate.CreateDelegate(d.GetType(), target, d.Method);
        }

        private static object RemapTarget(object target, Dictionary<object, object> map)
        {
            if (target is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (target == null || !target.GetType().IsDefined(typeof(CompilerGeneratedAttribute))) return target;
            object copy = null;
            foreach (var f in target.GetType().GetFields(All))
            {
                var value = f.GetValue(target);
                var remapped = RemapTarget(value, map);
                if (ReferenceEquals(value, remapped)) continue;
                copy ??= Clone.Invoke(target, null);
                f.SetValue(copy, remapped);
            }
            return copy ?? target;
        }
    }
}
