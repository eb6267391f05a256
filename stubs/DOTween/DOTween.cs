// Replacement of DOTween (DG.Tweening), written from the game's calls: tweens of transforms,
// colours and fades with the eases the game uses, sequences, delays, loops, callbacks and kills,
// driven each frame on scaled time by a hidden MonoBehaviour.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Only five of DOTween's eases exist in this stub.
    /// </summary>
    public enum Ease { Unset, Linear, OutQuad, InOutBack, InOutElastic }

    /// <summary>
    /// Only two of DOTween's rotate modes exist here; FastBeyond360 and WorldAxisAdd are missing.
    /// </summary>
    public enum RotateMode { Fast, LocalAxisAdd }

    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal object target;
        internal float delay, duration, elapsed;
        internal Ease ease;
        internal float overshoot = DOTween.defaultEaseOvershootOrAmplitude;
        internal int loops = 1;
        internal bool started, paused, killed, completed;

        public TweenCallback onComplete;

        internal virtual void Startup() { }
        internal abstract void Goto(float position);

        // Advances the tween's own clock; true once it has run to its end.
        internal bool Advance(float deltaTime)
        {
            elapsed += deltaTime;
            if (elapsed < delay) return false;
            if (!started)
            {
                started = true;
                Startup();
            }
            float local = elapsed - delay;
            if (loops >= 0 && local >= duration * loops)
            {
                Goto(duration);
                return true;
            }
            Goto(duration > 0 ? local % duration : duration);
            return false;
        }

        internal float Eased(float position)
        {
            float t = duration > 0 ? Math.Clamp(position / duration, 0, 1) : started ? 1 : 0;
            return DOTween.Evaluate(ease, t, overshoot);
        }

        internal void Complete()
        {
            if (completed) return;
            completed = true;
            if (onComplete != null) onComplete();
        }
    }

    public sealed class Tweener : Tween
    {
        readonly Action capture;
        readonly Action<float> apply;

        internal Tweener(object target, float duration, Action capture, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.capture = capture;
            this.apply = apply;
            ease = DOTween.defaultEaseType;
        }

        internal override void Startup() { capture(); }

        internal override void Goto(float position)
        {
            if (!(target is UnityEngine.Object o) || o) apply(Eased(position));
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();
        float lastStart;

        internal Sequence() { ease = Ease.Linear; }

        internal void Add(Tween tween, bool join)
        {
            DOTween.tweens.Remove(tween);
            float at = join ? lastStart : duration;
            lastStart = at;
            items.Add((at, tween));
            duration = Math.Max(duration, at + tween.delay + tween.duration);
        }

        internal override void Goto(float position)
        {
            float time = Eased(position) * duration;
            foreach ((float at, Tween tween) in items)
            {
                float local = time - at - tween.delay;
                if (local < 0 || tween.killed) continue;
                if (!tween.started)
                {
                    tween.started = true;
                    tween.Startup();
                }
                tween.Goto(Math.Min(local, tween.duration));
                if (local >= tween.duration) tween.Complete();
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent driver;

        public static Ease defaultEaseType = Ease.OutQuad;
        public static float defaultEaseOvershootOrAmplitude = 1.70158f;

        public static void Init()
        {
            if (driver == null) driver = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            UnityEngine.Object.DontDestroyOnLoad(driver);
        }

        public static Sequence Sequence() { return Add(new Sequence()); }

        internal static T Add<T>(T tween) where T : Tween
        {
            Init();
            tweens.Add(tween);
            if (tween.duration == 0 && !(tween is Sequence)) tween.Advance(0);
            return tween;
        }

        /// <summary>
        /// The complete argument is ignored. Tweens are only marked killed and removed, with no
        /// jump to their end and no OnComplete, whereas DOTween's KillAll(true) completes them
        /// before killing them.
        /// </summary>
        public static int KillAll(bool complete = false) { return Kill(t => true); }

        internal static int Kill(Predicate<Tween> match)
        {
            List<Tween> killed = tweens.FindAll(match);
            foreach (Tween t in killed) t.killed = true;
            tweens.RemoveAll(match);
            return killed.Count;
        }

        internal static void Update(float deltaTime)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed || t.paused) continue;
                if (t.Advance(deltaTime))
                {
                    tweens.Remove(t);
                    t.Complete();
                }
            }
        }

        internal static float Evaluate(Ease ease, float t, float overshoot)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InOutBack:
                    float s = overshoot * 1.525f;
                    if ((t *= 2) < 1) return 0.5f * (t * t * ((s + 1) * t - s));
                    t -= 2;
                    return 0.5f * (t * t * ((s + 1) * t + s) + 2);
                case Ease.InOutElastic:
                    if (t <= 0 || t >= 1) return t <= 0 ? 0 : 1;
                    const float period = 0.45f;
                    float a = Math.Max(overshoot, 1);
                    float shift = period / (2 * MathF.PI) * MathF.Asin(1 / a);
                    t = t * 2 - 1;
                    float wave = a * MathF.Sin((t - shift) * 2 * MathF.PI / period);
                    return t < 0 ? -0.5f * MathF.Pow(2, 10 * t) * wave : 0.5f * MathF.Pow(2, -10 * t) * wave + 1;
                default:
                    return -t * (t - 2);
            }
        }

        internal static void Reset()
        {
            tweens.Clear();
            driver = null;
            defaultEaseType = Ease.OutQuad;
            defaultEaseOvershootOrAmplitude = 1.70158f;
        }
    }

    // The hidden behaviour that drives every tween on scaled time.
    public sealed class DOTweenComponent : MonoBehaviour
    {
        void Update() { DOTween.Update(Time.deltaTime); }
    }

    // Settings and controls on tweens; each does nothing on a null tween, as DOTween's do.
    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }

        // A zero-duration tween applied at its creation goes back to its start and waits for its delay.
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t == null) return t;
            if (delay > 0 && t.started && t.elapsed == 0)
            {
                t.started = false;
                t.Goto(0);
            }
            t.delay = delay;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) t.ease = ease;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
        {
            if (t != null)
            {
                t.ease = ease;
                t.overshoot = overshoot;
            }
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null) t.loops = loops;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s != null && t != null) s.Add(t, false);
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            if (s != null && t != null) s.Add(t, true);
            return s;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null) t.paused = false;
            return t;
        }

        public static void TogglePause(this Tween t)
        {
            if (t != null) t.paused = !t.paused;
        }

        /// <summary>
        /// Here too, complete is ignored; DOTween's Kill(true) completes the tween before killing
        /// it.
        /// </summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null) DOTween.Kill(x => x == t);
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener To(object target, float duration, Action capture, Action<float> apply)
        {
            return DOTween.Add(new Tweener(target, duration, capture, apply));
        }

        static Tweener Move(Transform t, float duration, Func<Vector3, Vector3> end, bool local)
        {
            Vector3 from = Vector3.zero, to = Vector3.zero;
            return To(t, duration, () =>
            {
                from = local ? t.localPosition : t.position;
                to = end(from);
            }, e =>
            {
                if (local) t.localPosition = Vector3.LerpUnclamped(from, to, e);
                else t.position = Vector3.LerpUnclamped(from, to, e);
            });
        }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) { return Move(t, duration, from => endValue, false); }
        public static Tweener DOMoveY(this Transform t, float endValue, float duration) { return Move(t, duration, from => new Vector3(from.x, endValue, from.z), false); }
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration) { return Move(t, duration, from => endValue, true); }
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration) { return Move(t, duration, from => new Vector3(endValue, from.y, from.z), true); }
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration) { return Move(t, duration, from => new Vector3(from.x, endValue, from.z), true); }

        static Tweener Scale(Transform t, float duration, Func<Vector3, Vector3> end)
        {
            Vector3 from = Vector3.zero, to = Vector3.zero;
            return To(t, duration, () =>
            {
                from = t.localScale;
                to = end(from);
            }, e => t.localScale = Vector3.LerpUnclamped(from, to, e));
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) { return Scale(t, duration, from => endValue); }
        public static Tweener DOScale(this Transform t, float endValue, float duration) { return Scale(t, duration, from => Vector3.one * endValue); }
        public static Tweener DOScaleX(this Transform t, float endValue, float duration) { return Scale(t, duration, from => new Vector3(endValue, from.y, from.z)); }
        public static Tweener DOScaleY(this Transform t, float endValue, float duration) { return Scale(t, duration, from => new Vector3(from.x, endValue, from.z)); }
        public static Tweener DOScaleZ(this Transform t, float endValue, float duration) { return Scale(t, duration, from => new Vector3(from.x, from.y, endValue)); }

        // Shakes the scale by punch and settles back on the starting scale.
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            Vector3 from = Vector3.zero;
            // vibrato and elasticity are ignored. The offset punch * sin(eπ) * (1 − e) makes one
            // swing to the punch side and back, never passing the starting scale, whereas
            // DOTween's punch vibrates back and forth around the starting scale.
            Tweener tween = To(t, duration, () => from = t.localScale, e => t.localScale = from + punch * (MathF.Sin(e * MathF.PI) * (1 - e)));
            tween.ease = Ease.Linear;
            return tween;
        }

        static Tweener Rotate(Transform t, float duration, bool local, Func<Quaternion, float, Quaternion> at)
        {
            Quaternion from = Quaternion.identity;
            return To(t, duration, () => from = local ? t.localRotation : t.rotation, e =>
            {
                if (local) t.localRotation = at(from, e);
                else t.rotation = at(from, e);
            });
        }

        static Func<Quaternion, float, Quaternion> Towards(Vector3 endValue, RotateMode mode)
        {
            if (mode == RotateMode.LocalAxisAdd) return (from, e) => from * Quaternion.Euler(endValue * e);
            return (from, e) => Quaternion.SlerpUnclamped(from, Quaternion.Euler(endValue), e);
        }

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) { return Rotate(t, duration, false, Towards(endValue, mode)); }
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) { return Rotate(t, duration, true, Towards(endValue, mode)); }
        public static Tweener DOLocalRotateQuaternion(this Transform t, Quaternion endValue, float duration) { return Rotate(t, duration, true, (from, e) => Quaternion.SlerpUnclamped(from, endValue, e)); }

        static Tweener Colour(object target, float duration, Func<Color> get, Action<Color> set, Func<Color, Color> end)
        {
            Color from = new Color(), to = new Color();
            return To(target, duration, () =>
            {
                from = get();
                to = end(from);
            }, e => set(Color.LerpUnclamped(from, to, e)));
        }

        static Color WithAlpha(Color c, float alpha) { return new Color(c.r, c.g, c.b, alpha); }

        public static Tweener DOColor(this Camera c, Color endValue, float duration) { return Colour(c, duration, () => c.backgroundColor, v => c.backgroundColor = v, from => endValue); }
        public static Tweener DOColor(this Material m, Color endValue, float duration) { return m.DOColor(endValue, "_Color", duration); }
        public static Tweener DOColor(this Material m, Color endValue, string property, float duration) { return Colour(m, duration, () => m.GetColor(property), v => m.SetColor(property, v), from => endValue); }
        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration) { return Colour(r, duration, () => r.color, v => r.color = v, from => WithAlpha(from, endValue)); }
        public static Tweener DOFade(this Graphic g, float endValue, float duration) { return Colour(g, duration, () => g.color, v => g.color = v, from => WithAlpha(from, endValue)); }

        /// <summary>
        /// In both DOKill overloads the complete argument is ignored, whereas DOTween's
        /// DOKill(true) completes the matching tweens first.
        /// </summary>
        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(t => ReferenceEquals(t.target, target)); }
        public static int DOKill(this Material target, bool complete = false) { return DOTween.Kill(t => ReferenceEquals(t.target, target)); }
    }
}
