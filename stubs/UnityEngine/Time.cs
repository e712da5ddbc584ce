// Stand-in for Unity's Time: frame time stepped by EngineHost.Step (1 / targetFrameRate seconds, 30 fps when unset).
namespace UnityEngine
{
    public static class Time
    {
        internal static double t, ut;   // game (scaled) and unscaled time, kept in double
        static float _timeScale = 1f;

        public static float timeScale { get => _timeScale; set => _timeScale = value < 0f ? 0f : value; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time => (float)t;
        public static float unscaledTime => (float)ut;
        public static int frameCount { get; private set; }

        internal static void Advance(float unscaled)
        {
            unscaledDeltaTime = unscaled;
            deltaTime = unscaled * _timeScale;
            t += deltaTime;
            ut += unscaled;
            frameCount++;
        }

        internal static void Reset()
        {
            t = ut = 0;
            _timeScale = 1f;
            deltaTime = unscaledDeltaTime = 0f;
            frameCount = 0;
        }
    }
}
