/*
 * Plays one file at a time, chosen by extension. An audio file becomes a clip on an AudioSource,
 * and its ready signal is deferred to the next Update. A video is prepared asynchronously and
 * becomes ready in the prepareCompleted callback. Play before ready is remembered and done on
 * ready. Each Update first delivers pending error and ready signals. Then, while playing, it
 * either handles the end through End or reports progress.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using EngineVideoPlayer = UnityEngine.Video.VideoPlayer;

namespace ND.PPT.MediaPlayer
{
    /// <summary>
    /// The media player component: an audio file (.wav, .ogg, .mp3) plays on an AudioSource beside it, any other file as
    /// video on the engine's VideoPlayer beside it (the engine stand-in reads the header of an MP4 or AVI for length and
    /// size). The player loops itself (Isloop) and at the end either stays on the last frame or goes back to the start,
    /// stopped.
    /// </summary>
    public class PPTMediaPlayer : MonoBehaviour, IMediaPlayerCtrl
    {
        /// <summary>
        /// The extension is lowercased before the test, so .MP3 counts as audio; a file with no
        /// extension goes to video.
        /// </summary>
        private static readonly string[] AudioExtensions = { ".wav", ".ogg", ".mp3" };

        private readonly UnityEvent _onMovieReady = new UnityEvent();
        private readonly UnityEvent _onMovieEnd = new UnityEvent();
        private readonly UnityEvent _onUpdateMovie = new UnityEvent();
        private readonly MediaProgressEvent _onProgressChanged = new MediaProgressEvent();
        private readonly MediaErrorEvent _onMovieErrorOccurred = new MediaErrorEvent();

        private AudioSource _audio;
        private EngineVideoPlayer _video;
        private MediaInfo _info = new MediaInfo();
        private string _error;
        private bool _ready;
        /// <summary>
        /// Set while loading and delivered by RaisePending from Update, so ready and error fire on
        /// the next frame rather than inside Load.
        /// </summary>
        private bool _readyPending;
        private bool _errorPending;
        /// <summary>
        /// Set by Play before ready, consumed by Ready, and cleared by Load, Pause and Stop.
        /// </summary>
        private bool _playWhenReady;
        /// <summary>
        /// Set by the video's loopPointReached; Update reads and clears it on each frame in the
        /// Play state.
        /// </summary>
        private bool _videoEnded;
        private float _volume = 1f;

        public bool Isloop { get; set; }
        public bool stayInCurrentFrameWhenPlayBackEnds { get; set; }
        public MediaPlayStates CurrentStates { get; private set; }
        public MediaInfo mediaInfo { get { return _info; } }
        public string FilePath { get; private set; }

        public UnityEvent OnMovieReady { get { return _onMovieReady; } }
        public UnityEvent OnMovieEnd { get { return _onMovieEnd; } }
        public UnityEvent OnUpdateMovie { get { return _onUpdateMovie; } }
        public MediaProgressEvent OnProgressChanged { get { return _onProgressChanged; } }
        public MediaErrorEvent OnMovieErrorOccurred { get { return _onMovieErrorOccurred; } }

        /// <summary>Kept as given; the sound gets it within 0-1.</summary>
        public float Volume
        {
            get { return _volume; }
            set
            {
                _volume = value;
                if (_audio != null) _audio.volume = Mathf.Clamp01(value);
                // Only audio track 0 of the video gets the volume.
                if (_video != null) _video.SetDirectAudioVolume(0, Mathf.Clamp01(value));
            }
        }

        /// <summary>The position in milliseconds; setting it seeks within the length (and shows that frame).</summary>
        public float SeekTimeMs
        {
            get
            {
                if (_audio != null && _audio.clip != null) return _audio.time * 1000f;
                if (_video != null) return (float) (_video.time * 1000.0);
                return 0f;
            }
            set
            {
                if (!_ready) return;
                // Ignored before ready. The value is clamped to the length, so 6000 ms on a 5000
                // ms file seeks to 5000.
                var ms = Mathf.Clamp(value, 0f, _info.duration);
                SetTime(ms);
                _onUpdateMovie.Invoke();
                _onProgressChanged.Invoke(Progress);
            }
        }

        private float Progress
        {
            // Position over length: 2500 of 5000 ms gives 0.5; an unknown length of 0 gives 0
            // instead of dividing by zero.
            get { return _info.duration > 0 ? Mathf.Clamp01(SeekTimeMs / _info.duration) : 0f; }
        }

        public void Load(string path)
        {
            // Unhooks and stops the previous video before the new file's state is reset.
            Release();
            FilePath = path;
            _info = new MediaInfo();
            _error = null;
            _ready = _playWhenReady = _videoEnded = false;
            CurrentStates = MediaPlayStates.Stop;

            var extension = (Path.GetExtension(path) ?? string.Empty).ToLowerInvariant();
            if (Array.IndexOf(AudioExtensions, extension) >= 0)
            {
                LoadAudio(path);
            }
            else
            {
                LoadVideo(path);
            }
        }

        private void LoadAudio(string path)
        {
            var www = new WWW("file:///" + path);
            var clip = string.IsNullOrEmpty(www.error) ? www.GetAudioClip(false, false) : null;
            if (clip == null)
            {
                Fail(string.IsNullOrEmpty(www.error) ? "cannot read audio " + path : www.error);
                return;
            }
            _audio = gameObject.GetComponent<AudioSource>() ?? gameObject.AddComponent<AudioSource>();
            _audio.playOnAwake = false;
            // Looping is handled by End instead, so the end is seen when isPlaying turns false.
            _audio.loop = false;
            _audio.clip = clip;
            _audio.volume = Mathf.Clamp01(_volume);
            _info.hasAudio = true;
            // Clip length in seconds becomes milliseconds: 2.5 s gives 2500.
            _info.duration = clip.length * 1000f;
            _readyPending = true;
        }

        private void LoadVideo(string path)
        {
            _video = gameObject.GetComponent<EngineVideoPlayer>() ?? gameObject.AddComponent<EngineVideoPlayer>();
            _video.playOnAwake = false;
            // The player does not loop itself, so reaching the end raises loopPointReached and End
            // decides what happens.
            _video.isLooping = false;
            // These handlers are removed again in Release, so they do not stack up over repeated
            // loads of the same component.
            _video.prepareCompleted += OnVideoPrepared;
            _video.errorReceived += OnVideoError;
            _video.loopPointReached += OnVideoEnd;
            _video.url = path;
            _video.SetDirectAudioVolume(0, Mathf.Clamp01(_volume));
            _video.Prepare();
        }

        private void OnVideoPrepared(EngineVideoPlayer source)
        {
            _info.hasVideo = true;
            // Length in seconds (double) becomes milliseconds.
            _info.duration = (float) (source.length * 1000.0);
            _info.videoWidth = (int) source.width;
            _info.videoHeight = (int) source.height;
            Ready();
        }

        private void OnVideoError(EngineVideoPlayer source, string message)
        {
            Fail(message);
            // Delivered at once rather than on the next Update; RaisePending also delivers any
            // ready still pending.
            RaisePending();
        }

        private void OnVideoEnd(EngineVideoPlayer source)
        {
            _videoEnded = true;
        }

        private void Fail(string message)
        {
            _error = message;
            _errorPending = true;
        }

        private void Ready()
        {
            _ready = true;
            _onMovieReady.Invoke();
            if (_playWhenReady)
            {
                _playWhenReady = false;
                Play();
            }
        }

        public bool IsError(out string error)
        {
            // The message is empty when there is no error, so callers can use it without a null
            // test.
            error = _error ?? string.Empty;
            return _error != null;
        }

        public void Play()
        {
            // After a load error Play does nothing until another Load resets the error.
            if (_error != null) return;
            if (!_ready)
            {
                _playWhenReady = true;
                return;
            }
            if (_audio != null) _audio.Play();
            if (_video != null) _video.Play();
            CurrentStates = MediaPlayStates.Play;
        }

        public void Pause()
        {
            _playWhenReady = false;
            if (_audio != null) _audio.Pause();
            if (_video != null) _video.Pause();
            // Before ready this only cancels a deferred Play; the state stays Stop.
            if (_ready) CurrentStates = MediaPlayStates.Pause;
        }

        /// <summary>Stops and goes back to the start (the file stays loaded).</summary>
        public void Stop()
        {
            _playWhenReady = false;
            if (_audio != null) _audio.Stop();
            if (_video != null)
            {
                _video.Pause();
                // Rewound only once prepared, since setting the time earlier has no prepared
                // content to act on.
                if (_ready) _video.time = 0;
            }
            CurrentStates = MediaPlayStates.Stop;
            if (_ready) _onProgressChanged.Invoke(0f);
        }

        public void Rewind(bool pause)
        {
            SeekTimeMs = 0;
            // Before ready the seek is ignored, and Play is deferred until ready.
            if (pause) Pause(); else Play();
        }

        private void SetTime(float ms)
        {
            if (_audio != null && _audio.clip != null) _audio.time = ms / 1000f;
            // The video's time is only set once it is prepared.
            if (_video != null && _ready) _video.time = ms / 1000.0;
        }

        private void RaisePending()
        {
            // The error is reported before the ready signal.
            if (_errorPending)
            {
                _errorPending = false;
                _onMovieErrorOccurred.Invoke(new Exception(_error));
            }
            if (_readyPending)
            {
                _readyPending = false;
                Ready();
            }
        }

        private void Update()
        {
            // Pending signals go out first, so a deferred Play can start before the end check
            // below.
            RaisePending();
            if (CurrentStates != MediaPlayStates.Play) return;

            // An audio clip that has stopped playing while the state is still Play has reached its
            // end.
            var ended = _videoEnded || (_audio != null && !_audio.isPlaying);
            _videoEnded = false;
            if (ended)
            {
                End();
                return;
            }
            _onUpdateMovie.Invoke();
            _onProgressChanged.Invoke(Progress);
        }

        private void End()
        {
            if (Isloop)
            {
                // Looping rewinds and plays again; the state stays Play and progress reports 0.
                SetTime(0);
                if (_audio != null) _audio.Play();
                if (_video != null) _video.Play();
            }
            else if (stayInCurrentFrameWhenPlayBackEnds)
            {
                // The audio's time is set to the clip length so that progress reads 1.
                if (_audio != null) { _audio.Pause(); _audio.time = _audio.clip.length; }
                if (_video != null) _video.Pause();
                CurrentStates = MediaPlayStates.Pause;
            }
            else
            {
                // Stop rewinds to the start and already reports progress 0.
                Stop();
            }
            // Progress goes out before OnMovieEnd, so end handlers see the final position.
            _onProgressChanged.Invoke(Progress);
            _onMovieEnd.Invoke();
        }

        private void Release()
        {
            if (_video != null)
            {
                _video.prepareCompleted -= OnVideoPrepared;
                _video.errorReceived -= OnVideoError;
                _video.loopPointReached -= OnVideoEnd;
                // Stops the old video after its callbacks are removed, so it cannot mark the new
                // file ended or failed.
                _video.Stop();
            }
            if (_audio != null) _audio.Stop();
        }

        private void OnDestroy()
        {
            Release();
        }
    }
}
