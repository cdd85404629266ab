// Stand-in for Unity's Input: keys, mouse, touches and axes set by the host between frames.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keys pressed by the host are seen by GetKeyDown for one frame, between BeginFrame and
    /// EndFrame; mouse, touches and axes stay as set until changed or Reset.
    /// </summary>
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        Menu = 319, Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        static readonly bool[] held = new bool[3];
        static Touch[] touchList = Array.Empty<Touch>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; private set; }
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButton(int button) => held[button];
        public static int touchCount => touchList.Length;
        public static Touch[] touches => (Touch[])touchList.Clone();
        public static Touch GetTouch(int index) => touchList[index];
        /// <summary>
        /// An unknown axis gives 0 here, unlike Unity, which throws an ArgumentException.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0f;

        // Host setters.
        public static void PressKey(KeyCode key) => pressed.Add(key);
        public static void SetMousePosition(Vector3 position) => mousePosition = position;
        public static void SetMouseButton(int button, bool isHeld) => held[button] = isHeld;
        public static void SetTouches(params Touch[] touches) => touchList = touches ?? Array.Empty<Touch>();
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        internal static void BeginFrame()
        {
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
        }

        internal static void EndFrame()
        {
            down.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            pressed.Clear();
            Array.Clear(held);
            touchList = Array.Empty<Touch>();
            axes.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
