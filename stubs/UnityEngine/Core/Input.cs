// Stand-in for Unity's Input: answers from the state that the host sets through
// UnityEngine.Simulation.InputDriver (keys, the mouse, and one touch that follows the mouse).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        internal static readonly List<Action> queued = new List<Action>();
        internal static Vector3 mouse;
        internal static Touch? touch;

        public static Vector3 mousePosition { get { return mouse; } }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }
        /// <summary>
        /// Every axis reads 0 here, and acceleration is always zero; Unity reads the axes set up in
        /// its input settings and the device's accelerometer.
        /// </summary>
        public static float GetAxis(string axisName) { return 0f; }
        public static Vector3 acceleration { get { return Vector3.zero; } }
        public static Touch[] touches { get { return touch.HasValue ? new[] { touch.Value } : new Touch[0]; } }
        public static int touchCount { get { return touch.HasValue ? 1 : 0; } }
        public static Touch GetTouch(int index) { if (!touch.HasValue || index != 0) throw new ArgumentException("Index out of bounds."); return touch.Value; }

        internal static void BeginFrame()
        {
            Action[] now = queued.ToArray();
            queued.Clear();
            foreach (Action a in now) a();
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            if (touch.HasValue)
            {
                Touch t = touch.Value;
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) touch = null;
                else { t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; touch = t; }
            }
        }

        internal static void Reset() { held.Clear(); down.Clear(); up.Clear(); queued.Clear(); mouse = Vector3.zero; touch = null; }
    }
}

namespace UnityEngine.Simulation
{
    // What the host uses to press keys and move the mouse; each call takes effect at the next frame.
    public static class InputDriver
    {
        public static void PressKey(KeyCode key)
        {
            Input.queued.Add(() => { Input.down.Add(key); Input.held.Add(key); Input.queued.Add(() => { Input.held.Remove(key); Input.up.Add(key); }); });
        }

        public static void MouseDown(Vector2 p)
        {
            Input.queued.Add(() =>
            {
                Input.mouse = p; Input.down.Add(KeyCode.Mouse0); Input.held.Add(KeyCode.Mouse0);
                Input.touch = new Touch { position = p, phase = TouchPhase.Began };
            });
        }

        public static void MouseMove(Vector2 p)
        {
            Input.queued.Add(() =>
            {
                Vector2 last = Input.mouse;
                Input.mouse = p;
                if (Input.touch.HasValue)
                    Input.touch = new Touch { position = p, deltaPosition = p - last, phase = TouchPhase.Moved };
            });
        }

        public static void MouseUp(Vector2 p)
        {
            Input.queued.Add(() =>
            {
                Vector2 last = Input.mouse;
                Input.mouse = p; Input.held.Remove(KeyCode.Mouse0); Input.up.Add(KeyCode.Mouse0);
                Input.touch = new Touch { position = p, deltaPosition = p - last, phase = TouchPhase.Ended };
            });
        }
    }
}
