// Stand-in for ProCamera2D's shake extension (Com.LuisPedroFonseca.ProCamera2D.ProCamera2DShake):
// records and prints each shake preset asked for; the camera does not move.
using System;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2DShake : MonoBehaviour
    {
        private static ProCamera2DShake instance;

        public static ProCamera2DShake Instance
        {
            get { return instance; }
        }

        /// <summary>Not ProCamera2D API: the preset index of the last shake, -1 before any.</summary>
        public int LastPresetIndex { get; private set; } = -1;

        private void Awake()
        {
            instance = this;
        }

        public void ShakeUsingPreset(int presetIndex)
        {
            LastPresetIndex = presetIndex;
            Console.Error.WriteLine("[ProCamera2DShake] shake preset " + presetIndex);
        }
    }
}
