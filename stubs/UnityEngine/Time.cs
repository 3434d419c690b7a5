// Stands in for UnityEngine.Time: simulated time that EngineLoop advances by a fixed step each frame.
namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD, realtime;
        internal static long frame;
        public static float timeScale = 1f;
        public static float time => (float)timeD;
        public static float deltaTime => EngineLoop.DeltaTime * timeScale;
        public static float realtimeSinceStartup => (float)realtime;
        public static int frameCount => (int)frame;
    }
}
