// Stand-in for Unity's player and device: Screen, Application, SystemInfo, PlayerPrefs, Time, Debug.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text.Json;

namespace UnityEngine
{
    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { Chinese, English, French, German, Hindi, Italian, Japanese, Portuguese, Russian, Spanish, Unknown }

    /// <summary>The screen's size in pixels and orientation, as the host's player settings give them.</summary>
    public static class Screen
    {
        /// <summary>
        /// Width, height and orientation are settable here, while Unity's Screen.width and
        /// Screen.height are read-only.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
    }

    public static class Application
    {
        static string persistent = Path.Combine(Path.GetTempPath(), "persistent");

        /// <summary>The built assembly's folder.</summary>
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/'); } }
        public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }

        /// <summary>A host setting; the folder is made when read.</summary>
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(persistent); return persistent; }
            set { persistent = value; }
        }

        public static string identifier { get; set; } = "com.example.game";
        public static string version { get; set; } = "1.0";
        public static int targetFrameRate { get; set; } = -1;

        public static NetworkReachability internetReachability
        {
            get { return NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                string language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "iv" ? "en" : CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                return Enum.TryParse(CultureInfo.GetCultureInfo(language).EnglishName, out SystemLanguage l) ? l : SystemLanguage.Unknown;
            }
        }

        /// <summary>
        /// The address is only printed, while Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("Application.OpenURL " + url); }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return RuntimeInformation.OSArchitecture + " " + Environment.MachineName; } }
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }

        public static string deviceUniqueIdentifier
        {
            get { return File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName; }
        }
    }

    /// <summary>Keeps strings in PlayerPrefs.json under persistent data; Save writes them for the next process.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> prefs;
        static string loadedFrom;

        static string file { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, string> Prefs
        {
            get
            {
                string path = file;
                if (loadedFrom != path)
                {
                    loadedFrom = path;
                    prefs = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
                }
                return prefs;
            }
        }

        public static string GetString(string key, string defaultValue = "") { return Prefs.TryGetValue(key, out string value) ? value : defaultValue; }
        public static void SetString(string key, string value) { Prefs[key] = value; }
        /// <summary>
        /// Nothing reaches the file without this call, while Unity also saves PlayerPrefs when the
        /// application quits.
        /// </summary>
        public static void Save() { File.WriteAllText(file, JsonSerializer.Serialize(Prefs)); }
    }

    public static class Time
    {
        /// <summary>
        /// The value stays at one sixtieth of a second unless set through the internal setter,
        /// while Unity measures the real time between frames.
        /// </summary>
        public static float deltaTime { get; internal set; } = 1f / 60;
        internal static float time;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }
}
