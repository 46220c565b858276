// Stand-in for UnityEngine.Time: scaled and unscaled clocks advanced by the host's frames.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Scripts can only read this here, while Unity lets them set fixedDeltaTime; the default
        /// of 0.02 matches Unity's.
        /// </summary>
        public static float fixedDeltaTime { get; private set; } = 0.02f;
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; private set; }
        internal static float fixedTime;

        internal static void Advance(float dt) {
            frameCount++;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void Reset() {
            time = deltaTime = unscaledTime = fixedTime = 0;
            timeScale = 1;
            frameCount = 0;
        }
    }
}
