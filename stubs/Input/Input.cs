// Stand-in for Unity's legacy input (UnityEngine.Input, KeyCode), written for this project's scripts; not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only a few keys, numbered in order from zero; Unity's KeyCode has many more and fixes their
    /// values, such as 32 for Space and 97 for A.
    /// </summary>
    public enum KeyCode
    {
        None, Space, A, B, E, H, L, M, N, O, P, R, T, V, X,
        UpArrow, DownArrow, RightArrow, LeftArrow
    }

    /// <summary>Keys and buttons pressed by the host (Host.PressKey/PressButton) take effect at the start of the next frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> queued = new HashSet<KeyCode>(), queuedHolds = new HashSet<KeyCode>(), releasing = new HashSet<KeyCode>();
        static readonly HashSet<string> buttonsDown = new HashSet<string>(), queuedButtons = new HashSet<string>();

        public static bool anyKey => held.Count > 0 || buttonsDown.Count > 0;
        public static bool anyKeyDown => down.Count > 0 || buttonsDown.Count > 0;
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>
        /// A button name that is not set up gives false here, where Unity throws an
        /// ArgumentException.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => buttonsDown.Contains(buttonName);

        internal static void Press(KeyCode key, bool hold)
        {
            queued.Add(key);
            if (hold) queuedHolds.Add(key);
        }

        internal static void Release(KeyCode key) => releasing.Add(key);

        internal static void PressButton(string button) => queuedButtons.Add(button);

        internal static void BeginFrame()
        {
            down.Clear();
            held.ExceptWith(releasing);
            releasing.Clear();
            foreach (var key in queued)
            {
                if (!held.Contains(key)) down.Add(key);
                held.Add(key);
                // A tap is held for exactly one frame.
                if (!queuedHolds.Contains(key)) releasing.Add(key);
            }
            queued.Clear();
            queuedHolds.Clear();
            buttonsDown.Clear();
            buttonsDown.UnionWith(queuedButtons);
            queuedButtons.Clear();
        }

        internal static void Reset()
        {
            foreach (var set in new[] { held, down, queued, queuedHolds, releasing }) set.Clear();
            buttonsDown.Clear();
            queuedButtons.Clear();
        }
    }
}
