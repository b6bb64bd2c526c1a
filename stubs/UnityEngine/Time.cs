// Stand-in for Unity's engine: Time (simulated, deterministic)
namespace UnityEngine
{
    public class Time
    {
        internal const double FrameTime = 1.0 / 60.0;
        internal static float s_DeltaTime, s_UnscaledDeltaTime, s_TimeScale = 1f, s_FixedDeltaTime = 0.02f;
        internal static double s_Time, s_FixedTime, s_UnscaledTime, s_Realtime;
        internal static int s_FrameCount;
        internal static bool s_InFixed;

        public static float time { get { return (float)(s_InFixed ? s_FixedTime : s_Time); } }
        public static float deltaTime { get { return s_InFixed ? s_FixedDeltaTime : s_DeltaTime; } }
        public static float fixedDeltaTime { get { return s_FixedDeltaTime; } set { s_FixedDeltaTime = value; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
        /// <summary>
        /// Returns a stored field that changes only when code sets s_Realtime, unlike Unity, which
        /// reads the real clock.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)s_Realtime; } }
        public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = value; } }
        public static int frameCount { get { return s_FrameCount; } }

        internal static void Reset()
        {
            s_Time = s_FixedTime = s_UnscaledTime = 0;
            s_DeltaTime = s_UnscaledDeltaTime = 0f;
            s_TimeScale = 1f;
            s_FixedDeltaTime = 0.02f;
            s_Realtime = 0;
            s_FrameCount = 0;
            s_InFixed = false;
        }
    }
}
