// Stand-in for Unity's UnityEngine.Input (no engine here): mouse button 0 and the back key, set by the host.
namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { Escape }

    public static class Input
    {
        static bool held, down, up;
        static KeyCode? keyDown;

        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButton(int button) { return button == 0 && (held || up); }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        public static bool GetKeyDown(KeyCode key) { return keyDown == key; }

        /// <summary>Stand-in only: the host puts the pointer at a screen point for the next frame.</summary>
        public static void SetPointer(TouchPhase phase, Vector2 position)
        {
            mousePosition = position;
            down = phase == TouchPhase.Began;
            up = phase == TouchPhase.Ended;
            held = down || phase == TouchPhase.Moved || phase == TouchPhase.Stationary;
        }

        /// <summary>Stand-in only: the host presses a key for the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            keyDown = key;
        }

        internal static void EndFrame()
        {
            down = up = false;
            keyDown = null;
        }
    }
}
