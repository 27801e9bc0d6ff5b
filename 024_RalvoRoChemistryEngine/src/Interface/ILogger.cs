namespace RalvoRo.ChemistryEngine.Interface
{
    /// <summary>
    /// Logging sink the caller gives to ChemistryEngineMgr.SetLogger; each call carries a format
    /// string and its arguments.
    /// </summary>
    public interface ILogger
    {
        void LogDebug(string format, params object[] args);
        void LogInfo(string format, params object[] args);
        void LogWarn(string format, params object[] args);
        void LogError(string format, params object[] args);
    }
}
