// Stand-in for the engine's Screen and Cursor: a fixed-size screen and a cursor state that is kept.
namespace UnityEngine
{
    public static class Screen
    {
        public static int height => 1080;
    }

    public enum CursorLockMode
    {
        None,
        Locked
    }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }
}
