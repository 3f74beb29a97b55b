// Stand-in for the Easings library (namespace Easings: enum EasingFunctions and the Interpolate
// function): the easing curves the game names, computed with the standard formulas.
using System;

namespace Easings
{
    public enum EasingFunctions
    {
        Linear,
        QuadraticEaseOut,
        ElasticEaseOut
    }

    public static class Easing
    {
        /// <summary>Maps p (0 to 1) through the curve: 0 gives 0 and 1 gives 1.</summary>
        public static float Interpolate(float p, EasingFunctions function)
        {
            switch (function)
            {
                case EasingFunctions.QuadraticEaseOut:
                    return -(p * (p - 2));
                case EasingFunctions.ElasticEaseOut:
                    return (float)(Math.Sin(-13 * (Math.PI / 2) * (p + 1)) * Math.Pow(2, -10 * p) + 1);
                default:
                    return p;
            }
        }
    }
}
