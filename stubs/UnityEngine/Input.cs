// Stand-in for UnityEngine.Input and KeyCode (engine): keys and mouse that the start sets for the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static Vector3 mouse;
        static bool held, heldBefore;

        // Down (and held) during the next frame only.
        public static void PressKey(KeyCode k) { keys.Add(k); }
        // Mouse button 0; GetMouseButtonDown/Up come from the change between frames.
        public static void SetMouse(Vector3 position, bool held) { mouse = position; Input.held = held; }

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static Vector3 mousePosition => mouse;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && held && !heldBefore;
        public static bool GetMouseButtonUp(int button) => button == 0 && !held && heldBefore;
        public static Vector3 acceleration => Vector3.zero;

        internal static void EndFrame() { keys.Clear(); heldBefore = held; }
        internal static void Reset() { keys.Clear(); mouse = Vector3.zero; held = heldBefore = false; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Home = 278, End = 279, Menu = 319, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }
}
