// Stands in for UnityEngine.Input: one simulated finger/mouse (SimulatePress/Move/Release) and keys, taking effect on the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Menu = 319, Mouse0 = 323 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public static class Input
    {
        enum Kind { Press, Move, Release, Key }
        static readonly Queue<(Kind kind, Vector3 pos, KeyCode key)> s_queue = new Queue<(Kind, Vector3, KeyCode)>();
        static bool s_pressed, s_down, s_up;
        static Vector3 s_position, s_lastPosition;
        static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>(), s_keysUp = new HashSet<KeyCode>();

        public static void SimulatePress(Vector3 screenPos) => s_queue.Enqueue((Kind.Press, screenPos, KeyCode.None));
        public static void SimulateMove(Vector3 screenPos) => s_queue.Enqueue((Kind.Move, screenPos, KeyCode.None));
        public static void SimulateRelease() => s_queue.Enqueue((Kind.Release, default, KeyCode.None));
        // a tap: GetKeyDown and GetKeyUp are both true on the next frame
        public static void SimulateKey(KeyCode key) => s_queue.Enqueue((Kind.Key, default, key));

        internal static void BeginFrame()
        {
            s_down = s_up = false;
            s_lastPosition = s_position;
            s_keysUp.Clear();
            s_keysDown.Clear();
            // one press or release per frame, so Down and Up are each seen
            while (s_queue.Count > 0)
            {
                var (kind, pos, key) = s_queue.Peek();
                if (kind == Kind.Press) { if (s_up) break; if (!s_pressed) { s_pressed = s_down = true; s_lastPosition = pos; } s_position = pos; }
                else if (kind == Kind.Release) { if (s_down) break; if (s_pressed) { s_pressed = false; s_up = true; } }
                else if (kind == Kind.Move) s_position = pos;
                else { s_keysDown.Add(key); s_keysUp.Add(key); }
                s_queue.Dequeue();
            }
        }

        public static Vector3 mousePosition => s_position;
        public static bool mousePresent => true;
        public static bool touchSupported => true;
        public static bool multiTouchEnabled { get; set; }
        public static bool GetMouseButtonDown(int button) => button == 0 && s_down;
        public static bool GetMouseButton(int button) => button == 0 && s_pressed;
        public static bool GetMouseButtonUp(int button) => button == 0 && s_up;
        public static int touchCount => s_pressed || s_up ? 1 : 0;
        public static Touch GetTouch(int index)
        {
            if (index != 0 || touchCount == 0) throw new System.ArgumentException("Index out of bounds.");
            var phase = s_down ? TouchPhase.Began : s_up ? TouchPhase.Ended : s_position != s_lastPosition ? TouchPhase.Moved : TouchPhase.Stationary;
            return new Touch { fingerId = 0, position = s_position, deltaPosition = s_position - s_lastPosition, phase = phase, tapCount = 1 };
        }
        public static Touch[] touches => touchCount == 0 ? new Touch[0] : new[] { GetTouch(0) };
        public static bool GetKeyDown(KeyCode key) => s_keysDown.Contains(key);
        public static bool GetKey(KeyCode key) => s_keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_keysUp.Contains(key);
        public static bool anyKeyDown => s_keysDown.Count > 0 || s_down;
    }
}
