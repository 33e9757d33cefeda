// Stand-in for UnityEngine.Time: virtual time at 60 frames a second. Scaled time follows timeScale;
// realtimeSinceStartup grows 1/60 a frame whatever timeScale is.
namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        internal static void BeginFrame()
        {
            frameCount++;
            unscaledDeltaTime = Engine.FrameTime;
            deltaTime = Engine.FrameTime * timeScale;
            time += deltaTime;
            realtimeSinceStartup += Engine.FrameTime;
        }
    }
}
