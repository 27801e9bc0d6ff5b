namespace AudioFactory
{
    /// <summary>Frees what an object holds (handlers, UI, the audio source).</summary>
    public interface IRelease
    {
        void Release();
    }

    /// <summary>A logger that AudioPlayerLogHandler forwards messages to.</summary>
    public interface ILog
    {
        void LogInfo(string msg);
    }
}
