// Stand-in for Unity's Input, KeyCode and Touch: keys and mouse buttons set by the host through Engine
// for one frame at a time, a mouse position and touches in screen pixels (Unity cannot run here).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27,
        Plus = 43,
        Minus = 45,
        A = 97,
        D = 100,
        H = 104,
        P = 112,
        S = 115,
        W = 119,
        KeypadMinus = 269,
        KeypadPlus = 270,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        F5 = 286,
        F9 = 290
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
    }

    public static class Input
    {
        internal static Vector3 mousePositionValue;
        internal static Touch[] touches = new Touch[0];
        private static readonly HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysUpNext = new HashSet<KeyCode>();
        private static readonly HashSet<int> buttonsPressed = new HashSet<int>();
        private static readonly HashSet<int> buttonsReleased = new HashSet<int>();
        private static readonly HashSet<int> buttonsHeld = new HashSet<int>();
        private static readonly HashSet<int> buttonsDown = new HashSet<int>();
        private static readonly HashSet<int> buttonsUp = new HashSet<int>();

        public static Vector3 mousePosition { get { return mousePositionValue; } }
        /// <summary>
        /// This is always zero here, unlike Unity, where it reports the mouse wheel's movement this
        /// frame.
        /// </summary>
        public static Vector2 mouseScrollDelta { get { return Vector2.zero; } }
        public static int touchCount { get { return touches.Length; } }
        public static bool anyKey { get { return keysDown.Count > 0 || buttonsHeld.Count > 0; } }

        /// <summary>
        /// GetKey reads the same set as GetKeyDown, so it is true only in the frame the host
        /// pressed the key; in Unity GetKey stays true for as long as the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
        public static bool GetMouseButton(int button) { return buttonsHeld.Contains(button); }
        public static bool GetMouseButtonDown(int button) { return buttonsDown.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return buttonsUp.Contains(button); }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        internal static void PressKey(KeyCode key)
        {
            keysPressed.Add(key);
        }

        internal static void MouseDown(int button)
        {
            buttonsPressed.Add(button);
        }

        internal static void MouseUp(int button)
        {
            buttonsReleased.Add(button);
        }

        /// <summary>Turns what the host asked for into this frame's state.</summary>
        internal static void BeginFrame()
        {
            keysDown.Clear();
            keysDown.UnionWith(keysPressed);
            keysPressed.Clear();
            keysUp.Clear();
            keysUp.UnionWith(keysUpNext);
            keysUpNext.Clear();
            // A key pressed in frame N reads as released in frame N+1, with no held state in
            // between; in Unity, GetKeyUp comes in whatever frame the key is actually released.
            keysUpNext.UnionWith(keysDown);

            buttonsDown.Clear();
            buttonsDown.UnionWith(buttonsPressed);
            buttonsPressed.Clear();
            buttonsUp.Clear();
            foreach (int b in buttonsReleased)
                if (!buttonsDown.Contains(b))
                    buttonsUp.Add(b);
            buttonsReleased.ExceptWith(buttonsUp);
            buttonsHeld.UnionWith(buttonsDown);
            buttonsHeld.ExceptWith(buttonsUp);
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            keysUp.Clear();
            buttonsDown.Clear();
            buttonsUp.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            keysPressed.Clear();
            keysUpNext.Clear();
            buttonsPressed.Clear();
            buttonsReleased.Clear();
            buttonsHeld.Clear();
            mousePositionValue = Vector3.zero;
            touches = new Touch[0];
        }
    }
}
