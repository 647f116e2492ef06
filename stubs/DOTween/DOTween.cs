// Stand-in for DOTween (DG.Tweening): DOMove, DOLocalMove and DORotateQuaternion move the transform evenly over
// the frames of the tween's duration (driven by Host.Frame); OnComplete runs at the end. A tween whose object is
// destroyed stops.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal TweenCallback Completed;
    }

    public class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.Completed = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            var start = target.position;
            return Run(target, duration, k => target.position = Vector3.Lerp(start, endValue, k));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            var start = target.localPosition;
            return Run(target, duration, k => target.localPosition = Vector3.Lerp(start, endValue, k));
        }

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            var start = target.rotation;
            return Run(target, duration, k => target.rotation = Quaternion.Slerp(start, endValue, k));
        }

        private static Tweener Run(Transform target, float duration, Action<float> apply)
        {
            var tween = new Tweener();
            float start = Time.time;
            Engine.Ticks.Add(() =>
            {
                if (!target) return true;
                // Progress is linear in time here, whereas DOTween's default ease is OutQuad,
                // which moves fast at first and slows near the end.
                float k = duration <= 0 ? 1 : Mathf.Clamp01((Time.time - start) / duration);
                apply(k);
                if (k < 1) return false;
                tween.Completed?.Invoke();
                return true;
            });
            return tween;
        }
    }
}
