using System;
using UnityEngine.Events;

namespace ND.PPT.MediaPlayer
{
    /// <summary>
    /// The states of a player. The callers name them two ways (the commands ST_PLAY, ST_PAUSE, ST_STOP and the states
    /// Playing, Paused): those are the same values.
    /// </summary>
    public enum MediaPlayStates
    {
        Stop = 0,
        Play = 1,
        Pause = 2,

        ST_STOP = Stop,
        ST_PLAY = Play,
        ST_PAUSE = Pause,
        Playing = Play,
        Paused = Pause
    }

    /// <summary>What the loaded file holds: tracks, length in milliseconds and picture size.</summary>
    public class MediaInfo
    {
        public bool hasAudio;
        public bool hasVideo;
        public float duration;
        public int videoWidth;
        public int videoHeight;
    }

    public class MediaErrorEvent : UnityEvent<Exception> { }

    public class MediaProgressEvent : UnityEvent<float> { }

    /// <summary>
    /// A media player for a slide's video or audio item: Load a file (OnMovieReady or OnMovieErrorOccurred follow a frame
    /// later), then Play, Pause, Stop, seek in milliseconds; while it plays OnUpdateMovie and OnProgressChanged (0-1) come
    /// each frame, and OnMovieEnd at the end.
    /// </summary>
    public interface IMediaPlayerCtrl
    {
        bool Isloop { get; set; }
        float Volume { get; set; }
        float SeekTimeMs { get; set; }
        bool stayInCurrentFrameWhenPlayBackEnds { get; set; }
        MediaPlayStates CurrentStates { get; }
        MediaInfo mediaInfo { get; }

        UnityEvent OnMovieReady { get; }
        UnityEvent OnMovieEnd { get; }
        UnityEvent OnUpdateMovie { get; }
        MediaProgressEvent OnProgressChanged { get; }
        MediaErrorEvent OnMovieErrorOccurred { get; }

        void Load(string path);
        bool IsError(out string error);
        void Play();
        void Pause();
        void Stop();
        void Rewind(bool pause);
    }
}
