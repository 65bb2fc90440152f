// Working replacement of the DOTween tween library (namespace DG.Tweening), written from the
// game's calls: tweens, sequences, loops, eases and the shortcuts the scripts use. Tweens advance
// with the engine's scaled time, once a frame, and really interpolate.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Unset, Linear, InExpo, InBack, InCubic, OutQuad }

    public enum LoopType { Restart, Yoyo }

    public enum RotateMode { Fast, FastBeyond360 }

    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal int loops = 1;
        internal LoopType loopType;
        internal TweenCallback onComplete;
        internal bool killed;
        float elapsed;

        internal abstract float Duration { get; }

        /// <summary>Puts the target where the tween is at this time of one cycle.</summary>
        internal abstract void Goto(float time);

        /// <summary>
        /// This Kill takes no complete argument, unlike DOTween's Kill(bool complete = false), so a
        /// kill here never jumps the target to its end value.
        /// </summary>
        public void Kill() => killed = true;

        // One frame: loops of -1 never end; a Yoyo cycle plays backwards every other time.
        internal void Advance(float deltaTime)
        {
            elapsed += deltaTime;
            float duration = Duration;
            bool done = loops >= 0 && elapsed >= duration * loops - 1e-5f;
            float time;
            if (done)
                time = loopType == LoopType.Yoyo && loops % 2 == 0 ? 0f : duration;
            else
            {
                int cycle = duration > 0f ? (int)(elapsed / duration) : 0;
                time = elapsed - cycle * duration;
                if (loopType == LoopType.Yoyo && cycle % 2 == 1)
                    time = duration - time;
            }
            Goto(time);
            if (done)
            {
                killed = true;
                onComplete?.Invoke();
            }
        }
    }

    public class Tweener : Tween
    {
        readonly float duration;
        readonly Func<Action<float>> start;
        Action<float> apply;
        internal Ease ease = Ease.OutQuad;

        // The start value is read when the tween first plays, as a sequence needs.
        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> start)
        {
            this.target = target;
            this.duration = duration;
            this.start = start;
            DOTween.Add(this);
        }

        internal override float Duration => duration;

        internal override void Goto(float time)
        {
            apply ??= start();
            apply(Evaluate(ease, duration > 0f ? Math.Min(time / duration, 1f) : 1f));
        }

        static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InExpo: return t == 0f ? 0f : MathF.Pow(2f, 10f * (t - 1f));
                case Ease.InBack: return t * t * (2.70158f * t - 1.70158f);
                case Ease.InCubic: return t * t * t;
                default: return -t * (t - 2f);
            }
        }
    }

    public class Sequence : Tween
    {
        readonly List<Tween> tweens = new List<Tween>();

        internal override float Duration
        {
            get
            {
                float sum = 0f;
                foreach (Tween t in tweens)
                    sum += t.Duration;
                return sum;
            }
        }

        /// <summary>Plays the tween after the ones already appended.</summary>
        public Sequence Append(Tween t)
        {
            DOTween.Remove(t);
            tweens.Add(t);
            return this;
        }

        internal override void Goto(float time)
        {
            foreach (Tween t in tweens)
            {
                if (time < 0f)
                    break;
                t.Goto(Math.Min(time, t.Duration));
                time -= t.Duration;
            }
        }
    }

    public class DOTween
    {
        public static Sequence Sequence()
        {
            var sequence = new Sequence();
            Add(sequence);
            return sequence;
        }

        internal static void Add(Tween t) => Runner().tweens.Add(t);

        internal static void Remove(Tween t) => Runner().tweens.Remove(t);

        // The runner lives in the scene, so a new scene starts with no tweens.
        static TweenRunner runner;

        /// <summary>
        /// DOTween keeps its own manager object across scene loads, but this runner is an ordinary
        /// root object that Engine.Reset destroys.
        /// </summary>
        static TweenRunner Runner()
        {
            if (runner == null)
                runner = new GameObject("[Tweens]").AddComponent<TweenRunner>();
            return runner;
        }
    }

    /// <summary>Advances every playing tween once a frame; a tween whose target is destroyed stops.</summary>
    public class TweenRunner : MonoBehaviour
    {
        internal readonly List<Tween> tweens = new List<Tween>();

        void Update()
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.target is UnityEngine.Object o && o == null)
                    t.Kill();
                if (!t.killed)
                    t.Advance(Time.deltaTime);
                if (t.killed)
                    tweens.Remove(t);
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// Only a Tweener takes an ease in this stub; DOTween's SetEase accepts any tween,
        /// sequences included.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tweener
        {
            t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween => t.SetLoops(loops, LoopType.Restart);

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        static float Lerp(float from, float to, float k) => from + (to - from) * k;

        static Vector3 Lerp(Vector3 from, Vector3 to, float k) =>
            new Vector3(Lerp(from.x, to.x, k), Lerp(from.y, to.y, k), Lerp(from.z, to.z, k));

        static Tweener To(UnityEngine.Object target, float duration, Func<float> getter, Action<float> setter, float endValue) =>
            new Tweener(target, duration, () =>
            {
                float from = getter();
                return k => setter(Lerp(from, endValue, k));
            });

        static Tweener To(UnityEngine.Object target, float duration, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue) =>
            new Tweener(target, duration, () =>
            {
                Vector3 from = getter();
                return k => setter(Lerp(from, endValue, k));
            });

        public static Tweener DOFade(this Image target, float endValue, float duration) =>
            To(target, duration, () => target.color.a, a => target.color.a = a, endValue);

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) =>
            To(target, duration, () => target.color.a, a => target.color.a = a, endValue);

        /// <summary>Turns through the plain difference of the angles in either mode.</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            To(target, duration, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            To(target, duration, () => target.localScale, v => target.localScale = v, endValue);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOMoveX(this Transform target, float endValue, float duration) =>
            To(target, duration, () => target.position.x, x => target.position = new Vector3(x, target.position.y, target.position.z), endValue);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration) =>
            To(target, duration, () => target.position.y, y => target.position = new Vector3(target.position.x, y, target.position.z), endValue);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) =>
            To(target, duration, () => target.localPosition.y, y => target.localPosition.y = y, endValue);
    }
}
