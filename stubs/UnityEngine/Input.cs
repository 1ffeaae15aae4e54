// Stand-in for the Unity engine (UnityEngine): Input, fed by EngineHost.SetMouse/PressKey; KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Menu = 319, Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        static bool held, down, up;
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount => 0;
        public static bool touchSupported => false;
        public static bool multiTouchEnabled { get; set; }
        public static bool anyKeyDown => down || keysDown.Count > 0;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        /// <summary>
        /// True only in the press frame, like GetKeyDown; Unity keeps it true while the key is
        /// held.
        /// </summary>
        public static bool GetKey(KeyCode key) => keysDown.Contains(key);
        /// <summary>
        /// Always false; Unity reports true in the release frame.
        /// </summary>
        public static bool GetKeyUp(KeyCode key) => false;

        internal static void Set(Vector3 pos, bool nowHeld)
        {
            mousePosition = pos;
            if (nowHeld && !held) down = true;
            if (!nowHeld && held) up = true;
            held = nowHeld;
        }
        internal static void Press(KeyCode k) => keysDown.Add(k);
        internal static void EndFrame() { down = up = false; keysDown.Clear(); }
        internal static void ResetInput() { EndFrame(); held = false; mousePosition = Vector3.zero; }
    }
}
