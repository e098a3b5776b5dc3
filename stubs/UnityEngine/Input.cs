// A stand-in for the Unity engine, not the engine: keys, time and the console. The start sets the
// keys held in each tick and advances the time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        X = 120,
        Z = 122,
    }

    public static class Input
    {
        private static HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static HashSet<KeyCode> heldBefore = new HashSet<KeyCode>();

        /// <summary>
        /// Sets the keys held in this tick; the ones held in the tick before are kept for GetKeyDown and GetKeyUp.
        /// </summary>
        public static void SetKeys(params KeyCode[] keys)
        {
            heldBefore = held;
            held = new HashSet<KeyCode>(keys);
        }

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return held.Contains(key) && !heldBefore.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return !held.Contains(key) && heldBefore.Contains(key);
        }
    }

    public static class Time
    {
        /// <summary>
        /// Seconds since play began; the start advances it by fixedDeltaTime each tick.
        /// </summary>
        public static float time = 0;
        public static float fixedDeltaTime = 0.02f;
    }

    /// <summary>
    /// Writes to standard error, the engine's console. Lines are not drawn: there is no renderer.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }
    }
}
