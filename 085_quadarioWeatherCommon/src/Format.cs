/*
 * Reports the executing assembly's version, either as a Version or as "major.minor.build" text.
 * IsCompatible returns true for whatever string is passed.
 */
using UnityEngine;
using System;
using System.Reflection;

namespace quadario.Weather.Common
{
    public static class Format
    {
        public static Version AssemblyVersion { get => Assembly.GetExecutingAssembly().GetName().Version; }
        public static string VersionStr { get { Version v = Assembly.GetExecutingAssembly().GetName().Version; return string.Format("{0}.{1}.{2}", v.Major, v.Minor, v.Build); } }
        /// <summary>
        /// 是否兼容
        /// </summary>
        public static bool IsCompatible(string versionStr)
        {
            Version nowVer = Assembly.GetExecutingAssembly().GetName().Version;
            return true;
        }
    }
}
