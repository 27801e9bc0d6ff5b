/*
 * Static logging front that forwards every call to LoggerImpl, the ILogger supplied by the host.
 * When LoggerImpl is null each method does nothing, so code can log before a logger is configured,
 * or without one at all.
 */
namespace RalvoRo.ChemistryContainer
{
    public class Logger
    {
        /// <summary>
        /// Replacing this instance redirects every later logging call.
        /// </summary>
        public static ILogger LoggerImpl { get; set; }
        public static void Log(string msg)
        {
            if (null != LoggerImpl)
                LoggerImpl.Log(msg);
        }
        public static void LogInfo(string msg)
        {
            if (null != LoggerImpl)
                LoggerImpl.LogInfo(msg);
        }
        public static void LogWarning(string msg)
        {
            if (null != LoggerImpl)
                LoggerImpl.LogWarning(msg);
        }
        public static void LogError(string msg)
        {
            if (null != LoggerImpl)
                LoggerImpl.LogError(msg);
        }
        /// <summary>
        /// The format and arguments are passed on unchanged; the formatting itself is left to
        /// LoggerImpl.
        /// </summary>
        public static void LogFormat(string msg, params object[] objs)
        {
            if (null != LoggerImpl)
                LoggerImpl.LogFormat(msg, objs);
        }
        public static void LogInfoFormat(string msg, params object[] objs)
        {
            if (null != LoggerImpl)
                LoggerImpl.LogInfoFormat(msg, objs);
        }
        public static void LogWarningFormat(string msg, params object[] objs)
        {
            if (null != LoggerImpl)
                LoggerImpl.LogWarningFormat(msg, objs);
        }
        public static void LogErrorFormat(string msg, params object[] objs)
        {
            if (null != LoggerImpl)
                LoggerImpl.LogErrorFormat(msg, objs);
        }
        public static void DebugLog()
        {
            if (null != LoggerImpl)
                LoggerImpl.DebugLog();
        }
        /// <summary>
        /// The arguments are strings, so callers convert values such as enums with ToString before
        /// passing them.
        /// </summary>
        public static void ErrorLog(string format, params string[] args)
        {
            if (null != LoggerImpl)
                LoggerImpl.ErrorLog(format, args);
        }
        public static void InfoLog(string format, params string[] args)
        {
            if (null != LoggerImpl)
                LoggerImpl.InfoLog(format, args);
        }
        public static void NotifyLog(string format, params string[] args)
        {
            if (null != LoggerImpl)
                LoggerImpl.NotifyLog(format, args);
        }
        public static void TransLog(string format, params string[] args)
        {
            if (null != LoggerImpl)
                LoggerImpl.TransLog(format, args);
        }
        /// <summary>
        /// The first string is a color passed through to the logger, which sets this apart from the
        /// one-argument Log overload.
        /// </summary>
        public static void Log(string color, string format, params string[] args)
        {
            if (null != LoggerImpl)
                LoggerImpl.Log(color, format, args);
        }
        public static void TransferLog(string format,params string[] args)
        {
            if (null != LoggerImpl)
                LoggerImpl.TransferLog(format, args);
        }
    }
}
