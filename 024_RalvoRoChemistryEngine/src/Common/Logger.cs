/*
 * Routes log calls to an ILogger installed with SetLogger, or to FileLogger when none is set. The
 * ILogger is held in one static field shared by all callers. With an ILogger, the format and
 * arguments pass through unformatted. The fallback formats them here with string.Format, which
 * throws FormatException if the placeholders don't match the arguments.
 */
using RalvoRo.ChemistryEngine.Interface;


namespace RalvoRo.ChemistryEngine.Common
{
    internal static class Logger
    {
        private static ILogger logger;

        public static void LogDebug(string format, params object[] args)
        {
            if (logger != null)
            {
                Logger.logger.LogDebug(format, args);
            }
            else
            {
                FileLogger.Write(LogType.Debug, string.Empty, string.Format(format, args));
            }
        }

        public static void LogInfo(string format, params object[] args)
        {
            if (logger != null)
            {
                Logger.logger.LogInfo(format, args);
            }
            else
            {
                FileLogger.Write(LogType.Info, string.Empty, string.Format(format, args));
            }            
        }

        public static void LogWarn(string format, params object[] args)
        {
            if (logger != null)
            {
                Logger.logger.LogWarn(format, args);
            }
            else
            {
                FileLogger.Write(LogType.Warn, string.Empty, string.Format(format, args));
            }
        }

        public static void LogError(string format, params object[] args)
        {
            if (logger != null)
            {
                Logger.logger.LogError(format, args);
            }
            else
            {
                FileLogger.Write(LogType.Error, string.Empty, string.Format(format, args));
            }  
        }

        /// <summary>
        /// Takes effect for every later call from any caller, and passing null returns logging to
        /// the file fallback.
        /// </summary>
        public static void SetLogger(ILogger logger)
        {
            Logger.logger = logger;
        }
    }
}
