// Stands in for UnityEngine.Input: keys and touches that the start and the tests send for the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Mouse0 = 323 }
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly List<KeyCode> pendingKeys = new List<KeyCode>(), keys = new List<KeyCode>();
        static Touch[] pendingTouches, current = new Touch[0];

        public static void SendKey(KeyCode k) => pendingKeys.Add(k);
        public static void SetTouches(params Touch[] touches) => pendingTouches = touches ?? new Touch[0];

        internal static void BeginFrame()
        {
            keys.Clear(); keys.AddRange(pendingKeys); pendingKeys.Clear();
            current = pendingTouches ?? new Touch[0];
            pendingTouches = null;
        }
        internal static void EndFrame() { keys.Clear(); current = new Touch[0]; }
        internal static void Clear() { pendingKeys.Clear(); pendingTouches = null; EndFrame(); }

        /// <summary>
        /// True for every key sent before this frame began, with no press or hold tracked, whereas
        /// Unity reports the frame a held key is released.
        /// </summary>
        public static bool GetKeyUp(KeyCode k) => keys.Contains(k);

        public static int touchCount => current.Length;
        public static Touch GetTouch(int index) => current[index];
    }
}
