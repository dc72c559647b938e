// Stand-in for UnityEngine's SystemInfo and QualitySettings (engine not available here): this machine's facts, a device id kept under persistentDataPath.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "device-id");
                if (!File.Exists(file))
                    File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(file).Trim();
            }
        }

        /// <summary>
        /// These are fixed values, where Unity reports the device's real model and graphics
        /// hardware.
        /// </summary>
        public static string deviceModel => "Headless";
        public static string deviceName => Environment.MachineName;
        public static string operatingSystem => RuntimeInformation.OSDescription;
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);
        public static string graphicsDeviceName => "None";
        public static string graphicsDeviceVendor => "None";
        public static string graphicsDeviceVersion => "None";
        public static int graphicsDeviceID => 0;
        public static int graphicsDeviceVendorID => 0;
    }

    public static class QualitySettings
    {
        public static string[] names => new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };

        public static int GetQualityLevel() => PlayerPrefs.GetInt("UnityGraphicsQuality", 3);

        /// <summary>
        /// Only stores the clamped index in PlayerPrefs; Unity applies that level's settings at
        /// once.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            PlayerPrefs.SetInt("UnityGraphicsQuality", Math.Clamp(index, 0, names.Length - 1));
        }
    }
}
