// Stand-in for Unity's Input: the keys the host presses or holds (EngineHost.PressKey, HoldKey), and the mouse's
// position and buttons as the host moves and presses them (EngineHost.MovePointer, PressMouseButton,
// ReleaseMouseButton); no wheel.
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
        RightArrow = 275,
        LeftArrow = 276,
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
        private static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_LetGo = new HashSet<KeyCode>();

        // The pointer's frames to come: each a position and at most one button going down or up.
        private sealed class PointerFrame
        {
            public Vector3 Position;
            public int Button = -1;
            public bool Down;
            public System.Action Then;
        }

        private static readonly List<PointerFrame> s_PointerQueue = new List<PointerFrame>();
        private static Vector3 s_MousePosition;
        private static readonly bool[] s_MouseHeld = new bool[3];
        private static readonly bool[] s_MouseDown = new bool[3];
        private static readonly bool[] s_MouseUp = new bool[3];
        private static System.Action s_Then;

        internal static void Press(KeyCode key)
        {
            s_Queued.Add(key);
        }

        // A held key goes down as a pressed one and stays held; let go, it goes up in the next frame.
        internal static void Hold(KeyCode key, bool held)
        {
            if (held)
            {
                s_Queued.Add(key);
                s_Held.Add(key);
            }
            else if (s_Held.Remove(key))
            {
                s_LetGo.Add(key);
            }
        }

        // The pointer moves in the next frame that has no button change queued before it.
        internal static void MovePointer(Vector3 position)
        {
            PointerFrame last = s_PointerQueue.Count > 0 ? s_PointerQueue[s_PointerQueue.Count - 1] : null;
            if (last == null || last.Button >= 0)
            {
                last = new PointerFrame();
                s_PointerQueue.Add(last);
            }
            last.Position = position;
        }

        // The button goes down or up where the pointer is then, one change a frame; then (if given) is done in that
        // frame before Update.
        internal static void SetMouseButton(int button, bool down, System.Action then = null)
        {
            PointerFrame last = s_PointerQueue.Count > 0 ? s_PointerQueue[s_PointerQueue.Count - 1] : null;
            if (last == null || last.Button >= 0)
            {
                last = new PointerFrame { Position = last != null ? last.Position : s_MousePosition };
                s_PointerQueue.Add(last);
            }
            last.Button = button;
            last.Down = down;
            last.Then = then;
        }

        // At the start of a frame: the queued keys go down (and are held) for this frame; last frame's go up, but for
        // those held on, and those let go. The pointer takes its next queued frame.
        internal static void BeginFrame()
        {
            System.Array.Clear(s_MouseDown, 0, s_MouseDown.Length);
            System.Array.Clear(s_MouseUp, 0, s_MouseUp.Length);
            if (s_PointerQueue.Count > 0)
            {
                PointerFrame frame = s_PointerQueue[0];
                s_PointerQueue.RemoveAt(0);
                s_MousePosition = frame.Position;
                s_Then = frame.Then;
                if (frame.Button >= 0 && s_MouseHeld[frame.Button] != frame.Down)
                {
                    s_MouseHeld[frame.Button] = frame.Down;
                    (frame.Down ? s_MouseDown : s_MouseUp)[frame.Button] = true;
                }
            }

            s_Up.Clear();
            s_Up.UnionWith(s_Down);
            s_Up.ExceptWith(s_Held);
            s_Up.UnionWith(s_LetGo);
            s_Up.ExceptWith(s_Queued);
            s_LetGo.Clear();
            s_Down.Clear();
            s_Down.UnionWith(s_Queued);
            s_Queued.Clear();
        }

        // Before the frame's Update: what the host gave the frame's button change to do, as the input module (first
        // in Unity's script order) sends a click in the frame of the release.
        internal static void SendRelease()
        {
            System.Action then = s_Then;
            s_Then = null;
            then?.Invoke();
        }

        internal static void Reset()
        {
            s_Then = null;
            s_Queued.Clear();
            s_Down.Clear();
            s_Up.Clear();
            s_Held.Clear();
            s_LetGo.Clear();
            s_PointerQueue.Clear();
            s_MousePosition = Vector3.zero;
            System.Array.Clear(s_MouseHeld, 0, s_MouseHeld.Length);
            System.Array.Clear(s_MouseDown, 0, s_MouseDown.Length);
            System.Array.Clear(s_MouseUp, 0, s_MouseUp.Length);
        }

        // As Unity's: the keys and buttons that went down in this frame read as not pressed for the rest of it.
        public static void ResetInputAxes()
        {
            s_Down.Clear();
            System.Array.Clear(s_MouseDown, 0, s_MouseDown.Length);
        }

        public static bool GetKey(KeyCode key)
        {
            return s_Down.Contains(key) || s_Held.Contains(key);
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
            get { return s_MousePosition; }
        }

        public static Vector2 mouseScrollDelta
        {
            get { return new Vector2(0f, 0f); }
        }

        public static bool GetMouseButton(int button)
        {
            return s_MouseHeld[button];
        }

        public static bool GetMouseButtonDown(int button)
        {
            return s_MouseDown[button];
        }

        public static bool GetMouseButtonUp(int button)
        {
            return s_MouseUp[button];
        }

        public static float GetAxisRaw(string axisName)
        {
            return 0f;
        }
    }
}
