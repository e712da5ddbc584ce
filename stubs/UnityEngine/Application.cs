// Stand-in for Unity's Application, Screen, Input, Debug, Gizmos and Resources: an Android phone with no drawing.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11
    }

    public static class Application
    {
        static string _dataPath;

        /// <summary>
        /// Always Android here, whatever machine runs the code; Unity reports the platform the
        /// player actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>Set by EngineHost.Reset: its argument, else $UNITY_PERSISTENT_DATA_PATH, else ~/.merge-turrets.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (_dataPath == null) SetDataPath(null);
                return _dataPath;
            }
        }

        internal static void SetDataPath(string path)
        {
            if (string.IsNullOrEmpty(path)) path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
            if (string.IsNullOrEmpty(path))
                path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".merge-turrets");
            Directory.CreateDirectory(path);
            _dataPath = path;
        }

        /// <summary>
        /// Does nothing here; in a Unity player it shuts the application down.
        /// </summary>
        public static void Quit() { }
    }

    public struct Resolution
    {
        public int width, height, refreshRate;
        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    /// <summary>A 1080 x 2340 phone; SetResolution is kept and read back by width / height.</summary>
    public static class Screen
    {
        public static Resolution currentResolution => new Resolution { width = 1080, height = 2340, refreshRate = 60 };
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 2340;
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        internal static void Reset()
        {
            width = 1080;
            height = 2340;
            fullScreen = true;
            sleepTimeout = SleepTimeout.SystemSetting;
        }
    }

    public static class Input
    {
        public static Vector3 mousePosition => EngineHost.MousePosition;
    }

    public static class Debug
    {
        public static void Log(object message) => EngineHost.Print(message?.ToString() ?? "Null");
        /// <summary>
        /// Warnings and errors print exactly like Log, with no level attached; Unity's console
        /// keeps the three apart.
        /// </summary>
        public static void LogWarning(object message) => Log(message);
        public static void LogError(object message) => Log(message);
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    /// <summary>Gives the assets the host registered with EngineHost.RegisterResource.</summary>
    public static class Resources
    {
        public static Object Load(string path) => EngineHost.resources.TryGetValue(path, out var o) && o ? o : null;

        public static Object Load(string path, Type systemTypeInstance)
        {
            var o = Load(path);
            return o != null && systemTypeInstance.IsInstanceOfType(o) ? o : null;
        }

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
    }
}
