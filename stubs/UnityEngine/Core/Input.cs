// Stands in for UnityEngine.Input: touches and keys the host injects for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Menu = 319,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
        JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9
    }

    public static class Input
    {
        static Touch[] s_Touches = new Touch[0], s_Next;
        static HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_NextKeys = new HashSet<KeyCode>();

        internal static void SetTouches(Touch[] touches) { s_Next = touches; }
        internal static void PressKey(KeyCode key) { s_NextKeys.Add(key); }

        /// <summary>Injected input lasts one frame; deltas come from the last frame's touch of the same finger.</summary>
        internal static void BeginFrame()
        {
            var last = s_Touches;
            s_Touches = s_Next ?? new Touch[0];
            s_Next = null;
            for (int i = 0; i < s_Touches.Length; i++)
            {
                var t = s_Touches[i];
                if (t.deltaTime == 0f) t.deltaTime = Time.unscaledDeltaTime;
                if (t.tapCount == 0) t.tapCount = 1;
                foreach (var p in last)
                    if (p.fingerId == t.fingerId && t.deltaPosition == Vector2.zero && t.phase != TouchPhase.Began)
                        t.deltaPosition = t.position - p.position;
                s_Touches[i] = t;
            }
            s_Held = s_NextKeys; s_NextKeys = new HashSet<KeyCode>();
        }

        internal static void Clear()
        {
            s_Touches = new Touch[0]; s_Next = null;
            s_Held.Clear(); s_NextKeys.Clear();
        }

        public static int touchCount { get { return s_Touches.Length; } }
        public static Touch GetTouch(int index) { return s_Touches[index]; }

        public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }

        /// <summary>The virtual buttons "Submit" and "Cancel" follow Return and Escape.</summary>
        public static bool GetButton(string buttonName)
        {
            // Any other button name gives false in this stub, whereas Unity throws an
            // ArgumentException for a button that is not set up in the Input Manager.
            return (buttonName == "Submit" && (GetKey(KeyCode.Return) || GetKey(KeyCode.JoystickButton0)))
                || (buttonName == "Cancel" && GetKey(KeyCode.Escape));
        }
        /// <summary>
        /// This is always empty here, as if no controller were connected; Unity lists the connected
        /// joysticks.
        /// </summary>
        public static string[] GetJoystickNames() { return new string[0]; }
    }
}
