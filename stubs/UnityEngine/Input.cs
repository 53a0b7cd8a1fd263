// Stand-in for the Unity engine, not part of the game: keys and buttons, pressed by the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Holds only three keys, numbered 0, 1 and 2, unlike Unity's KeyCode, where J and T carry
    /// their character codes.
    /// </summary>
    public enum KeyCode
    {
        None,
        J,
        T
    }

    public static class Input
    {
        static readonly string[] defaultButtons = { "Fire1", "Fire2", "Fire3", "Jump", "Submit", "Cancel", "Horizontal", "Vertical" };
        static readonly HashSet<object> pressed = new HashSet<object>();
        static readonly HashSet<object> down = new HashSet<object>();
        static readonly HashSet<string> held = new HashSet<string>();

        /// <summary>
        /// The key goes down in the next frame only.
        /// </summary>
        public static void PressKey(KeyCode key)
        {
            pressed.Add(key);
        }

        public static void PressButton(string buttonName)
        {
            pressed.Add(Known(buttonName));
        }

        public static void HoldButton(string buttonName, bool hold)
        {
            if (hold)
            {
                held.Add(Known(buttonName));
            }
            else
            {
                held.Remove(buttonName);
            }
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetButton(string buttonName)
        {
            return held.Contains(Known(buttonName)) || down.Contains(buttonName);
        }

        public static bool GetButtonDown(string buttonName)
        {
            return down.Contains(Known(buttonName));
        }

        public static bool anyKeyDown
        {
            get { return down.Count > 0; }
        }

        static string Known(string buttonName)
        {
            if (Array.IndexOf(defaultButtons, buttonName) < 0)
            {
                throw new ArgumentException("Input Button " + buttonName + " is not setup.");
            }
            return buttonName;
        }

        internal static void BeginFrame()
        {
            down.UnionWith(pressed);
            pressed.Clear();
        }

        internal static void EndFrame()
        {
            down.Clear();
        }

        internal static void Reset()
        {
            pressed.Clear();
            down.Clear();
            held.Clear();
        }
    }
}
