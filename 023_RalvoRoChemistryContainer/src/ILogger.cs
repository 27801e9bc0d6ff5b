/*
 * Logging contract with two families of overloads. One takes a format string plus string arguments
 * and includes a Log overload led by a color string. The other takes a plain message, or a format
 * with object arguments. DebugLog takes no arguments.
 */
namespace RalvoRo.ChemistryContainer
{
    public interface ILogger
    {
        void Log(string color, string format, params string[] args);
        void ErrorLog(string format, params string[] args);
        void InfoLog(string format, params string[] args);
        void NotifyLog(string format, params string[] args);
        void TransLog(string format, params string[] args);
        void TransferLog(string format, params string[] args);
        void Log(string msg);
        void LogInfo(string msg);
        void LogError(string msg);
        void LogWarning(string msg);
        void LogFormat(string msg, params object[] objs);
        void LogInfoFormat(string msg, params object[] objs);
        void LogWarningFormat(string msg, params object[] objs);
        void LogErrorFormat(string msg, params object[] objs);
        void DebugLog();
    }
}
