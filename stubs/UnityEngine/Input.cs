// Stands in for UnityEngine.Input (state set by the host), KeyCode, Time, Screen and Cursor.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly bool[] boton = new bool[3], botonDown = new bool[3], botonUp = new bool[3];
        static float scroll;
        static Vector3 previa;

        public static Vector3 mousePosition { get; set; }

        // Host side: held state of a key or a mouse button; the down/up edges last one frame.
        public static void SetKey(KeyCode k, bool isHeld)
        {
            if (isHeld && held.Add(k)) down.Add(k);
            else if (!isHeld && held.Remove(k)) up.Add(k);
        }
        public static void SetMouseButton(int b, bool isHeld)
        {
            if (isHeld && !boton[b]) botonDown[b] = true;
            else if (!isHeld && boton[b]) botonUp[b] = true;
            boton[b] = isHeld;
        }
        public static void SetScroll(float y) { scroll = y; }

        internal static void EndFrame()
        {
            down.Clear(); up.Clear(); scroll = 0f; previa = mousePosition;
            for (int i = 0; i < 3; i++) botonDown[i] = botonUp[i] = false;
        }
        internal static void Reset()
        {
            held.Clear(); mousePosition = Vector3.zero; EndFrame();
            for (int i = 0; i < 3; i++) boton[i] = false;
        }

        public static bool GetKey(KeyCode k) { return held.Contains(k); }
        public static bool GetKeyDown(KeyCode k) { return down.Contains(k); }
        public static bool GetKeyUp(KeyCode k) { return up.Contains(k); }
        // Key names as Unity writes them: "1" is Alpha1, "a" is A, "left shift" is LeftShift.
        public static bool GetKeyDown(string name)
        {
            var n = name.Length == 1 && char.IsDigit(name[0]) ? "Alpha" + name : name.Replace(" ", "");
            // An unknown name just gives false here; Unity throws ArgumentException for it.
            return Enum.TryParse(n, true, out KeyCode k) && GetKeyDown(k);
        }
        public static bool GetMouseButton(int b) { return boton[b]; }
        public static bool GetMouseButtonDown(int b) { return botonDown[b]; }
        public static bool GetMouseButtonUp(int b) { return botonUp[b]; }
        // Mouse X and Y: the mouse's movement in the frame times the default axes' sensitivity, 0.1.
        public static float GetAxis(string name)
        {
            if (name == "Mouse X") return (mousePosition.x - previa.x) * 0.1f;
            if (name == "Mouse Y") return (mousePosition.y - previa.y) * 0.1f;
            // Every other name gives 0 here, Horizontal and Vertical included; Unity reads those
            // from the arrow and WASD keys and throws for an axis that is not set up.
            return name == "Mouse ScrollWheel" ? scroll : 0f;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Percent = 37, Ampersand = 38, Quote = 39,
        LeftParen = 40, RightParen = 41, Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        LeftCurlyBracket = 123, Pipe = 124, RightCurlyBracket = 125, Tilde = 126, Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270,
        KeypadEnter = 271, KeypadEquals = 272,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279,
        PageUp = 280, PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305,
        LeftControl = 306, RightAlt = 307, LeftAlt = 308, RightCommand = 309, LeftCommand = 310,
        LeftWindows = 311, RightWindows = 312, AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
    }

    public static class Time
    {
        internal static int frameCount;
        /// <summary>
        /// Both deltas are a fixed 0.02 s here, whereas Unity reports the measured length of each
        /// frame.
        /// </summary>
        public static float unscaledDeltaTime { get { return 0.02f; } }
        public static float deltaTime { get { return 0.02f; } }
        public static float time { get { return (float)StandIn.time; } }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 unless the host assigns them; Unity's are read-only properties
        /// giving the current window size.
        /// </summary>
        public static int width = 1920;
        public static int height = 1080;
    }

    public enum CursorLockMode { None = 0, Locked = 1 }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState = CursorLockMode.None;
    }
}
