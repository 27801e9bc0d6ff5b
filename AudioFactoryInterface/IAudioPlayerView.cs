using System;
using UnityEngine;

namespace AudioFactory
{
    /// <summary>Binds a proxy to a view.</summary>
    public interface IAudioPlayerPresenter
    {
        IAudioPlayerView View { get; set; }
        IAudioPlayerProxy Proxy { get; set; }
        void Release();
    }

    /// <summary>
    /// The UI of one style: built on a style object (SetUp), raising the user's requests and shown the proxy's state.
    /// </summary>
    public interface IAudioPlayerView
    {
        IAudioPlayerPresenter Presenter { get; set; }
        Action PlayEvent { get; set; }
        Action PauseEvent { get; set; }
        Action StopEvent { get; set; }
        Action<float> ProgressChangedEvent { get; set; }
        Action<float> VolumeChangedEvent { get; set; }

        void SetUp(GameObject root);
        void Release();
        void Update();
        void OnPlayStausChanged(PlayStatus status);
        void OnFilePathChanged(string path);
        void OnProgressChanged(float progress);
    }

    /// <summary>Makes the UI object of a style.</summary>
    public interface IAudioPlayerViewCreator
    {
        GameObject Create();
        GameObject Create(AudioPlayerStyle style);
    }
}
