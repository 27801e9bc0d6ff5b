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
        Null,
        // The controls' asset states (014: the audio asset loads or fails; 146: the video asset is unloaded).
        LoadingResource,
        LoadResourceFailed,
        Unload,
        // The state 036's audio and video elements start their players with.
        Play = Playing,
        Start = Playing
    }
}
