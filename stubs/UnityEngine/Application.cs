// Part of the Unity engine stand-in: Application (paths beside UnityEngine.dll: Data/, Data/StreamingAssets, PersistentData/).
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5, WindowsEditor = 7,
        IPhonePlayer = 8, XBOX360 = 10, PS3 = 9, Android = 11, NaCl = 12, FlashPlayer = 15, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17,
        MetroPlayerX86 = 18, WSAPlayerX86 = 18, MetroPlayerX64 = 19, WSAPlayerX64 = 19, MetroPlayerARM = 20, WSAPlayerARM = 20,
        WP8Player = 21, BB10Player = 22, BlackBerryPlayer = 22, TizenPlayer = 23, PSP2 = 24, PS4 = 25, PSM = 26, XboxOne = 27,
        SamsungTVPlayer = 28, WiiU = 30, tvOS = 31, Switch = 32, Lumin = 33, Stadia = 34, PS5 = 44
    }
    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7, Danish = 8, Dutch = 9, English = 10,
        Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15, Greek = 16, Hebrew = 17, Icelandic = 19, Indonesian = 20, Italian = 21,
        Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30,
        SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39,
        ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42, Hungarian = 18
    }
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public partial class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event Action quitting;
        public static event Func<bool> wantsToQuit;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            var h = logMessageReceived; if (h != null) h(condition, stackTrace, type);
            var t = logMessageReceivedThreaded; if (t != null) t(condition, stackTrace, type);
        }
        internal static void RaiseQuitting() { var q = quitting; if (q != null) q(); }
        internal static bool RaiseWantsToQuit()
        {
            var w = wantsToQuit;
            if (w == null) return true;
            foreach (Func<bool> f in w.GetInvocationList()) if (!f()) return false;
            return true;
        }

        /// <summary>Folder of UnityEngine.dll (out/).</summary>
        internal static string EngineFolder { get { return Path.GetDirectoryName(Path.GetFullPath(typeof(Application).Assembly.Location)); } }
        static string Slashes(string p) { return p.Replace('\\', '/'); }

        public static string dataPath { get { return Slashes(Path.Combine(EngineFolder, "Data")); } }
        public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }
        public static string persistentDataPath { get { string p = Slashes(Path.Combine(EngineFolder, "PersistentData")); Directory.CreateDirectory(p); return p; } }
        public static string temporaryCachePath { get { string p = Slashes(Path.Combine(EngineFolder, "TemporaryCache")); Directory.CreateDirectory(p); return p; } }

        /// <summary>The stand-in plays the Windows player the program was built for.</summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return false; } }
        /// <summary>
        /// This is always true here, while Unity's isFocused turns false when the player window
        /// loses focus.
        /// </summary>
        public static bool isFocused { get { return true; } }
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; }
        /// <summary>
        /// These are writable fields here, while Unity's productName, companyName and version are
        /// read-only properties taken from the player settings.
        /// </summary>
        public static string productName = "GamesMedia";
        public static string companyName = "GamesMedia";
        public static string version = "1.0";
        public static string unityVersion { get { return "2018.4.0f1"; } }
        public static string identifier { get { return "com." + companyName + "." + productName; } }
        /// <summary>
        /// This language is fixed here; Unity reports the operating system's user language.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.ChineseSimplified; } }
        /// <summary>
        /// This is always LAN here; Unity reports the device's actual connection, giving
        /// NotReachable when offline.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        /// <summary>Opening a browser is a plain stand-in: the URL is logged.</summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
        public static void Quit() { Quit(0); }
        public static void Quit(int exitCode) { PlayerLoopRunner.Quit(exitCode); }
    }
}
