// Stand-in for DOTween's entry points and shortcut extensions: only those the scripts call.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static TweenRunner runner;

        internal static void Add(Tween t)
        {
            if (runner == null)
            {
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<TweenRunner>();
            }
            runner.tweens.Add(t);
        }

        public static Tweener To(Func<Color> getter, Action<Color> setter, Color endValue, float duration)
        {
            var start = default(Color);
            return new Tweener(duration, null, () => start = getter(), p => setter(new Color(start.r + (endValue.r - start.r) * p,
                start.g + (endValue.g - start.g) * p, start.b + (endValue.b - start.b) * p, start.a + (endValue.a - start.a) * p)));
        }

        public static Tweener To(Func<Vector2> getter, Action<Vector2> setter, Vector2 endValue, float duration)
        {
            var start = default(Vector2);
            return new Tweener(duration, null, () => start = getter(), p => setter(new Vector2(start.x + (endValue.x - start.x) * p,
                start.y + (endValue.y - start.y) * p)));
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops;
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.unscaled = isIndependentUpdate;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            var start = default(Vector3);
            return new Tweener(duration, target, () => start = target.position, p => target.position = new Vector3(
                start.x + (endValue.x - start.x) * p, start.y + (endValue.y - start.y) * p, start.z + (endValue.z - start.z) * p));
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            float start = 0;
            return new Tweener(duration, target, () => start = target.position.y, p =>
            {
                var pos = target.position;
                pos.y = start + (endValue - start) * p;
                target.position = pos;
            });
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            float start = 0;
            return new Tweener(duration, target, () => start = target.color.a, p =>
            {
                var c = target.color;
                c.a = start + (endValue - start) * p;
                target.color = c;
            });
        }

        /// <summary>
        /// Unlike DOTween, vibrato and randomness are ignored and the shake does not fade. Each
        /// frame takes a fresh random x and y offset up to strength, and the start position comes
        /// back only at the end.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato, float randomness)
        {
            var start = default(Vector3);
            return new Tweener(duration, target, () => start = target.position, p => target.position = p >= 1 ? start
                : new Vector3(start.x + UnityEngine.Random.Range(-strength, strength), start.y + UnityEngine.Random.Range(-strength, strength), start.z));
        }

        /// <summary>
        /// vibrato and randomness are ignored here too; only the z angle is jittered.
        /// </summary>
        public static Tweener DOShakeRotation(this Transform target, float duration, float strength, int vibrato, float randomness)
        {
            var start = default(Quaternion);
            return new Tweener(duration, target, () => start = target.rotation, p =>
            {
                var e = start.eulerAngles;
                target.rotation = p >= 1 ? start : Quaternion.Euler(e.x, e.y, e.z + UnityEngine.Random.Range(-strength, strength));
            });
        }
    }
}
