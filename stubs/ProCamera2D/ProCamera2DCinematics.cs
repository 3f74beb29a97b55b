// Stand-in for ProCamera2D's cinematics extension
// (Com.LuisPedroFonseca.ProCamera2D.ProCamera2DCinematics): Play is counted and printed; no
// cinematic ever plays, so IsPlaying is false.
using System;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2DCinematics : MonoBehaviour
    {
        /// <summary>Not ProCamera2D API: how many times Play was called.</summary>
        public int TimesPlayed { get; private set; }

        public bool IsPlaying
        {
            get { return false; }
        }

        public void Play()
        {
            TimesPlayed++;
            Console.Error.WriteLine("[ProCamera2DCinematics] play");
        }
    }
}
