// Stands in for UnityEngine.Application, SystemInfo, Screen and their enums; settings come from environment variables with plain defaults.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7, Danish = 8, Dutch = 9,
        English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15, Greek = 16, Hebrew = 17, Icelandic = 19,
        Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27,
        Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35,
        Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42, Hungarian = 18
    }

    public static class Application
    {
        static string Env(string name) { var v = Environment.GetEnvironmentVariable(name); return string.IsNullOrEmpty(v) ? null : v; }

        public static string persistentDataPath
        {
            get
            {
                string p = Env("UNITY_PERSISTENT_DATA_PATH") ?? Path.Combine(Directory.GetCurrentDirectory(), "unity_data", "persistent");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static string streamingAssetsPath => Env("UNITY_STREAMING_ASSETS_PATH") ?? Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string dataPath => Env("UNITY_DATA_PATH") ?? Path.Combine(Directory.GetCurrentDirectory(), "unity_data", "data");
        public static string version => Env("UNITY_APP_VERSION") ?? "1.0.0";
        public static string identifier => Env("UNITY_APP_ID") ?? "com.example.game";
        /// <summary>
        /// The platform comes from the environment and defaults to Android whatever the host is,
        /// whereas Unity reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform => Enum.TryParse(Env("UNITY_PLATFORM"), out RuntimePlatform p) ? p : RuntimePlatform.Android;
        public static SystemLanguage systemLanguage => Enum.TryParse(Env("UNITY_SYSTEM_LANGUAGE"), out SystemLanguage l) ? l : SystemLanguage.English;
        public static NetworkReachability internetReachability =>
            string.Equals(Env("UNITY_INTERNET"), "none", StringComparison.OrdinalIgnoreCase) ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// This only records and logs the address, whereas Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url)
        {
            EngineLoop.OpenedUrls.Add(url);
            EngineLoop.Log("[OpenURL] " + url);
        }

        public static void Quit() => EngineLoop.QuitRequested = true;
    }

    public static class SystemInfo
    {
        public static string operatingSystem => "Android OS (stand-in)";
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed here, whereas Unity reports the real screen or window size.
        /// </summary>
        public static int width => 750;
        public static int height => 1334;
    }
}
