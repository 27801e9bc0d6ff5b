// Part of the Unity engine stand-in: Time, advanced by the frame loop (PlayerLoopRunner) by a fixed 1/60 s per frame.
namespace UnityEngine
{
    public partial class Time
    {
        internal const float FrameStep = 1f / 60f;
        static readonly System.Diagnostics.Stopwatch s_Clock = System.Diagnostics.Stopwatch.StartNew();
        // The engine starts with the process (the player, or the test host), before this class is first used.
        static readonly double s_ClockStart = (System.DateTime.Now - System.Diagnostics.Process.GetCurrentProcess().StartTime).TotalSeconds;

        // Frame time adds up in double (as Unity does) so that it keeps its precision in a long run.
        internal static double s_Time, s_UnscaledTime;
        public static float time { get { return (float)s_Time; } }
        public static double timeAsDouble { get { return s_Time; } }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get { return (float)s_UnscaledTime; } }
        public static double unscaledTimeAsDouble { get { return s_UnscaledTime; } }
        public static float unscaledDeltaTime { get; internal set; }
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float fixedTime { get; internal set; }
        public static float fixedUnscaledTime { get; internal set; }
        public static float fixedUnscaledDeltaTime { get { return fixedDeltaTime; } }
        public static float fixedDeltaTime = 0.02f;
        public static float maximumDeltaTime = 0.3333333f;
        public static float timeScale = 1f;
        public static int frameCount { get; internal set; }
        public static int renderedFrameCount { get { return frameCount; } }
        public static float timeSinceLevelLoad { get { return time - SceneManagement.SceneManager.s_LevelLoadTime; } }
        /// <summary>Wall clock seconds since the engine started.</summary>
        public static float realtimeSinceStartup { get { return (float)(s_ClockStart + s_Clock.Elapsed.TotalSeconds); } }
        public static bool inFixedTimeStep { get; internal set; }
    }
}
