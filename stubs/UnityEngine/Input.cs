// Stand-in for UnityEngine.Input: the touches and keys the host gives for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public enum KeyCode
    {
        None,
        Escape
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly List<Touch> touches = new List<Touch>();
        static readonly List<KeyCode> keys = new List<KeyCode>();

        public static int touchCount
        {
            get { return touches.Count; }
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keys.Contains(key);
        }

        /// <summary>
        /// A finger touches the screen at pixel (x, y), origin bottom left, on the next frame.
        /// </summary>
        public static void AddTouch(Vector2 position, TouchPhase phase)
        {
            Touch touch = new Touch();
            touch.position = position;
            touch.phase = phase;
            touches.Add(touch);
        }

        public static void AddKeyDown(KeyCode key)
        {
            keys.Add(key);
        }

        internal static void EndFrame()
        {
            touches.Clear();
            keys.Clear();
        }
    }
}
