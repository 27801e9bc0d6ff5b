using System;
using System.IO;
using PlayerShellCommon.Data;
using PlayerShellPlugin.Win32DllImport;
using UnityEngine;

namespace PlayerShellPlugin
{
    /// <summary>
    /// What the player shell was started with and shows now: the media, the window and the host's configuration.
    /// The host starts the player with them on its command line (`--mediainfo JSON`, `--windowinfo JSON`,
    /// `--configinfo JSON`; each may also name a file holding the JSON); a Change message replaces the media and the
    /// window. Without them the player has no media, a full-screen window on a PPT101 host and a normal device.
    /// </summary>
    public static class GlobalValues
    {
        /// <summary>The extension of a video's tag file (its chapters), beside the video.</summary>
        public const string VideoTagSuffix = ".tag";

        public static MediaInfo CurrentMediaInfo = Read<MediaInfo>("--mediainfo") ?? new MediaInfo();
        public static WindowInfo CurrentWindowInfo = Read<WindowInfo>("--windowinfo") ?? new WindowInfo();
        public static ConfigInfo CurrentConfigInfo = Read<ConfigInfo>("--configinfo") ?? new ConfigInfo();

        /// <summary>The player's own window (the host's messages come to it).</summary>
        public static IntPtr CurrentWindowHwnd = IntPtr.Zero;

        /// <summary>The character shown is a child (CharacterWarpper sets it).</summary>
        public static bool bChild;

        public static EPlayDevice PlayDevice { get { return CurrentConfigInfo.device; } }

        static T Read<T>(string option) where T : class
        {
            var args = Environment.GetCommandLineArgs();
            int i = Array.IndexOf(args, option);
            if (i < 0 || i + 1 >= args.Length) return null;
            string json = File.Exists(args[i + 1]) ? File.ReadAllText(args[i + 1]) : args[i + 1];
            return JsonUtility.FromJson<T>(json);
        }

        public static int GetWindowScreenWidth() { return Screen.width; }
        public static int GetWindowScreenHeight() { return Screen.height; }

        /// <summary>"zh_cn" or "en_us", as the host says.</summary>
        public static string GetLanguageEnvironment()
        {
            return string.IsNullOrEmpty(CurrentConfigInfo.language) ? "zh_cn" : CurrentConfigInfo.language;
        }

        /// <summary>Takes the player's window as the one that is active now (a click in it).</summary>
        public static void SetActive()
        {
            CurrentWindowHwnd = WindowDll.GetActiveWindow();
        }

        /// <summary>Brings the player's window to the front (a host message has come).</summary>
        public static void ActiveWindow()
        {
            if (CurrentWindowHwnd != IntPtr.Zero)
            {
                WindowDll.SetForegroundWindow(CurrentWindowHwnd);
            }
        }
    }
}
