// Stand-in for the CN Controls on-screen input plug-in, written for this project: the host presses
// the on-screen buttons and moves the sticks that the scripts read.
using System.Collections.Generic;
using UnityEngine;

namespace CnControls
{
    public static class CnInputManager
    {
        static readonly Dictionary<string, int> pressed = new Dictionary<string, int>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        /// <summary>Host side: the button reads as pressed down during the next frame only.</summary>
        public static void PressButton(string name) => pressed[name] = Time.frameCount + 1;
        /// <summary>Host side: holds a stick axis at a value until it is set again.</summary>
        public static void SetAxis(string name, float value) => axes[name] = value;

        public static bool GetButtonDown(string name) => pressed.TryGetValue(name, out int f) && f == Time.frameCount;
        public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0f;

        internal static void Reset()
        {
            pressed.Clear();
            axes.Clear();
        }
    }
}
