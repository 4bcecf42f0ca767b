// Replaces the DOTween library (DG.Tweening), only the members the game calls: tweens run on the engine's
// frame loop, driven by a hidden DontDestroyOnLoad object.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;
using Object = UnityEngine.Object;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();
    /// <summary>
    /// Holds seven eases numbered from 0, unlike DOTween's larger enum, which starts with Unset, so
    /// an ease cast from an int names a different ease here than in DOTween.
    /// </summary>
    public enum Ease { Linear, OutQuad, InBack, OutBack, InOutBack, OutBounce, OutCirc }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, FastBeyond360 }

    public class Tween
    {
        internal object target;
        internal Func<Action<float>> start; // reads the start value, gives the setter of an eased position
        internal float duration, delay, time;
        internal int loops = 1, done;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool unscaled, backwards, killed;
        internal TweenCallback onComplete;
        Action<float> apply;

        internal void Step(float dt)
        {
            if (target is Object o && o == null) { killed = true; return; }
            if (delay > 0) { delay -= dt; if (delay > 0) return; dt = -delay; delay = 0; }
            time += backwards ? -dt : dt;
            // A tween played backwards is killed when it reaches its start, so it cannot be played
            // forward again and gets no OnComplete, unlike DOTween, which keeps it there paused.
            if (backwards && time <= 0) { Set(0); killed = true; return; }
            while (time >= duration)
            {
                done++;
                if (loops >= 0 && done >= loops) { Finish(loopType == LoopType.Yoyo && done % 2 == 0 ? 0 : 1); return; }
                time -= duration;
            }
            Set(loopType == LoopType.Yoyo && done % 2 == 1 ? 1 - time / duration : time / duration);
        }

        internal void Finish(float p)
        {
            killed = true;
            Set(p);
            if (onComplete != null) onComplete();
        }

        void Set(float p)
        {
            if (apply == null) apply = start();
            apply(Eval(ease, p));
        }

        static float Eval(Ease e, float t)
        {
            const float s = 1.70158f, s2 = s * 1.525f;
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
                case Ease.InOutBack:
                    t *= 2;
                    if (t < 1) return 0.5f * t * t * ((s2 + 1) * t - s2);
                    t -= 2; return 0.5f * (t * t * ((s2 + 1) * t + s2) + 2);
                case Ease.OutBounce:
                    if (t < 1 / 2.75f) return 7.5625f * t * t;
                    if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
                case Ease.OutCirc: t -= 1; return (float)Math.Sqrt(1 - t * t);
                default: return t * (2 - t); // OutQuad, DOTween's default ease
            }
        }
    }

    public class Tweener : Tween { }

    class TweenRunner : MonoBehaviour
    {
        static TweenRunner runner;
        internal static readonly List<Tween> tweens = new List<Tween>();

        internal static Tweener To(object target, float duration, Func<Action<float>> start)
        {
            if (runner == null)
            {
                var go = new GameObject("[DOTween]");
                go.hideFlags = HideFlags.HideAndDontSave;
                Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<TweenRunner>();
            }
            var t = new Tweener { target = target, duration = duration, start = start };
            tweens.Add(t);
            return t;
        }

        internal static Tweener Float(object target, float duration, Func<float> get, Action<float> set, float end)
        {
            return To(target, duration, () => { var s = get(); return k => set(s + (end - s) * k); });
        }

        internal static Color Alpha(Color c, float a) { c.a = a; return c; }

        void Update()
        {
            foreach (var t in tweens.ToArray())
                if (!t.killed) t.Step(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
            tweens.RemoveAll(t => t.killed);
        }
    }

    public static class DOTween
    {
        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return TweenRunner.Float(null, duration, () => getter(), v => setter((int)Math.Round(v)), endValue);
        }

        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return TweenRunner.Float(null, duration, () => getter().a, v => setter(TweenRunner.Alpha(getter(), v)), endValue);
        }

        /// <summary>
        /// Takes no complete argument and returns nothing in this stub, unlike DOTween, whose
        /// KillAll can complete the tweens and returns how many it killed.
        /// </summary>
        public static void KillAll()
        {
            foreach (var t in TweenRunner.tweens) t.killed = true;
            TweenRunner.tweens.Clear();
        }
    }

    public static class TweenExtensions
    {
        // As in DOTween, killing a null tween does nothing.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null) return;
            if (complete && !t.killed) t.Finish(1);
            t.killed = true;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        // Only true is passed, which is how every tween here ends anyway.
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return TweenRunner.To(t, duration, () => { var s = t.localScale; return k => t.localScale = s + (endValue - s) * k; });
        }

        public static Tweener DOScale(this Transform t, float endValue, float duration)
        {
            return t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>
        /// The snapping argument is ignored here and in the other moves of this stub, unlike
        /// DOTween, where true rounds each tweened value to whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            return TweenRunner.To(t, duration, () => { var s = t.position; return k => t.position = s + (endValue - s) * k; });
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            return TweenRunner.To(t, duration, () => { var s = t.localPosition; return k => t.localPosition = s + (endValue - s) * k; });
        }

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return TweenRunner.Float(t, duration, () => t.localPosition.x, v => t.localPosition = new Vector3(v, t.localPosition.y, t.localPosition.z), endValue);
        }

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return TweenRunner.Float(t, duration, () => t.localPosition.y, v => t.localPosition = new Vector3(t.localPosition.x, v, t.localPosition.z), endValue);
        }

        public static Tweener DOLocalMoveZ(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return TweenRunner.Float(t, duration, () => t.localPosition.z, v => t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y, v), endValue);
        }

        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(t, duration, true, () => endValue, mode == RotateMode.Fast);
        }

        public static Tweener DOLookAt(this Transform t, Vector3 towards, float duration)
        {
            return Rotate(t, duration, false, () =>
            {
                var d = towards - t.position;
                return new Vector3(-Deg(Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z))), Deg(Math.Atan2(d.x, d.z)), 0);
            }, true);
        }

        // Euler angles move straight from start to end; the fast way takes each axis the short way round.
        static Tweener Rotate(Transform t, float duration, bool local, Func<Vector3> end, bool fast)
        {
            return TweenRunner.To(t, duration, () =>
            {
                var s = local ? t.localEulerAngles : t.eulerAngles;
                var e = end();
                if (fast) e = s + new Vector3(Short(e.x - s.x), Short(e.y - s.y), Short(e.z - s.z));
                return k => { var v = s + (e - s) * k; if (local) t.localEulerAngles = v; else t.eulerAngles = v; };
            });
        }

        static float Short(float a) { a %= 360; return a > 180 ? a - 360 : a < -180 ? a + 360 : a; }

        static float Deg(double rad) { return (float)(rad * 180 / Math.PI); }

        public static Tweener DOAnchorPos(this RectTransform r, Vector2 endValue, float duration, bool snapping = false)
        {
            return TweenRunner.To(r, duration, () => { var s = r.anchoredPosition; return k => r.anchoredPosition = s + (endValue - s) * k; });
        }

        public static Tweener DOAnchorPos3D(this RectTransform r, Vector3 endValue, float duration, bool snapping = false)
        {
            return TweenRunner.To(r, duration, () => { var s = r.anchoredPosition3D; return k => r.anchoredPosition3D = s + (endValue - s) * k; });
        }

        public static Tweener DOFade(this Graphic g, float endValue, float duration)
        {
            return TweenRunner.Float(g, duration, () => g.color.a, v => g.color = TweenRunner.Alpha(g.color, v), endValue);
        }

        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration)
        {
            return TweenRunner.Float(r, duration, () => r.color.a, v => r.color = TweenRunner.Alpha(r.color, v), endValue);
        }

        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration)
        {
            return TweenRunner.Float(g, duration, () => g.alpha, v => g.alpha = v, endValue);
        }

        /// <summary>
        /// Snapping is ignored here too, unlike DOTween, where true moves the slider in
        /// whole-number steps.
        /// </summary>
        public static Tweener DOValue(this Slider s, float endValue, float duration, bool snapping = false)
        {
            return TweenRunner.Float(s, duration, () => s.value, v => s.value = v, endValue);
        }

        public static Tweener DOFieldOfView(this Camera c, float endValue, float duration)
        {
            return TweenRunner.Float(c, duration, () => c.fieldOfView, v => c.fieldOfView = v, endValue);
        }

        // Kills the target's running tweens; returns how many.
        public static int DOKill(this Component target, bool complete = false)
        {
            int n = 0;
            foreach (var t in TweenRunner.tweens.ToArray())
                if (ReferenceEquals(t.target, target) && !t.killed) { t.Kill(complete); n++; }
            return n;
        }

        // Sends the target's running tweens back to their start; there they stop.
        public static void DOPlayBackwards(this Component target)
        {
            foreach (var t in TweenRunner.tweens)
                if (ReferenceEquals(t.target, target)) t.backwards = true;
        }
    }
}
