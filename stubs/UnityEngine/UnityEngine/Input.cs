// Stands in for UnityEngine.Input: one simulated finger/mouse (SimulatePress/Move/Release) and keys, taking effect on the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { None = 0, Escape = 27 }

    public struct Touch
    {
        public TouchPhase phase { get; internal set; }
        public int fingerId { get; internal set; } // one finger: 0
    }

    public static class Input
    {
        enum Kind { Press, Move, Release, Key }
        static readonly Queue<(Kind kind, Vector3 pos, KeyCode key)> s_queue = new Queue<(Kind, Vector3, KeyCode)>();
        static bool s_pressed, s_down, s_up;
        static Vector2 s_position, s_lastPosition;
        static readonly HashSet<KeyCode> s_keysUp = new HashSet<KeyCode>();

        public static void SimulatePress(Vector3 screenPos) => s_queue.Enqueue((Kind.Press, screenPos, KeyCode.None));
        public static void SimulateMove(Vector3 screenPos) => s_queue.Enqueue((Kind.Move, screenPos, KeyCode.None));
        public static void SimulateRelease() => s_queue.Enqueue((Kind.Release, default, KeyCode.None));
        // a tap: GetKeyUp is true on the next frame
        public static void SimulateKey(KeyCode key) => s_queue.Enqueue((Kind.Key, default, key));

        internal static void BeginFrame()
        {
            s_down = s_up = false;
            s_lastPosition = s_position;
            s_keysUp.Clear();
            // one press or release per frame, so Down and Up are each seen
            while (s_queue.Count > 0)
            {
                var (kind, pos, key) = s_queue.Peek();
                if (kind == Kind.Press) { if (s_up) break; if (!s_pressed) { s_pressed = s_down = true; s_lastPosition = pos; } s_position = pos; }
                else if (kind == Kind.Release) { if (s_down) break; if (s_pressed) { s_pressed = false; s_up = true; } }
                else if (kind == Kind.Move) s_position = pos;
                else s_keysUp.Add(key);
                s_queue.Dequeue();
            }
        }

        public static Vector3 mousePosition => s_position;
        /// <summary>
        /// Only button 0 is simulated; any other button never reads as down or up.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && s_down;
        public static bool GetMouseButtonUp(int button) => button == 0 && s_up;
        /// <summary>
        /// A held press also counts as one touch, so touchCount and GetTouch work alongside the
        /// mouse calls; Unity reports no touches for mouse input on a desktop.
        /// </summary>
        public static int touchCount => s_pressed || s_up ? 1 : 0;
        public static Touch GetTouch(int index)
        {
            if (index != 0 || touchCount == 0) throw new System.ArgumentException("Index out of bounds.");
            var phase = s_down ? TouchPhase.Began : s_up ? TouchPhase.Ended : s_position != s_lastPosition ? TouchPhase.Moved : TouchPhase.Stationary;
            return new Touch { phase = phase };
        }
        public static bool GetKeyUp(KeyCode key) => s_keysUp.Contains(key);
    }
}
