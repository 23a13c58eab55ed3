// Stand-in for the engine's old Input class and KeyCode: one keyboard and mouse state set by the host.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Values are numbered in order from 0, and many keys are absent. Unity's key codes differ
    /// (Backspace is 8, A is 97), so casts between int and KeyCode do not match Unity.
    /// </summary>
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Delete,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow, KeypadEnter,
        LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt,
        Mouse0, Mouse1, Mouse2
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pressedQueue = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> releasedQueue = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();
        static float queuedScroll;

        internal static Vector2 MouseDelta;
        internal static Vector2 ScrollDelta;

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
        public static bool GetKeyUp(KeyCode key) => released.Contains(key);

        /// <summary>
        /// Only "Mouse X" and "Mouse ScrollWheel" are read, with no sensitivity applied. Any other
        /// name, including "Mouse Y", "Horizontal" and "Vertical", gives 0. Unity uses its axis
        /// settings and throws an ArgumentException for a name it has no axis for.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Mouse X":
                    return MouseDelta.x;
                case "Mouse ScrollWheel":
                    return ScrollDelta.y;
                default:
                    return 0f;
            }
        }

        internal static void Press(KeyCode key)
        {
            if (held.Add(key))
            {
                pressedQueue.Add(key);
            }
        }

        internal static void Release(KeyCode key)
        {
            if (held.Remove(key))
            {
                releasedQueue.Add(key);
            }
        }

        internal static void Scroll(float amount)
        {
            queuedScroll += amount;
        }

        // Called at the start of each frame: queued edges become this frame's edges.
        internal static void BeginFrame()
        {
            pressed.Clear();
            released.Clear();
            pressed.UnionWith(pressedQueue);
            released.UnionWith(releasedQueue);
            pressedQueue.Clear();
            releasedQueue.Clear();
            ScrollDelta = new Vector2(0f, queuedScroll);
            queuedScroll = 0f;
        }

        internal static void Clear()
        {
            held.Clear();
            pressedQueue.Clear();
            releasedQueue.Clear();
            pressed.Clear();
            released.Clear();
            queuedScroll = 0f;
            MouseDelta = Vector2.zero;
            ScrollDelta = Vector2.zero;
        }
    }
}
