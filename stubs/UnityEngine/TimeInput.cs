// Stand-in for Unity's Time, Input and KeyCode (driven by StandIn.Step / SetMouse / PressKey).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        static double s_time, s_unscaledTime, s_realtime;
        public static float time => (float)s_time;
        public static float deltaTime { get; private set; }
        public static float unscaledTime => (float)s_unscaledTime;
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup => (float)s_realtime;
        public static double realtimeSinceStartupAsDouble => s_realtime;
        public static double timeAsDouble => s_time;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedUnscaledDeltaTime => fixedDeltaTime;
        public static float fixedTime => (float)s_time;
        public static float smoothDeltaTime => deltaTime;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float timeSinceLevelLoad => (float)s_time;

        internal static void Advance()
        {
            float dt = StandIn.FrameTime;
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            s_time += deltaTime;
            s_unscaledTime += dt;
            s_realtime += dt;
        }
        internal static void ResetClock()
        {
            s_time = s_unscaledTime = s_realtime = 0;
            deltaTime = unscaledDeltaTime = 0;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public static class Input
    {
        static readonly bool[] s_held = new bool[3], s_down = new bool[3], s_up = new bool[3];
        static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetMouseButton(int button) => button >= 0 && button < 3 && s_held[button];
        public static bool GetMouseButtonDown(int button) => button >= 0 && button < 3 && s_down[button];
        public static bool GetMouseButtonUp(int button) => button >= 0 && button < 3 && s_up[button];
        public static bool GetKeyDown(KeyCode key) => s_keysDown.Contains(key);
        public static bool GetKey(KeyCode key) => s_keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => false;
        public static bool GetKeyDown(string name) => Enum.TryParse<KeyCode>(name, true, out var k) && GetKeyDown(k);
        public static bool GetKey(string name) => Enum.TryParse<KeyCode>(name, true, out var k) && GetKey(k);
        public static bool anyKey => s_keysDown.Count > 0 || s_held[0] || s_held[1] || s_held[2];
        public static bool anyKeyDown => s_keysDown.Count > 0 || s_down[0] || s_down[1] || s_down[2];
        public static int touchCount => 0;
        public static bool touchSupported => false;
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool mousePresent => true;
        public static float GetAxis(string axisName) => 0f;
        public static float GetAxisRaw(string axisName) => 0f;
        public static bool GetButton(string buttonName) => false;
        public static bool GetButtonDown(string buttonName) => false;
        public static bool GetButtonUp(string buttonName) => false;

        internal static void SetMouse(bool held, Vector3 pos)
        {
            mousePosition = pos;
            if (held && !s_held[0]) s_down[0] = true;
            if (!held && s_held[0]) s_up[0] = true;
            s_held[0] = held;
        }
        internal static void PressKey(KeyCode key) => s_keysDown.Add(key);
        internal static void EndFrame()
        {
            for (int i = 0; i < 3; i++) { s_down[i] = false; s_up[i] = false; }
            s_keysDown.Clear();
        }
        internal static void ResetInput()
        {
            EndFrame();
            for (int i = 0; i < 3; i++) s_held[i] = false;
            mousePosition = Vector3.zero;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
        Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        RightAlt = 307, LeftAlt = 308, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
    }
}
