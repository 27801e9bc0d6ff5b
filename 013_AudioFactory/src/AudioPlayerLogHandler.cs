/*
 * Fans each log message out to a static, process-wide list of ILog sinks, which are added and
 * removed by Register and UnRegister.
 */
using System;
using System.Collections.Generic;

namespace AudioFactory
{
    public static class AudioPlayerLogHandler
    {
        private static readonly IList<ILog> Logs = new List<ILog>();

        public static void Register(ILog log)
        {
            // Contains uses the sink's equality, so registering the same instance twice keeps one
            // entry and the sink receives each message once.
            if (!Logs.Contains(log))
                Logs.Add(log);
        }

        public static void UnRegister(ILog log)
        {
            Logs.Remove(log);
        }

        public static void LogInfo(string msg)
        {
            foreach (var log in Logs)
            {
                log.LogInfo(msg);
            }
        }
    }
}
