// Stand-in for DOTween (DG.Tweening): tweens of floats, vectors and colours with the eases the
// game uses, delays, unscaled updates, ids and callbacks. They advance in the Update of one kept
// hidden object; a tween whose target is destroyed, or whose getter or setter throws, dies quietly.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Only five eases exist here, and OutQuad, like any value without its own case, takes the
    /// default curve in EasedValue. DOTween also has Linear and many other eases.
    /// </summary>
    public enum Ease { OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic }
    public enum AutoPlay { AutoPlayTweeners }

    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);
    public delegate void TweenCallback();

    public class Tween
    {
        internal float duration, delay, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal bool unscaled, autoKill = true, started, complete, killed;
        internal object id;
        internal UnityEngine.Object target;
        internal TweenCallback onComplete;
        internal Func<Action<float>> startup;
        Action<float> apply;

        public void Kill(bool complete = false)
        {
            if (complete && !killed) Apply(1f);
            killed = true;
        }

        internal void Advance(float dt)
        {
            if (killed || complete) return;
            if (!ReferenceEquals(target, null) && !target)
            {
                killed = true;
                return;
            }
            if (delay > 0)
            {
                delay -= dt;
                if (delay > 0) return;
                dt = -delay;
            }
            try
            {
                if (!started)
                {
                    started = true;
                    apply = startup();
                }
                elapsed += dt;
                Apply(duration <= 0 ? 1f : Mathf.Clamp01(elapsed / duration));
            }
            catch (Exception)
            {
                killed = true;
            }
        }

        void Apply(float t)
        {
            if (apply == null) apply = startup();
            apply(DOVirtual.EasedValue(0f, 1f, t, ease));
            if (t < 1f || complete) return;
            complete = true;
            if (autoKill) killed = true;
            if (onComplete != null) onComplete();
        }
    }

    public class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    internal class DOTweenRunner : MonoBehaviour
    {
        internal readonly List<Tween> tweens = new List<Tween>();

        void Update()
        {
            foreach (Tween t in tweens.ToList())
                t.Advance(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
            tweens.RemoveAll(t => t.killed);
        }
    }

    public static class DOTween
    {
        public static AutoPlay defaultAutoPlay = AutoPlay.AutoPlayTweeners;
        static DOTweenRunner runner;

        static List<Tween> Tweens
        {
            get
            {
                if (!runner)
                {
                    var go = new GameObject("[DOTween]");
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    runner = go.AddComponent<DOTweenRunner>();
                }
                return runner.tweens;
            }
        }

        /// <summary>
        /// Does nothing here and ignores both options; DOTween's Init applies recycling and safe
        /// mode and returns a settings object, while this stub makes its runner when the first
        /// tween is made.
        /// </summary>
        public static void Init(bool recycleAllByDefault = false, bool useSafeMode = true) { }

        /// <summary>
        /// Matches ids only and returns nothing. DOTween's Kill also kills tweens whose target is
        /// the given object and returns how many it killed.
        /// </summary>
        public static void Kill(object id, bool complete = false)
        {
            if (!runner) return;
            foreach (Tween t in runner.tweens.Where(t => !t.killed && Equals(t.id, id)).ToList())
                t.Kill(complete);
        }

        internal static Tweener Make<T>(DOGetter<T> getter, DOSetter<T> setter, T end, float duration, Func<T, T, float, T> lerp, UnityEngine.Object target)
        {
            var tween = new Tweener { duration = duration, target = target };
            tween.startup = () =>
            {
                T start = getter();
                return k => setter(lerp(start, end, k));
            };
            Tweens.Add(tween);
            return tween;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, (a, b, k) => a + (b - a) * k, null);
        }
        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, (a, b, k) => a + (b - a) * k, null);
        }
        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, LerpColor, null);
        }

        internal static Color LerpColor(Color a, Color b, float k)
        {
            return new Color(a.r + (b.r - a.r) * k, a.g + (b.g - a.g) * k, a.b + (b.b - a.b) * k, a.a + (b.a - a.a) * k);
        }
    }

    public static class DOVirtual
    {
        public static float EasedValue(float from, float to, float lifetimePercentage, Ease easeType)
        {
            float t = lifetimePercentage, k;
            switch (easeType)
            {
                case Ease.InOutQuad: k = t < 0.5f ? 2 * t * t : 1 - (2 - 2 * t) * (2 - 2 * t) / 2; break;
                case Ease.InCubic: k = t * t * t; break;
                case Ease.OutCubic: k = 1 - (1 - t) * (1 - t) * (1 - t); break;
                case Ease.InOutCubic: k = t < 0.5f ? 4 * t * t * t : 1 - (2 - 2 * t) * (2 - 2 * t) * (2 - 2 * t) / 2; break;
                default: k = 1 - (1 - t) * (1 - t); break;
            }
            return from + (to - from) * k;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.Make(() => target.alpha, x => target.alpha = x, endValue, duration, (a, b, k) => a + (b - a) * k, target);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.Make(() => target.color.a, x => { Color c = target.color; c.a = x; target.color = c; }, endValue, duration, (a, b, k) => a + (b - a) * k, target);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return DOTween.Make(() => target.color, x => target.color = x, endValue, duration, DOTween.LerpColor, target);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Make(() => target.position, x => target.position = x, endValue, duration, (a, b, k) => a + (b - a) * k, target);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Make(() => target.localPosition, x => target.localPosition = x, endValue, duration, (a, b, k) => a + (b - a) * k, target);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Make(() => target.localRotation, x => target.localRotation = x, Quaternion.Euler(endValue), duration, Quaternion.Slerp, target);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Make(() => target.localScale, x => target.localScale = x, endValue, duration, (a, b, k) => a + (b - a) * k, target);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration) { return target.DOScale(Vector3.one * endValue, duration); }
    }
}
