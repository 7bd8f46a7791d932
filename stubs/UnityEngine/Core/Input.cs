// Stand-in for Unity's Input: only the keys the host presses (EngineHost.PressKey); the mouse reports nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    // Unity's values for the keys the game names.
    public enum KeyCode
    {
        None = 0,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        BackQuote = 96,
        A = 97,
        D = 100,
        E = 101,
        R = 114,
        S = 115,
        W = 119,
        KeypadEnter = 271,
        UpArrow = 273,
        DownArrow = 274,
        Home = 278,
        PageUp = 280,
        PageDown = 281,
        F1 = 282,
        F9 = 290,
        F10 = 291,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
        Mouse0 = 323
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> s_Queued = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();

        internal static void Press(KeyCode key)
        {
            s_Queued.Add(key);
        }

        // At the start of a frame: the queued keys go down (and are held) for this frame; last frame's go up.
        internal static void BeginFrame()
        {
            s_Up.Clear();
            s_Up.UnionWith(s_Down);
            s_Up.ExceptWith(s_Queued);
            s_Down.Clear();
            s_Down.UnionWith(s_Queued);
            s_Queued.Clear();
        }

        internal static void Reset()
        {
            s_Queued.Clear();
            s_Down.Clear();
            s_Up.Clear();
        }

        public static bool GetKey(KeyCode key)
        {
            return s_Down.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_Down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return s_Up.Contains(key);
        }

        public static bool anyKeyDown
        {
            get { return s_Down.Count > 0; }
        }

        public static Vector3 mousePosition
        {
            get { return Vector3.zero; }
        }

        public static Vector2 mouseScrollDelta
        {
            get { return new Vector2(0f, 0f); }
        }

        public static bool GetMouseButton(int button)
        {
            return false;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return false;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return false;
        }

        public static float GetAxisRaw(string axisName)
        {
            return 0f;
        }
    }
}
