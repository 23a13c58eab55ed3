// Stand-in for DOTween's DOTween and DOVirtual classes (tween manager ticked once a frame by the host).
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        // Scaled tweens use Time.smoothDeltaTime instead of Time.deltaTime when set.
        public static bool useSmoothDeltaTime;

        // Top-level tweens alive, in creation order (tweens inside a sequence are driven by it).
        private static readonly List<Tween> active = new List<Tween>();

        public static TweenerCore<float> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new TweenerCore<float>(null, getter, setter, endValue, duration, Lerp.Float);
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        internal static void Add(Tween t)
        {
            active.Add(t);
        }

        internal static void Remove(Tween t)
        {
            active.Remove(t);
        }

        // Kills the top-level tweens of a target; returns how many.
        internal static int KillTarget(object target, bool complete)
        {
            int n = 0;
            foreach (Tween t in active.ToArray())
            {
                if (!t.killed && ReferenceEquals(t.target, target))
                {
                    t.Kill(complete);
                    n++;
                }
            }
            active.RemoveAll(t => t.killed);
            return n;
        }

        // One frame: every tween alive at the start of the frame advances; new ones wait for the next.
        internal static void Tick()
        {
            float scaled = useSmoothDeltaTime ? Time.smoothDeltaTime : Time.deltaTime;
            float unscaled = Time.unscaledDeltaTime;
            foreach (Tween t in active.ToArray())
            {
                if (!t.killed)
                {
                    t.Advance(t.unscaled ? unscaled : scaled);
                }
            }
            active.RemoveAll(t => t.killed);
        }

        internal static void ResetState()
        {
            foreach (Tween t in active)
            {
                t.killed = true;
            }
            active.Clear();
            useSmoothDeltaTime = false;
        }
    }

    public static class DOVirtual
    {
        // Calls back after delay seconds; unscaled time unless ignoreTimeScale is false.
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            TweenerCore<float> t = new TweenerCore<float>(null, () => 0f, v => { }, 0f, delay, Lerp.Float);
            t.ease = Ease.Linear;
            t.unscaled = ignoreTimeScale;
            t.onComplete = callback;
            return t;
        }

        // Tweens a virtual float from one value to another, handing each value to onVirtualUpdate.
        public static TweenerCore<float> Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            TweenerCore<float> t = new TweenerCore<float>(null, () => from, v => onVirtualUpdate(v), to, duration, Lerp.Float);
            return t;
        }
    }

    // Unclamped interpolation (eases like OutBack overshoot).
    internal static class Lerp
    {
        internal static float Float(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        internal static Vector2 V2(Vector2 a, Vector2 b, float t)
        {
            return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        }

        internal static Color Col(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }
    }
}
