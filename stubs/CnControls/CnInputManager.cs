// Stand-in for CnControls' CnInputManager (the on-screen joystick and buttons): the game reads axes
// and button presses here; the host sets them through the hooks SetAxis and PressButton.
using System.Collections.Generic;
using UnityEngine;

namespace CnControls
{
    public static class CnInputManager
    {
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        // Button name -> the frame in which it reads as down.
        private static readonly Dictionary<string, int> downFrames = new Dictionary<string, int>();

        /// <summary>The axis value last set by the host (0 if never set).</summary>
        public static float GetAxis(string axisName)
        {
            float value;
            return axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        /// <summary>True during the one frame after the host pressed the button.</summary>
        public static bool GetButtonDown(string buttonName)
        {
            int frame;
            return downFrames.TryGetValue(buttonName, out frame) && frame == EngineHost.FrameCount;
        }

        /// <summary>Host hook, not CnControls API: holds the axis at that value until set again.</summary>
        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        /// <summary>Host hook, not CnControls API: the button reads as down for exactly the next
        /// frame run.</summary>
        public static void PressButton(string buttonName)
        {
            downFrames[buttonName] = EngineHost.FrameCount + 1;
        }
    }
}
