namespace MeldeLor.UI
{
    /// <summary>
    /// Playback states passed to OnPlayStausValueChanged.
    /// </summary>
    public enum PlayStaus
    {
        Playing,
        Pause,
        Stop,
        DownLoading,
        Loading,
        Ready,
        Error,
        Null
    }
}
