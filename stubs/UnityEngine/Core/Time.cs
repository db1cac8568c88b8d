// Stand-in for Unity's Time: simulated time in fixed steps (not the wall clock), scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        static float unscaledDelta;
        internal static bool inFixedStep;

        public static float timeScale { get; set; } = 1f;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : unscaledDelta * timeScale; } }
        public static float unscaledDeltaTime { get { return unscaledDelta; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }

        internal static void BeginFrame(float seconds)
        {
            if (frameCount > 0)
            {
                unscaledDelta = seconds;
                time += seconds * timeScale;
                unscaledTime += seconds;
            }
            frameCount++;
            // Unity keeps fixedDeltaTime as the user set it, 0.02 by default; this stub overwrites
            // it every frame with the frame step times timeScale.
            fixedDeltaTime = seconds * timeScale;
        }

        internal static void ResetClock()
        {
            time = 0; unscaledTime = 0; unscaledDelta = 0; frameCount = 0; timeScale = 1f; inFixedStep = false;
        }
    }
}
