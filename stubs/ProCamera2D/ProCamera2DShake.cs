// Stand-in for ProCamera2D's shake extension (Com.LuisPedroFonseca.ProCamera2D.ProCamera2DShake):
// prints each shake preset asked for; the camera does not move.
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

        private void Awake()
        {
            instance = this;
        }

        public void ShakeUsingPreset(int presetIndex)
        {
            Console.Error.WriteLine("[ProCamera2DShake] shake preset " + presetIndex);
        }
    }
}
