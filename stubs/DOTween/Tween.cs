// Stand-in for DOTween's tween types (Tween, Tweener, Sequence, eases, loops) driven by the frame loop.
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);

    public enum Ease { Linear, InOutSine, OutQuad, InOutQuad, InCubic, InOutCubic, OutBack, OutCirc, InBounce, OutBounce }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd }

    // A timed animation. Positions are seconds after its delay; t runs 0..1 over one loop.
    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal float elapsed;          // seconds since creation, delay included (top-level tweens)
        internal int loops = 1;          // -1: forever
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal bool unscaled;
        internal bool started, done, killed;
        internal Sequence parent;
        internal TweenCallback onStart, onUpdate, onComplete, onKill;

        // Reads the start value when the tween starts.
        internal abstract void Begin();

        // Sets the animated value for eased position e (0..1, may overshoot).
        internal abstract void Apply(float e);

        // All loops once (an infinite one counts once), without the delay.
        internal float Length
        {
            get { return duration * (loops < 1 ? 1 : loops); }
        }

        // Length in a sequence: delay plus all loops.
        internal float Span
        {
            get { return delay + Length; }
        }

        // Whether the tween's target object was destroyed.
        internal bool TargetGone()
        {
            Object o = target as Object;
            return target != null && o == null;
        }

        // Marks the tween dead; OnKill runs unless it ends quietly.
        internal virtual void Stop(bool callKill)
        {
            killed = true;
            if (callKill)
            {
                Invoke(onKill);
            }
        }

        // Top-level advance by dt seconds.
        internal void Advance(float dt)
        {
            elapsed += dt;
            if (elapsed < delay)
            {
                return;
            }
            Goto(elapsed - delay);
            if (done && !killed)
            {
                Stop(true);
            }
        }

        // Moves to position p (seconds after the delay), starting and completing as it passes.
        internal void Goto(float p)
        {
            if (killed)
            {
                return;
            }
            if (TargetGone())
            {
                Stop(false);
                return;
            }
            if (!started)
            {
                started = true;
                if (!Safe(Begin))
                {
                    return;
                }
                Invoke(onStart);
                if (killed)
                {
                    return;
                }
            }
            bool end = duration <= 0f || (loops >= 0 && p >= Length);
            float t;
            if (end)
            {
                t = EndT();
            }
            else
            {
                int loop = (int)(p / duration);
                t = (p - loop * duration) / duration;
                if (loopType == LoopType.Yoyo && loop % 2 == 1)
                {
                    t = 1f - t;
                }
            }
            if (!Safe(() => Apply(Eases.Evaluate(ease, t))))
            {
                return;
            }
            Invoke(onUpdate);
            bool wasDone = done;
            done = end;
            if (end && !wasDone && !killed)
            {
                Invoke(onComplete);
            }
        }

        // Position at the end of the last loop (yoyo with an even count ends at the start).
        private float EndT()
        {
            int n = loops < 1 ? 1 : loops;
            return loopType == LoopType.Yoyo && n % 2 == 0 ? 0f : 1f;
        }

        // Runs value code; a failure (say, a destroyed object) ends the tween quietly.
        private bool Safe(System.Action a)
        {
            try
            {
                a();
                return true;
            }
            catch (System.Exception e)
            {
                Debug.LogWarning("DOTween: tween ended by " + e.GetType().Name + ": " + e.Message);
                Stop(false);
                return false;
            }
        }

        // Runs a user callback; an exception is logged as the engine does and play goes on.
        internal static void Invoke(TweenCallback cb)
        {
            if (cb == null)
            {
                return;
            }
            try
            {
                cb();
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    public abstract class Tweener : Tween
    {
    }

    // A tween of one value between a start (read when it starts, or set by From) and an end.
    public class TweenerCore<T> : Tweener
    {
        internal DOGetter<T> getter;
        internal DOSetter<T> setter;
        internal System.Func<T, T, float, T> lerp;
        internal T startValue, endValue;
        internal bool hasFrom;

        internal TweenerCore(object target, DOGetter<T> getter, DOSetter<T> setter, T end, float duration, System.Func<T, T, float, T> lerp)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.lerp = lerp;
            endValue = end;
            this.duration = duration;
            DOTween.Add(this);
        }

        internal override void Begin()
        {
            if (!hasFrom)
            {
                startValue = getter();
            }
        }

        internal override void Apply(float e)
        {
            setter(lerp(startValue, endValue, e));
        }
    }

    // Tweens played one after another.
    public sealed class Sequence : Tween
    {
        private readonly System.Collections.Generic.List<Tween> items = new System.Collections.Generic.List<Tween>();
        private readonly System.Collections.Generic.List<float> starts = new System.Collections.Generic.List<float>();

        internal Sequence()
        {
            ease = Ease.Linear;
            DOTween.Add(this);
        }

        public Sequence Append(Tween t)
        {
            if (t == null || t.killed || t.parent != null)
            {
                return this;
            }
            DOTween.Remove(t);
            t.parent = this;
            starts.Add(duration);
            items.Add(t);
            duration += t.Span;
            return this;
        }

        internal override void Begin()
        {
        }

        // Later items not reached are put back to their start (latest first), then reached ones play in order.
        internal override void Apply(float e)
        {
            float at = e * duration;
            for (int i = items.Count - 1; i >= 0; i--)
            {
                if (starts[i] > at && items[i].started)
                {
                    items[i].Goto(0f);
                }
            }
            for (int i = 0; i < items.Count; i++)
            {
                float local = at - starts[i] - items[i].delay;
                if (at >= starts[i] && local >= 0f)
                {
                    items[i].Goto(local > items[i].Length ? items[i].Length : local);
                }
            }
        }

        internal override void Stop(bool callKill)
        {
            base.Stop(callKill);
            foreach (Tween t in items)
            {
                t.killed = true;
            }
        }
    }

    // Calls on a tween variable: extension methods, so a null tween does nothing.
    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.killed)
            {
                return;
            }
            // Completing jumps to the end first (infinite loops have none).
            if (complete && !t.done && t.loops >= 0)
            {
                t.Goto(t.Length);
            }
            t.Stop(true);
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && !t.killed && !t.done;
        }
    }

    // Settings that chain and keep the tween's type.
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        // true: unscaled time, so Time.timeScale does not hold the tween.
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.unscaled = isIndependentUpdate;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops < 0 ? -1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onKill = action;
            return t;
        }

        // Plays from the given value to the end value; the target takes it at once.
        public static TweenerCore<T> From<T>(this TweenerCore<T> t, T fromValue)
        {
            t.startValue = fromValue;
            t.hasFrom = true;
            if (!t.TargetGone())
            {
                t.setter(fromValue);
            }
            return t;
        }
    }

    // Easing curves over 0..1.
    internal static class Eases
    {
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InOutSine:
                    return -(float)(System.Math.Cos(System.Math.PI * t) - 1.0) / 2f;
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : 1f - (-2f * t + 2f) * (-2f * t + 2f) / 2f;
                case Ease.InCubic:
                    return t * t * t;
                case Ease.InOutCubic:
                    return t < 0.5f ? 4f * t * t * t : 1f - Cube(-2f * t + 2f) / 2f;
                case Ease.OutBack:
                    const float c1 = 1.70158f;
                    return 1f + (c1 + 1f) * Cube(t - 1f) + c1 * (t - 1f) * (t - 1f);
                case Ease.OutCirc:
                    return (float)System.Math.Sqrt(System.Math.Max(0.0, 1.0 - (t - 1.0) * (t - 1.0)));
                case Ease.InBounce:
                    return 1f - OutBounce(1f - t);
                case Ease.OutBounce:
                    return OutBounce(t);
                default:
                    return 1f - (1f - t) * (1f - t);
            }
        }

        private static float Cube(float x)
        {
            return x * x * x;
        }

        private static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1f / d)
            {
                return n * t * t;
            }
            if (t < 2f / d)
            {
                t -= 1.5f / d;
                return n * t * t + 0.75f;
            }
            if (t < 2.5f / d)
            {
                t -= 2.25f / d;
                return n * t * t + 0.9375f;
            }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }
}
