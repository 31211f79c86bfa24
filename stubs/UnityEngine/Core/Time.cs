// Stand-in for Unity's UnityEngine.Time (the real engine cannot be had here): simulated time, 1/60 s a frame.
namespace UnityEngine
{
    public static class Time
    {
        internal static float s_time;
        internal static float s_deltaTime;
        internal static int s_frameCount;
        internal static bool s_inFixedStep;
        private static float s_fixedDeltaTime = 0.02f;

        public static float time
        {
            get { return s_time; }
        }

        public static float deltaTime
        {
            get { return s_inFixedStep ? s_fixedDeltaTime : s_deltaTime; }
        }

        /// <summary>The frame's time, not scaled (the stand-in keeps no time scale).</summary>
        public static float unscaledDeltaTime
        {
            get { return s_deltaTime; }
        }

        public static float fixedDeltaTime
        {
            get { return s_fixedDeltaTime; }
            set { s_fixedDeltaTime = value; }
        }

        public static int frameCount
        {
            get { return s_frameCount; }
        }

        /// <summary>Simulated too, so that runs are repeatable.</summary>
        public static float realtimeSinceStartup
        {
            get { return s_time; }
        }
    }
}
