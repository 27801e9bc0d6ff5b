/*
 * Drives a Unity AudioSource from a file path and reports everything through UnityEvents. Setting
 * FilePath discards any current clip, announces DownLoading and asks AudioClipLoader only for the
 * length. The clip itself is fetched on the first Play, then installed and announced as Ready.
 * Progress is a 0–1 fraction kept in _progress and turned into seconds through Length. The owner
 * must call UpdateProgress every frame for progress events and end-of-clip handling.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace MeldeLor.UI
{
    public class NewAudioPlayerProxy : IPlayerProxy, IPlayerAction, IPlayerEvent, IAudioProxy
    {
        private readonly AudioSource _audioSource;
        private string _filePath;
        private bool _isAutoPlay;
        private bool _isLoop;
        private bool _isPlaying;
        private float _progress;

        public PlayerFileEvent OnFilePathChanged { get; set; } = new PlayerFileEvent();
        public PlayerChangeEvent OnLengthValueChanged { get; set; } = new PlayerChangeEvent();
        public PlayerFileEvent OnLoadFailed { get; set; } = new PlayerFileEvent();
        public PlayerEvent OnLoadSuccess { get; set; } = new PlayerEvent();
        public PlayStausEvent OnPlayStausValueChanged { get; set; } = new PlayStausEvent();
        public PlayerChangeEvent OnProgressValueChanged { get; set; } = new PlayerChangeEvent();
        public PlayerChangeEvent OnTimeValueChanged { get; set; } = new PlayerChangeEvent();
        public UnityEvent PlayEndEvent { get; set; } = new UnityEvent();
        public PlayerEvent OnSeekCompletedEvent { get; set; } = new PlayerEvent();

        public NewAudioPlayerProxy(AudioSource audioSource)
        {
            _audioSource = audioSource;
        }

        public string FilePath
        {
            get => _filePath;
            // The old clip is stopped and destroyed, state is reset, DownLoading is raised, then
            // OnFilePathChanged, and only then does the length request start.
            set
            {
                if (_audioSource.clip)
                {
                    _audioSource.Stop();
                    var audioLcip = _audioSource.clip;
                    _audioSource.clip = null;
                    UnityEngine.Object.DestroyImmediate(audioLcip, true);
                }
                _isPlaying = false;
                _progress = 0;
                OnPlayStausValueChanged?.Invoke(PlayStaus.DownLoading);
                _filePath = value;
                OnFilePathChanged?.Invoke(value);
                FilePathChanged(_filePath);
            }
        }

        public bool IsAutoPlay
        {
            get => _isAutoPlay;
            set
            {
                _isAutoPlay = value;
                // Also read after the length or the clip arrives, to start playback automatically.
                if (_audioSource) _audioSource.playOnAwake = value;
            }
        }

        public bool IsLoop
        {
            get => _isLoop;
            set
            {
                _isLoop = value;
                if (_audioSource) _audioSource.loop = value;
            }
        }

        /// <summary>
        /// True only when the source is playing and _isPlaying is set; a paused source reports
        /// false.
        /// </summary>
        public bool IsPlaying
        {
            get
            {
                if (_audioSource)
                    return _audioSource.isPlaying && _isPlaying;
                return _isPlaying;
            }
        }

        public float Length { get; private set; }
        /// <summary>
        /// With FrameRate fixed at 1, a frame is one second and FrameCount is Length truncated,
        /// e.g. 12.7 s gives 12.
        /// </summary>
        public long FrameCount => (long) Length;

        public int FrameRate => 1;
        public float Progress
        {
            get => _progress;
            // Clamped first, e.g. 1.3 becomes 1. The progress event fires before the source moves.
            // With a clip loaded, 0.5 of a 30 s clip sets time to 15 s.
            set
            {
                value = Mathf.Clamp01(value);
                _progress = value;
                OnProgressValueChanged?.Invoke(value);
                if (_audioSource.clip)
                    _audioSource.time = Length * value;
            }
        }

        /// <summary>
        /// Maps 0–100 onto AudioSource volume 0–1, e.g. 150 is clamped to 100 and becomes 1.0; the
        /// getter truncates, so 0.555 reads as 55.
        /// </summary>
        public int Volume
        {
            get => (int) (_audioSource.volume * 100f);
            set
            {
                value = Mathf.Clamp(value, 0, 100);
                _audioSource.volume = value / 100f;
            }
        }

        public void Pause()
        {
            _audioSource.Pause();
            _isPlaying = false;
            OnPlayStausValueChanged?.Invoke(PlayStaus.Pause);
        }

        /// <summary>
        /// Without a clip, playback waits for the loader. AudioClipLoaded may already have started
        /// it when auto-play is on, hence the IsPlaying check in the callback.
        /// </summary>
        public void Play()
        {
            if (!_audioSource) return;
            if (!_audioSource.clip)
            {
                GetOrLoadAudioData(_filePath, clip =>
                {
                    if (_audioSource.clip && !IsPlaying)
                        InternalPlay();
                });
            }
            else
            {
                InternalPlay();
            }
        }

        /// <summary>
        /// Reapplies _progress to move the source to the stored position. When progress sits at 1,
        /// it stops instead, which resets progress to 0, so a second Play is needed to restart.
        /// </summary>
        void InternalPlay()
        {
            Progress = _progress;
            if (Math.Abs(_progress - 1) < Mathf.Epsilon)
            {
                Stop();
            }
            else
            {
                _audioSource.Play();
                _isPlaying = true;
                OnPlayStausValueChanged?.Invoke(PlayStaus.Playing);
            }
        }

        public void Seek(float progress)
        {
            Progress = progress;
        }

        /// <summary>
        /// Stops and drops the clip; the next Play loads the path again.
        /// </summary>
        public void Clear()
        {
            Stop();
            var clip = _audioSource.clip;
            _audioSource.clip = null;
            if (clip) UnityEngine.Object.DestroyImmediate(clip, true);
        }

        /// <summary>
        /// The Stop status is raised before Progress is reset, so listeners see the status first
        /// and the 0 progress event after.
        /// </summary>
        public void Stop()
        {
            _audioSource.Stop();
            _isPlaying = false;
            OnPlayStausValueChanged?.Invoke(PlayStaus.Stop);
            Progress = 0;
        }

        /// <summary>
        /// Length is stored and announced before the status. An empty message means success and
        /// gives Ready; otherwise Error and OnLoadFailed carry the message. Auto-play is attempted
        /// in both cases.
        /// </summary>
        private void FilePathChanged(string filePath)
        {
            AudioClipLoader.Instance.GetAudioLength(filePath, (str, length) =>
            {
                Length = length;
                OnLengthValueChanged?.Invoke(length);
                if (string.IsNullOrEmpty(str))
                {
                    OnPlayStausValueChanged?.Invoke(PlayStaus.Ready);
                }
                else
                {
                    OnPlayStausValueChanged?.Invoke(PlayStaus.Error);
                    OnLoadFailed?.Invoke(str);
                }
                if(IsAutoPlay)
                    Play();
            });
        }

        private void GetOrLoadAudioData(string filePath, Action<AudioClip> callback)
        {
            AudioClipLoader.Instance.Load(_audioSource.gameObject, filePath, (str,clip) =>
            {
                AudioClipLoaded(str, clip);
                callback.Invoke(clip);
            });
        }

        /// <summary>
        /// A missing clip raises Error and OnLoadFailed and stops here. Otherwise any existing clip
        /// is stopped and destroyed, the new one is installed, Ready and OnLoadSuccess fire, and
        /// auto-play may start it.
        /// </summary>
        private void AudioClipLoaded(string msg, AudioClip clip)
        {
            if (!clip)
            {
                OnPlayStausValueChanged?.Invoke(PlayStaus.Error);
                OnLoadFailed?.Invoke(msg);
                return;
            }

            if (_audioSource.clip)
            {
                _audioSource.Stop();
                var audioClip = _audioSource.clip;
                _audioSource.clip = null;
                UnityEngine.Object.DestroyImmediate(audioClip, true);
                _isPlaying = false;
            }

            _audioSource.clip = clip;
            OnPlayStausValueChanged?.Invoke(PlayStaus.Ready);
            OnLoadSuccess?.Invoke();
            if(IsAutoPlay)
                Play();
        }

        public void UpdateProgress()
        {
            // Does nothing unless playback was started here. A source that has stopped by itself
            // is treated as being at Length, which gives progress 1.
            if (!_isPlaying)
                return;
            var stoppedAtEnd = !_audioSource.isPlaying;
            var seconds = stoppedAtEnd ? Length : _audioSource.time;
            _progress = seconds / Length;
            OnProgressValueChanged?.Invoke(Progress);
            // End is detected within 0.05 s, or when the source has stopped on its own, because
            // source time may never equal Length exactly,
            // e.g. 29.96 of 30 s counts as ended. The order is stop, then PlayEndEvent, then
            // replay from 0 when looping.
            if (Math.Abs(seconds - Length) < 0.05f)
            {
                Stop();
                PlayEndEvent?.Invoke();
                if (IsLoop)
                    Play();
            }
        }

        /// <summary>
        /// Speed is the AudioSource pitch, which changes both playback rate and pitch; it reads 0
        /// when there is no source.
        /// </summary>
        public float Speed
        {
            get
            {
                if (_audioSource)
                    return _audioSource.pitch;
                return 0;
            }
            set
            {
                if (_audioSource)
                    _audioSource.pitch = value;
            }
        }
    }
}
