// Stand-in for UnityEngine.Input, KeyCode and Touch: reads the keys, clicks, drags and touches that the Player hands it, frame by frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, F1 = 282, F2 = 283, F3 = 284,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Menu = 319
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public float deltaTime;
        public int tapCount;
        public TouchPhase phase;
    }

    public static class Input
    {
        static HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        static List<KeyValuePair<KeyCode, bool>> s_Queue = new List<KeyValuePair<KeyCode, bool>>();
        static List<Touch> s_Touches = new List<Touch>();
        // the mouse's place and left button, one a frame, of a drag under way
        static List<KeyValuePair<Vector3, bool>> s_Drag = new List<KeyValuePair<Vector3, bool>>();

        public static Vector3 mousePosition;
        public static bool multiTouchEnabled = true;
        /// <summary>
        /// This is always false in this stub, whatever the device, where Unity reports whether the
        /// device supports touch.
        /// </summary>
        public static bool touchSupported { get { return false; } }
        /// <summary>
        /// Nothing here fills this from the key queue, so it stays as last assigned, unlike Unity,
        /// which holds the characters typed this frame.
        /// </summary>
        public static string inputString = "";

        // ---- for the Player: changes take effect at the start of the next frame, one change per key a frame ----
        public static void SetKey(KeyCode key, bool down) { s_Queue.Add(new KeyValuePair<KeyCode, bool>(key, down)); }
        // presses and releases a key over the next two frames
        public static void PressKey(KeyCode key) { SetKey(key, true); SetKey(key, false); }
        // moves the mouse to a screen point and clicks the left button there
        public static void Click(Vector3 screenPosition)
        {
            mousePosition = screenPosition;
            PressKey(KeyCode.Mouse0);
        }
        // presses the left button at from, moves the mouse a step a frame to to, and releases it there (steps + 2 frames)
        public static void Drag(Vector3 from, Vector3 to, int steps)
        {
            s_Drag.Add(new KeyValuePair<Vector3, bool>(from, true));
            for (int i = 1; i <= steps; i++) s_Drag.Add(new KeyValuePair<Vector3, bool>(from + (to - from) * ((float)i / steps), true));
            s_Drag.Add(new KeyValuePair<Vector3, bool>(to, false));
        }
        public static void SetTouches(params Touch[] touches) { s_Touches = new List<Touch>(touches); }

        internal static void BeginFrame()
        {
            HashSet<KeyCode> changed = new HashSet<KeyCode>();
            for (int i = 0; i < s_Queue.Count; i++)
            {
                KeyValuePair<KeyCode, bool> e = s_Queue[i];
                if (changed.Contains(e.Key)) continue;
                changed.Add(e.Key);
                s_Queue.RemoveAt(i--);
                if (e.Value && s_Held.Add(e.Key)) s_Down.Add(e.Key);
                if (!e.Value && s_Held.Remove(e.Key)) s_Up.Add(e.Key);
            }
            if (s_Drag.Count > 0)
            {
                mousePosition = s_Drag[0].Key;
                bool held = s_Drag[0].Value;
                s_Drag.RemoveAt(0);
                if (held && s_Held.Add(KeyCode.Mouse0)) s_Down.Add(KeyCode.Mouse0);
                if (!held && s_Held.Remove(KeyCode.Mouse0)) s_Up.Add(KeyCode.Mouse0);
            }
        }

        internal static void EndFrame()
        {
            s_Down.Clear();
            s_Up.Clear();
        }

        internal static void Reset()
        {
            s_Held.Clear(); s_Down.Clear(); s_Up.Clear(); s_Queue.Clear(); s_Touches.Clear(); s_Drag.Clear();
            mousePosition = new Vector3(0f, 0f, 0f);
        }

        public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        public static bool anyKey { get { return s_Held.Count > 0; } }
        public static bool anyKeyDown { get { return s_Down.Count > 0; } }
        /// <summary>
        /// Every axis reads 0 and the name is ignored, whereas Unity reads the axes from the input
        /// settings and throws for an unknown axis name.
        /// </summary>
        public static float GetAxis(string axisName) { return 0f; }

        public static int touchCount { get { return s_Touches.Count; } }
        public static Touch GetTouch(int index) { return s_Touches[index]; }
        public static Touch[] touches { get { return s_Touches.ToArray(); } }
    }
}
