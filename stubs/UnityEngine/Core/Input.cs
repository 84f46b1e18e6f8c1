// Stand-in for Unity's Screen and Input: a desktop screen of a set size; Input is the device: it answers the keys,
// mouse buttons, touches and axes the host or a test sets for the next frame (cleared when the frame ends), and the
// mouse position last set.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static bool fullScreen { get; set; }
        public static bool showCursor { get; set; } = true;
        public static Resolution[] resolutions { get { return new[] { new Resolution { width = width, height = height, refreshRate = 60 } }; } }
        public static Resolution[] GetResolution { get { return resolutions; } }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        static readonly HashSet<int> s_ButtonsDown = new HashSet<int>(), s_ButtonsUp = new HashSet<int>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

        /// <summary>The fingers on the screen this frame.</summary>
        public static Touch[] touches { get; set; } = new Touch[0];
        public static int touchCount { get { return touches.Length; } }
        public static Vector3 mousePosition { get; set; }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return s_ButtonsDown.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return s_ButtonsUp.Contains(button); }
        public static float GetAxis(string axisName) { return s_Axes.TryGetValue(axisName, out var v) ? v : 0f; }

        /// <summary>The key is pressed in the next frame.</summary>
        public static void SetKeyDown(KeyCode key) { s_KeysDown.Add(key); }
        /// <summary>The mouse button goes down (or, with up, is released) in the next frame.</summary>
        public static void SetMouseButton(int button, bool up) { (up ? s_ButtonsUp : s_ButtonsDown).Add(button); }
        /// <summary>The axis (e.g. "Mouse ScrollWheel") reads the value in the next frame.</summary>
        public static void SetAxis(string axisName, float value) { s_Axes[axisName] = value; }

        /// <summary>At the end of a frame: nothing is pressed, no finger is down, the axes are at rest.</summary>
        internal static void EndFrame()
        {
            s_KeysDown.Clear(); s_ButtonsDown.Clear(); s_ButtonsUp.Clear(); s_Axes.Clear();
            touches = new Touch[0];
        }
    }
}
