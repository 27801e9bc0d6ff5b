/*
 * Reports the executing assembly's version, both as a Version object and as a major.minor.build
 * string. IsCompatible decides whether a version string can be loaded, and it returns true for any
 * input.
 */
using System.Reflection;
using System;

namespace PostProcessing.Common
{
    public static class Format
    {
		public static Version AssemblyVersion { get {return Assembly.GetExecutingAssembly ().GetName ().Version;} }
        public static string VersionStr
        {
            get
            {
                int AssemblyVersionBuild = Assembly.GetExecutingAssembly().GetName().Version.Build;
			    int AssemblyVersionMajor = Assembly.GetExecutingAssembly().GetName().Version.Major;
			    int AssemblyVersionMinor = Assembly.GetExecutingAssembly().GetName().Version.Minor;
			    return AssemblyVersionMajor + "." + AssemblyVersionMinor + "." + AssemblyVersionBuild;
            }
        }

		// 兼容载入
		public static bool IsCompatible(string versionStr)
		{
			return true;
		}
    }
}
