// Stand-in for Unity's Transform and RectTransform: the hierarchy (parent, children, Find, siblings) and
// position, rotation and scale with plain math. A UI object's transform IS its RectTransform:
// AddComponent<RectTransform>() (or new GameObject(name, typeof(RectTransform))) swaps the Transform for one.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform Parent;
        internal List<Transform> Children = new List<Transform>();
        internal Vector3 LocalPosition, LocalScale = Vector3.one;
        internal Quaternion LocalRotation = Quaternion.identity;

        public Transform parent { get => Parent; set => SetParent(value); }
        public Transform root => Parent is null ? this : Parent.root;
        public int childCount => Children.Count;
        public Transform GetChild(int index) => Children[index];

        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
                if ((t = t.Children.FirstOrDefault(c => c.name == part)) is null) return null;
            return t;
        }

        public void SetAsFirstSibling() => MoveTo(0);
        public void SetAsLastSibling() => MoveTo(-1);

        private void MoveTo(int index)
        {
            if (Parent is null) return;
            Parent.Children.Remove(this);
            Parent.Children.Insert(index < 0 ? Parent.Children.Count : index, this);
        }

        public Vector3 localPosition { get => LocalPosition; set => LocalPosition = value; }
        public Quaternion localRotation { get => LocalRotation; set => LocalRotation = value; }
        public Vector3 localScale { get => LocalScale; set => LocalScale = value; }
        private Vector3 LossyScale => Parent is null ? LocalScale : Vector3.Scale(Parent.LossyScale, LocalScale);

        public Vector3 position
        {
            get => Parent is null ? LocalPosition : Parent.TransformPoint(LocalPosition);
            set => LocalPosition = Parent is null ? value : Parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => Parent is null ? LocalRotation : Parent.rotation * LocalRotation;
            set => LocalRotation = Parent is null ? value : Quaternion.Inverse(Parent.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(LossyScale, point);

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var v = Quaternion.Inverse(rotation) * (point - position);
            var s = LossyScale;
            return new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) => LocalRotation *= Quaternion.Euler(xAngle, yAngle, zAngle);
        public void Rotate(Vector3 eulers) => Rotate(eulers.x, eulers.y, eulers.z);

        public void SetParent(Transform p) => SetParent(p, true);

        // Messages follow when the move makes the object active or inactive in the hierarchy.
        public void SetParent(Transform p, bool worldPositionStays)
        {
            for (var t = p; !(t is null); t = t.Parent) if (ReferenceEquals(t, this)) return;
            bool was = Engine.Wakes(Owner);
            var (pos, rot) = (position, rotation);
            Parent?.Children.Remove(this);
            Parent = p;
            p?.Children.Add(this);
            if (worldPositionStays) (position, rotation) = (pos, rot);
            Engine.Changed(Owner, was);
        }

        internal RectTransform ToRect()
        {
            var rect = new RectTransform { Parent = Parent, Children = Children, LocalPosition = LocalPosition, LocalRotation = LocalRotation, LocalScale = LocalScale };
            foreach (var child in Children) child.Parent = rect;
            if (!(Parent is null)) Parent.Children[Parent.Children.IndexOf(this)] = rect;
            rect.Owner = Owner;
            Owner.Components[0] = rect;
            Engine.Components[Engine.Components.IndexOf(this)] = rect;
            Destroyed = true;
            return rect;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        /// <summary>
        /// Kept apart from localPosition, so setting one leaves the other as it was; in Unity,
        /// setting anchoredPosition moves the transform.
        /// </summary>
        public Vector2 anchoredPosition { get; set; }
        /// <summary>
        /// Assumes a centred pivot and ignores anchors: the rect is just sizeDelta around the
        /// origin, while Unity's rect depends on pivot and anchors.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }
}
