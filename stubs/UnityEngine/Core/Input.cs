// Stand-in for the Unity engine's legacy Input (UnityEngine): keys the host presses and text it types.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52,
        Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325,
        JoystickButton0 = 330, JoystickButton1 = 331, JoystickButton2 = 332, JoystickButton3 = 333,
        JoystickButton4 = 334, JoystickButton5 = 335, JoystickButton6 = 336, JoystickButton7 = 337
    }

    public static class Input
    {
        private static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
        private static string typed = "";

        internal static void Reset()
        {
            held.Clear();
            down.Clear();
            up.Clear();
            typed = "";
            mousePosition = Vector3.zero;
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            typed = "";
        }

        private static void Set(string id, bool pressed)
        {
            if (pressed && held.Add(id)) down.Add(id);
            else if (!pressed && held.Remove(id)) up.Add(id);
        }

        private static string Key(KeyCode key) => "key:" + key;

        private static string Key(string name)
        {
            string n = name.Replace(" ", "").ToLowerInvariant();
            if (n == "enter") n = "return";
            if (n.Length == 1 && char.IsDigit(n[0])) n = "alpha" + n;
            foreach (KeyCode k in Enum.GetValues(typeof(KeyCode)))
            {
                if (k.ToString().ToLowerInvariant() == n) return Key(k);
            }
            return "key:" + n;
        }

        public static void SetKey(KeyCode key, bool pressed) => Set(Key(key), pressed);

        public static void TypeText(string text)
        {
            typed += text;
            foreach (char c in text) down.Add(Key(c.ToString()));
        }

        public static bool GetKeyDown(KeyCode key) => down.Contains(Key(key));

        public static bool GetKeyUp(KeyCode key) => up.Contains(Key(key));

        /// <summary>
        /// This is always false in this stub, since nothing in it adds a "button:" entry. Unity
        /// instead reports presses of the named virtual button.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => down.Contains("button:" + buttonName);

        /// <summary>
        /// Only Reset assigns this, so it stays Vector3.zero, whereas Unity reports the pointer's
        /// screen position.
        /// </summary>
        public static Vector3 mousePosition { get; private set; }

        public static bool anyKeyDown => down.Count > 0;

        public static string inputString => typed;
    }
}
