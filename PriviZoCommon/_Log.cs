/*
 * Writes each log line to the Unity console, as an error for the Error level. When FileFolderPath
 * is set, it also appends the line with a millisecond timestamp to a file named after the local
 * date. Failures to write the file only produce a console warning.
 */
using System;
using System.IO;
using UnityEngine;

namespace PriviZo.Common
{
    /// <summary>
    /// The media module's log: each line goes to the console and, once FileFolderPath is set, is added to the day's file
    /// there (yyyy-MM-dd.log), as "time [level] sender: message".
    /// </summary>
    public static class _Log
    {
        private static readonly object Lock = new object();

        public static string FileFolderPath { get; set; }

        public static void Info(object sender, string message)
        {
            Write("Info", sender, message);
        }

        public static void Error(object sender, string message)
        {
            Write("Error", sender, message);
        }

        private static void Write(string level, object sender, string message)
        {
            var line = string.Format("[{0}] {1}: {2}", level, sender == null ? "-" : sender.GetType().Name, message);
            if (level == "Error")
                Debug.LogError(line);
            else
                Debug.Log(line);

            // The folder is read once, so a change to FileFolderPath while a line is being written
            // cannot send the directory creation and the append to different folders.
            var folder = FileFolderPath;
            if (string.IsNullOrEmpty(folder))
            {
                return;
            }
            try
            {
                // The lock serialises directory creation and appends, so concurrent callers never
                // append to the file at the same time.
                lock (Lock)
                {
                    Directory.CreateDirectory(folder);
                    File.AppendAllText(Path.Combine(folder, DateTime.Now.ToString("yyyy-MM-dd") + ".log"),
                        DateTime.Now.ToString("HH:mm:ss.fff") + " " + line + Environment.NewLine);
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("_Log: cannot write to " + folder + ": " + e.Message);
            }
        }
    }
}
