// Part of the Unity engine stand-in: SystemInfo, Display, GUIUtility's clipboard and the UI profiler markers, from the machine
// the player runs on (Display is the one screen of Screen).
using System;

namespace UnityEngine
{
    public enum OperatingSystemFamily { Other = 0, MacOSX = 1, Windows = 2, Linux = 3 }

    public sealed partial class SystemInfo
    {
        /// <summary>A desktop's model, as Unity reports a PC's (no phone model matches it).</summary>
        public static string deviceModel { get { return "PC"; } }
        public static OperatingSystemFamily operatingSystemFamily
        {
            get
            {
                switch (Environment.OSVersion.Platform)
                {
                    case PlatformID.Win32NT: return OperatingSystemFamily.Windows;
                    case PlatformID.MacOSX: return OperatingSystemFamily.MacOSX;
                    case PlatformID.Unix: return OperatingSystemFamily.Linux;
                }
                return OperatingSystemFamily.Other;
            }
        }
    }

    public partial class Display
    {
        public static Display[] displays { get; } = { new Display() };
        public static Display main { get { return displays[0]; } }
        public int renderingWidth { get { return Screen.width; } }
        public int renderingHeight { get { return Screen.height; } }
        public int systemWidth { get { return Screen.width; } }
        public int systemHeight { get { return Screen.height; } }
    }

    public partial class GUIUtility
    {
        /// <summary>The clipboard (this player's own: copy and paste within the program).</summary>
        public static string systemCopyBuffer { get; set; } = "";
    }

    public static partial class UISystemProfilerApi
    {
        public static void AddMarker(string name, Object obj) { }
    }
}
