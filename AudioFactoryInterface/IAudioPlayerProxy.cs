using System;

namespace AudioFactory
{
    /// <summary>
    /// A player over an audio source and a loader, with its status and the events a view or host listens to
    /// (GuidChangedEvent asks the host to resolve an NDR id).
    /// </summary>
    public interface IAudioPlayerProxy : IPlayer, IRelease
    {
        event Action<string> FilePathChangedEvent;
        event Action<IAudioPlayerProxy, string> GuidChangedEvent;
        event Action<PlayStatus> PlayStausChangedEvent;
        event Action<float> ProgressChangedEvent;
        event Action PlayEndEvent;
        event Action LoadSuccessEvent;
        event Action<string> LoadFailedEvent;

        PlayStatus PlayStatus { get; }
        IAudioLoader Loader { get; }
        IAudioSource AudioSource { get; }
    }
}
