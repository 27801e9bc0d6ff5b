namespace AudioFactory
{
    /// <summary>
    /// The looks of a player: None builds no view; Complex has play/pause, progress, times and volume; Lite one
    /// play/stop button with title and time; Simple one button.
    /// </summary>
    public enum AudioPlayerStyle
    {
        None,
        Complex,
        Lite,
        Simple
    }

    /// <summary>
    /// The state of a player: Loading while a source is read, Ready once its length is known, then Playing, Pause,
    /// Stop, or Error when the source could not be read.
    /// </summary>
    public enum PlayStatus
    {
        Null,
        Loading,
        Ready,
        Playing,
        Pause,
        Stop,
        Error
    }
}
