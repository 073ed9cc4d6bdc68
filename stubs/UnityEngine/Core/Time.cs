// Stand-in for the Unity engine's Time (UnityEngine): the clock of the fixed-step frame loop.
namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameSeconds = 1f / 60f;
        internal static double now, unscaledNow, fixedNow;
        internal static bool inFixed;
        private static float scale = 1f;

        internal static void Reset()
        {
            now = unscaledNow = fixedNow = 0;
            inFixed = false;
            scale = 1f;
            fixedDeltaTime = FrameSeconds;
            frameCount = 0;
        }

        public static float time => (float)(inFixed ? fixedNow : now);

        /// <summary>
        /// A frame always counts as one sixtieth of a second times timeScale here, not the measured
        /// frame time that Unity reports.
        /// </summary>
        public static float deltaTime => inFixed ? fixedDeltaTime : (frameCount == 0 ? 0f : scale * FrameSeconds);

        public static float unscaledTime => (float)unscaledNow;

        public static float unscaledDeltaTime => frameCount == 0 ? 0f : FrameSeconds;

        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }

        public static float fixedDeltaTime { get; set; } = FrameSeconds;

        public static int frameCount { get; internal set; }

        public static float realtimeSinceStartup => (float)unscaledNow;
    }
}
