// Stand-in for the Unity engine (UnityEngine): Application, Screen, SleepTimeout, RuntimePlatform.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { WindowsEditor = 7, Android = 11, IPhonePlayer = 8, LinuxPlayer = 13, OSXEditor = 0 }

    public static class Application
    {
        static string persistent, data;

        // Settable: where PlayerPrefs and the game's own files live.
        public static string persistentDataPath
        {
            get
            {
                persistent ??= Path.Combine(Path.GetTempPath(), "unity-standin-data");
                Directory.CreateDirectory(persistent);
                return persistent;
            }
            set => persistent = value;
        }

        // Settable; defaults to <persistentDataPath>/Assets, with a Resources folder made on first use.
        public static string dataPath
        {
            get
            {
                string d = data ?? Path.Combine(persistentDataPath, "Assets");
                Directory.CreateDirectory(Path.Combine(d, "Resources"));
                return d;
            }
            set => data = value;
        }
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        public static string temporaryCachePath => Path.Combine(persistentDataPath, "cache");
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Settable here and Android by default; Unity's is read-only and reports the running
        /// platform.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static bool isEditor => false;
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
        public static string version { get; set; } = "1.0";
        public static string identifier { get; set; } = "com.meltadex.game.pjds";
        public static string productName { get; set; } = "Game";
        public static bool isPlaying => true;
        public static bool runInBackground { get; set; }
        /// <summary>
        /// Only sets EngineHost.QuitRequested; the overload below drops its exit code.
        /// </summary>
        public static void Quit() => EngineHost.QuitRequested = true;
        public static void Quit(int exitCode) => Quit();
        /// <summary>
        /// Writes the URL to standard output rather than opening it as Unity does.
        /// </summary>
        public static void OpenURL(string url) => Console.Out.WriteLine("[open-url] " + url);
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static float dpi { get; set; } = 440;
        public static bool fullScreen { get; set; } = true;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
