using System;
using System.IO;


namespace RalvoRo.ChemistryEngine.Common
{
    /// <summary>
    /// The engine's own log when no ILogger is set: appends one line per message, with its time
    /// and level, to the named file, or to ChemistryEngine.log in the temp folder when the name is
    /// empty.
    /// </summary>
    internal static class FileLogger
    {
        private static readonly object writeLock = new object();

        public static void Write(LogType type, string fileName, string message)
        {
            string path = string.IsNullOrEmpty(fileName)
                ? Path.Combine(Path.GetTempPath(), "ChemistryEngine.log")
                : fileName;
            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}{3}", DateTime.Now, type, message, Environment.NewLine);
            lock (writeLock)
            {
                try
                {
                    File.AppendAllText(path, line);
                }
                catch (IOException)
                {
                    // A log line that cannot be written is dropped; logging never stops the engine.
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }
    }
}
