// Stand-in for Unity's UnityEngine.Time: virtual time advanced by the frame loop. deltaTime is the
// frame step times timeScale (fixedDeltaTime inside FixedUpdate), time is the scaled total and
// realtimeSinceStartup the unscaled total.
namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD;
        internal static double realtime;
        internal static bool inFixedStep;
        static float frameDelta;

        public static float time => (float)timeD;
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;
        public static float realtimeSinceStartup => (float)realtime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;

        internal static void BeginFrame(float step)
        {
            frameDelta = step * timeScale;
            timeD += frameDelta;
            realtime += step;
        }

        internal static void Reset()
        {
            timeD = 0;
            realtime = 0;
            frameDelta = 0;
            inFixedStep = false;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
        }
    }
}
