// Stand-in for Unity's Application, Screen, SleepTimeout, Debug and Random.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Process-wide settings, console logging and a xorshift random generator, all in static state
    /// that ResetState only partly restores.
    /// </summary>
    public static class Application
    {
        public static string persistentDataPath { get; internal set; } = Path.Combine(Directory.GetCurrentDirectory(), "save");
        public static string streamingAssetsPath => StandIn.StreamingAssetsFolder;
        public static int targetFrameRate { get; set; } = -1;
        public static void Quit() { StandIn.QuitRequested = true; }
        internal static void ResetState(string persistent)
        {
            persistentDataPath = persistent ?? Path.Combine(Directory.GetCurrentDirectory(), "save");
            targetFrameRate = -1;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920 in this stub, while Unity reports the actual screen or window
        /// size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class Debug
    {
        static string Text(object message) => message == null ? "Null" : message.ToString();
        public static void Log(object message) => Console.Out.WriteLine(Text(message));
        public static void LogWarning(object message) => Console.Out.WriteLine("Warning: " + Text(message));
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + Text(message));
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
    }

    /// <summary>Xorshift128, seeded as Unity seeds it.</summary>
    public static class Random
    {
        static uint s0, s1, s2, s3;
        static Random() => InitState(Environment.TickCount);

        public static void InitState(int seed)
        {
            s0 = (uint)seed;
            s1 = s0 * 1812433253u + 1u;
            s2 = s1 * 1812433253u + 1u;
            s3 = s2 * 1812433253u + 1u;
        }
        static uint Next()
        {
            uint t = s0 ^ (s0 << 11);
            s0 = s1; s1 = s2; s2 = s3;
            s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
            return s3;
        }
        /// <summary>int: min inclusive, max exclusive (max inclusive-excluded reversed when min > max, as Unity).</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            if (minInclusive < maxExclusive) return (int)(minInclusive + (long)(Next() % (uint)((long)maxExclusive - minInclusive)));
            return (int)(minInclusive - (long)(Next() % (uint)((long)minInclusive - maxExclusive)));
        }
        /// <summary>float: both ends inclusive.</summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * ((Next() & 0x7FFFFFu) / 8388607f);
    }
}
