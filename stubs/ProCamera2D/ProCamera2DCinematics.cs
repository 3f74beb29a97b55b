// Stand-in for ProCamera2D's cinematics extension
// (Com.LuisPedroFonseca.ProCamera2D.ProCamera2DCinematics): Play is printed; no
// cinematic ever plays, so IsPlaying is false.
using System;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2DCinematics : MonoBehaviour
    {
        public bool IsPlaying
        {
            get { return false; }
        }

        public void Play()
        {
            Console.Error.WriteLine("[ProCamera2DCinematics] play");
        }
    }
}
