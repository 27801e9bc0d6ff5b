/*
 * Makes the Unity project's Plugins folder searchable through this process's PATH. It appends the
 * folder once, checking by a substring match on the whole PATH string, and changes only the
 * process environment, not the user or machine setting.
 */
using System;
using System.IO;
using UnityEngine;

namespace FFmpeg.AutoGen
{
    public class FFmpegBinariesHelper
    {
        private const string LD_LIBRARY_PATH = "LD_LIBRARY_PATH";
        public static void RegisterFFmpegBinaries()
        {            
            var path = Environment.GetEnvironmentVariable("PATH");

            var binariesPath = Application.dataPath + Path.DirectorySeparatorChar + "Plugins";

            if (!path.Contains(binariesPath))
                Environment.SetEnvironmentVariable("PATH"
                    , path + Path.PathSeparator + binariesPath  , EnvironmentVariableTarget.Process);
        }
    }
}
