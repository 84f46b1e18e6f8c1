// Stand-in for Unity's Time: a clock advanced by PlayerLoop.RunFrame, one fixed step a frame.
namespace UnityEngine
{
    public static class Time
    {
        static float s_LevelLoadTime;
        /// <summary>
        /// This stopwatch starts when Time's static fields are initialised, at or before first use,
        /// and ResetClock never restarts it, so realtimeSinceStartup counts from then, not from
        /// player startup as in Unity.
        /// </summary>
        static readonly System.Diagnostics.Stopwatch s_Clock = System.Diagnostics.Stopwatch.StartNew();

        public static float time { get; private set; }
        public static float deltaTime { get { return InFixedStep ? fixedDeltaTime : s_DeltaTime; } private set { s_DeltaTime = value; } }
        static float s_DeltaTime;
        internal static bool InFixedStep;
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>Wall-clock seconds since the player started, as in Unity.</summary>
        public static float realtimeSinceStartup { get { return (float)s_Clock.Elapsed.TotalSeconds; } }
        public static float timeSinceLevelLoad { get { return time - s_LevelLoadTime; } }
        public static int frameCount { get; private set; }
        public static int renderedFrameCount { get { return frameCount; } }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            unscaledTime += step;
            deltaTime = step * timeScale;
            time += deltaTime;
        }

        internal static void LevelLoaded() { s_LevelLoadTime = time; }

        internal static void ResetClock()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = s_LevelLoadTime = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }
}
