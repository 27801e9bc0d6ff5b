/*
 * Builds ConfigPath once, when MgrConfig is first used: it takes the directory three
 * backslash-separated levels above the current directory and appends \data.
 */
using System;

namespace RalvoRo.ChemistryContainer.Config
{
    public static class MgrConfig
    {
        private static string GetProjectRootPath()
        {
            string result = "";

            string str = Environment.CurrentDirectory;

            // For example, C:\w\x\y\z becomes C:\w. With fewer than three backslashes, LastIndexOf
            // returns -1 and Substring throws.
            result = str.Substring(0, str.LastIndexOf(@"\"));
            result = result.Substring(0, result.LastIndexOf(@"\"));
            result = result.Substring(0, result.LastIndexOf(@"\"));
            
            return result;
        }
        
        public static readonly string ConfigPath = GetProjectRootPath() + @"\data";
    }
}
