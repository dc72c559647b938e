// Stand-in for UnityEngine's Application (engine not available here): paths, platform and the log callback; scenes and quitting are in Core.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { Android = 11 }

    public enum ThreadPriority { Low, Normal = 2 }

    public sealed partial class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static LogCallback logCallback;

        public static void RegisterLogCallback(LogCallback handler) { logCallback = handler; }

        /// <summary>
        /// This only logs the address, where Unity's OpenURL opens it with the device's browser or
        /// handler.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".cardgame");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Always Android, on any machine.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;

        public static bool isPlaying => true;

        public static int targetFrameRate { get; set; } = -1;

        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
    }
}
