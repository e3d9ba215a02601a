// Stand-in for Unity's Time, Input and KeyCode (driven by StandIn.Step / SetMouse / PressKey).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        static double s_time;
        public static float time => (float)s_time;
        public static float deltaTime { get; private set; }
        // Never paused or slowed in this game, so real time runs with game time.
        public static float realtimeSinceStartup => (float)s_time;
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            // deltaTime is always the fixed FrameTime here, unlike Unity, where it is the measured
            // length of the last frame. Each step therefore adds exactly one sixtieth of a second.
            deltaTime = StandIn.FrameTime;
            s_time += deltaTime;
        }
        internal static void ResetClock()
        {
            s_time = 0;
            deltaTime = 0;
            frameCount = 0;
        }
    }

    public static class Input
    {
        static bool s_held, s_down;
        static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButton(int button) => button == 0 && s_held;
        public static bool GetMouseButtonDown(int button) => button == 0 && s_down;
        public static bool GetKeyDown(KeyCode key) => s_keysDown.Contains(key);

        internal static void SetMouse(bool held, Vector3 pos)
        {
            mousePosition = pos;
            if (held && !s_held) s_down = true;
            s_held = held;
        }
        internal static void PressKey(KeyCode key) => s_keysDown.Add(key);
        internal static void EndFrame()
        {
            s_down = false;
            s_keysDown.Clear();
        }
        internal static void ResetInput()
        {
            EndFrame();
            s_held = false;
            mousePosition = Vector3.zero;
        }
    }

    public enum KeyCode { Backspace = 8, Escape = 27 }
}
