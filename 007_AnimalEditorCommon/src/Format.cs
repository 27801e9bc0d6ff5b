/*
 * Reports this assembly's version and checks a dotted version string against it. Every member
 * reads the version of the assembly that contains this code each time it runs, so nothing is
 * cached.
 */
using System;
using System.Reflection;

namespace AnimalEditor.Common
{
    public static class Format
    {
        public static Version AssemblyVersion
        {
            get
            {
                return Assembly.GetExecutingAssembly().GetName().Version;
            }
        }
        public static string VersionStr
        {
            get
            {
                var version = Assembly.GetExecutingAssembly().GetName().Version;
                return string.Format("{0}.{1}.{2}", version.Major, version.Minor, version.Build);
            }
        }

        /// <summary>
        /// Accepts only a major and minor that do not exceed this assembly's; with the assembly at
        /// 2.3, "2.1" and "1.9" pass, while "3.0", "2.5" and a bare "2" fail. Null or unparsable
        /// input is caught and returns false.
        /// </summary>
        public static bool IsCompatible(string versionStr)
        {
            var version = Assembly.GetExecutingAssembly().GetName().Version;
            try
            {
                var versions = versionStr.Split('.');
                if (versions.Length == 0 || version.Major < int.Parse(versions[0]))
                    return false;
                if (versions.Length <= 1 || (version.Major == int.Parse(versions[0]) && version.Minor < int.Parse(versions[1])))
                    return false;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

}
