// Stand-in for the Unity engine (not the engine itself): keyboard and mouse state of one frame,
// fed by the start program through Engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly bool[] held = new bool[3];
        private static readonly bool[] down = new bool[3];
        private static readonly bool[] up = new bool[3];
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static string typed = string.Empty;

        /// <summary>Screen pixels, origin bottom left.</summary>
        public static Vector3 mousePosition { get; internal set; }

        public static bool GetMouseButton(int button) { return held[button]; }
        public static bool GetMouseButtonDown(int button) { return down[button]; }
        public static bool GetMouseButtonUp(int button) { return up[button]; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetKeyDown(string name) { return keysDown.Contains(ParseKey(name)); }

        internal static void Press(int button) { held[button] = true; down[button] = true; }

        /// <summary>A release in the same frame as the press still counts as held in that frame.</summary>
        internal static void Release(int button)
        {
            if (!down[button]) held[button] = false;
            up[button] = true;
        }

        internal static void EndFrame()
        {
            for (int i = 0; i < 3; i++)
            {
                if (up[i]) held[i] = false;
                down[i] = false;
                up[i] = false;
            }
            keysDown.Clear();
            typed = string.Empty;
        }

        /// <summary>The engine's key names: "return", "enter" (keypad), "escape", "a"...</summary>
        internal static KeyCode ParseKey(string name)
        {
            switch (name.ToLowerInvariant())
            {
                case "return": return KeyCode.Return;
                case "enter": return KeyCode.KeypadEnter;
                case "escape": return KeyCode.Escape;
            }
            KeyCode key;
            if (Enum.TryParse(name, true, out key)) return key;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }
    }

    public enum KeyCode
    {
        None, Return, KeypadEnter, Escape,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    }
}
