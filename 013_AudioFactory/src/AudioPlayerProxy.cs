/*
 * Wraps an IAudioSource and an IAudioLoader into a player with a status value, progress tracking
 * and events. Setting FilePath or NdrGuid destroys the current clip and sets Loading; a file path
 * also asks the loader for the length, which moves the status to Ready or Error and may autoplay.
 * Play loads the clip for the file path when none is held, and AudioClipLoaded assigns it and
 * starts playback. A per-tick callback registered with AudioUpdater reports progress and handles
 * the Duration limit, the clip end and looping; Release unregisters it and drops the source,
 * loader and all handlers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AudioFactory
{
    internal class AudioPlayerProxy : IAudioPlayerProxy
    {
        /// <summary>
        /// Path that Play hands to the loader; empty whenever a guid was set last.
        /// </summary>
        private string _filePath;
        private string _ndrGuid;
        /// <summary>
        /// Fraction 0 to 1 of Length; FixedUpdate writes it directly while playing, and
        /// InternalPlay re-applies it to seek before starting.
        /// </summary>
        private float _progress;
        /// <summary>
        /// Time limit armed from Duration on each Play; FixedUpdate stops once the clip time passes
        /// it, and each looped pass lowers it by Length.
        /// </summary>
        private float _internalDuration;
        /// <summary>
        /// Requested play span in seconds; 0 means no limit, so playback runs to the clip end.
        /// </summary>
        private float _duration;

        public event Action<string> FilePathChangedEvent;
        public event Action<IAudioPlayerProxy, string> GuidChangedEvent;
        /// <summary>
        /// Raised on every status write, even when the new status equals the old one.
        /// </summary>
        public event Action<PlayStatus> PlayStausChangedEvent;
        public event Action<float> ProgressChangedEvent;

        public event Action PlayEndEvent;
        public event Action LoadSuccessEvent;
        public event Action<string> LoadFailedEvent;

        /// <summary>
        /// 播放来源：本地路径
        /// </summary>
        public string FilePath
        {
            get { return _filePath; }
            set
            {
                // Destroying the held clip first makes the next Play find no audio and load the
                // new path instead of replaying the old clip.
                AudioSource.ClearAudio();
                OnPlayStausChanged(PlayStatus.Loading);
                _filePath = value;
                // Path and guid are exclusive sources: setting one empties the other.
                _ndrGuid = string.Empty;
                FilePathChanged(_filePath);
            }
        }

        /// <summary>
        /// 播放来源：远程资源
        /// </summary>
        public string NdrGuid
        {
            get { return _ndrGuid; }
            set
            {
                AudioSource.ClearAudio();
                OnPlayStausChanged(PlayStatus.Loading);
                _ndrGuid = value;
                _filePath = string.Empty;
                // Unlike the path setter, no length lookup starts here; only GuidChangedEvent is
                // raised.
                GuidChangedEvent?.Invoke(this, _ndrGuid);
            }
        }

        /// <summary>
        /// 循环播放
        /// </summary>
        public bool IsLoop
        {
            get { return AudioSource.IsLoop; }
            set { AudioSource.IsLoop = value; }
        }

        /// <summary>
        /// 自动播放
        /// </summary>
        public bool IsAutoPlay
        {
            get { return AudioSource.IsAutoPlay; }
            set { AudioSource.IsAutoPlay = value; }
        }

        /// <summary>
        /// 是否正在播放
        /// </summary>
        public bool IsPlaying { get { return PlayStatus == PlayStatus.Playing; } }
        /// <summary>
        /// 控制播放音量
        /// </summary>
        public float Volume
        {
            get { return AudioSource.Volume; }
            set { AudioSource.Volume = value; }
        }

        /// <summary>
        /// 播放进度,0-1
        /// </summary>
        public float Progress
        {
            get { return _progress; }
            set
            {
                // The clamped fraction becomes a seek: with Length 120 and a value of 0.25, Time
                // is set to 30 seconds.
                _progress = Mathf.Clamp01(value);
                Time = Length * _progress;
                // Listeners get two progress events per set, first from the Time setter with the
                // ratio read back from the source, then this one with the clamped fraction.
                ProgressChangedEvent?.Invoke(_progress);
            }
        }
        /// <summary>
        /// 指定播放时长
        /// </summary>
        public float Duration
        {
            get { return _duration; }
            // Negative values become 0, which turns the limit off.
            set { _duration = Mathf.Clamp(value, 0, float.MaxValue); }
        }

        /// <summary>
        /// 当前播放时间点
        /// </summary>
        public float Time
        {
            get { return AudioSource.Time; }
            set
            {
                // Keeps the seek just short of the end: with Length 10, a request of 12 seeks to
                // 9.9995, which FixedUpdate's 50 ms end check then treats as finished.
                var val = Mathf.Clamp(value, 0, Length - 0.0005f);
                AudioSource.Time = val;
                ProgressChangedEvent?.Invoke(AudioSource.Time / Length);
            }
        }
        /// <summary>
        /// 音频总时长，只读
        /// </summary>
        public float Length { get; private set; }
        /// <summary>
        /// 播放速度
        /// </summary>
        public float Speed
        {
            get { return AudioSource.Speed; }
            set { AudioSource.Speed = value; }
        }

        /// <summary>
        /// 音调
        /// </summary>
        public float Pitch
        {
            get { return AudioSource.Pitch; }
            set { AudioSource.Pitch = value; }
        }

        /// <summary>
        /// 是否是3D音效
        /// </summary>
        public bool Audio3D
        {
            get { return AudioSource.Audio3D; }
            set { AudioSource.Audio3D = value; }
        }

        /// <summary>
        /// 多普勒效果
        /// </summary>
        public float DopplerLevel
        {
            get { return AudioSource.DopplerLevel; }
            set { AudioSource.DopplerLevel = value; }
        }

        /// <summary>
        /// 扩散角度
        /// </summary>
        public float Spread
        {
            get { return AudioSource.Spread; }
            set { AudioSource.Spread = value; }
        }

        /// <summary>
        /// 声音衰减模式
        /// </summary>
        public AudioRolloffMode RolloffMode
        {
            get { return AudioSource.RolloffMode; }
            set { AudioSource.RolloffMode = value; }
        }

        /// <summary>
        /// 在监听器与音频源的距离小于或等于此距离的前提下，获取音频源的最大音量。
        /// </summary>
        public float MinDistance
        {
            get { return AudioSource.MinDistance; }
            set { AudioSource.MinDistance = value; }
        }

        /// <summary>
        /// 在监听器与音频源的距离大于或等于此距离的前提下，获取音频源的最小音量。
        /// </summary>
        public float MaxDistance
        {
            get { return AudioSource.MaxDistance; }
            set { AudioSource.MaxDistance = value; }
        }

        /// <summary>
        /// 当前播放状态
        /// </summary>
        public PlayStatus PlayStatus { get; private set; }
        /// <summary>
        /// 资源加载器
        /// </summary>
        public IAudioLoader Loader { get; private set; }

        /// <summary>
        /// 音频源
        /// </summary>
        public IAudioSource AudioSource { get; private set; }

        /// <summary>
        /// Reuses the GameObject's AudioSource or adds one, then binds it to the shared
        /// AudioLoader.Instance.
        /// </summary>
        public AudioPlayerProxy(GameObject audio)
        {
            // Unity's object check treats a destroyed GameObject like null, so both log and throw
            // before any component is touched.
            if (!audio)
            {
                AudioPlayerLogHandler.LogInfo("Audio Source Is Null");
                throw new NullReferenceException("Audio Source Is Null");
            }
            var audioSource = audio.GetComponent<AudioSource>();
            if (!audioSource)
                audioSource = audio.AddComponent<AudioSource>();
            Init(new UnityAudioSource(audioSource), AudioLoader.Instance);
        }

        public AudioPlayerProxy(IAudioSource audioSource, IAudioLoader loader)
        {
            Init(audioSource, loader);
        }

        private void Init(IAudioSource audioSource, IAudioLoader loader)
        {
            AudioSource = audioSource;
            Loader = loader;

            // Without an updater instance this is skipped, and progress reporting, the Duration
            // limit and end handling never run.
            AudioUpdater.Instance?.Add(FixedUpdate);
        }

        /// <summary>
        /// Unhooks the tick, releases the source and nulls it, so loader callbacks that arrive
        /// later see a null AudioSource and return without touching state.
        /// </summary>
        public void Release()
        {
            _filePath = _ndrGuid = string.Empty;

            AudioUpdater.Instance?.Remove(FixedUpdate);
            AudioSource?.Release();
            AudioSource = null;
            Loader = null;

            FilePathChangedEvent = null;
            GuidChangedEvent = null;
            PlayStausChangedEvent = null;
            ProgressChangedEvent = null;
            PlayEndEvent = null;
            LoadSuccessEvent = null;
            LoadFailedEvent = null;
        }

        public void Play()
        {
            // A positive Duration re-arms the internal limit on every Play, undoing what earlier
            // loop passes subtracted.
            if (Duration > 0)
            {
                _internalDuration = Duration;
            }

            // With no clip, Play only starts a load; playback begins in AudioClipLoaded once the
            // clip arrives.
            if (!AudioSource.HasAudio())
            {
                Loader?.Load(AudioSource.Target, _filePath, AudioClipLoaded);
                return;
            }

            // Calling Play while already playing does nothing, so the clip is not re-seeked or
            // restarted.
            if (!IsPlaying)
                InternalPlay();
        }

        private void AudioClipLoaded(string msg, object clip)
        {
            // The player was released during the load, so the result is dropped.
            if (AudioSource == null)
                return;
            // A null clip is the failure case, and msg carries the loader's reason to
            // LoadFailedEvent.
            if (clip == null)
            {
                OnPlayStausChanged(PlayStatus.Error);
                LoadFailedEvent?.Invoke(msg);
                return;
            }
            // Any clip already held is stopped and destroyed before the new one is assigned.
            if (AudioSource.HasAudio())
            {
                AudioSource.Stop();
                AudioSource.ClearAudio();
            }

            AudioSource.Audio = clip;
            OnPlayStausChanged(PlayStatus.Ready);
            LoadSuccessEvent?.Invoke();
            InternalPlay();
        }

        private void InternalPlay()
        {
            // Re-setting Progress seeks the source to the saved fraction, so playback resumes
            // where it paused, or at 0 after Stop.
            Progress = _progress;
            // A saved fraction of 1 leaves nothing to play, so the player stops and progress
            // returns to 0.
            if (Math.Abs(_progress - 1) < Mathf.Epsilon)
            {
                Stop();
                return;
            }
            AudioSource.Play();
            OnPlayStausChanged(PlayStatus.Playing);
        }

        public void Pause()
        {
            AudioSource.Pause();
            OnPlayStausChanged(PlayStatus.Pause);
        }

        public void Stop()
        {
            AudioSource.Stop();
            OnPlayStausChanged(PlayStatus.Stop);
            // Resetting Progress also seeks the source to 0, so the next Play starts at the
            // beginning.
            Progress = 0;
        }

        /// <summary>
        /// Settings are applied before the source because the source setter's length callback reads
        /// IsAutoPlay to decide whether to start playing.
        /// </summary>
        public void SetPlayerParams(PlayParams @params)
        {
            Duration = @params.Duration;
            IsLoop = @params.IsLoop;
            IsAutoPlay = @params.IsAutoPlay;
            Volume = @params.Volume;
            Speed = @params.Speed;
            Audio3D = @params.Audio3D;
            DopplerLevel = @params.DopplerLevel;
            Spread = @params.Spread;
            RolloffMode = @params.RolloffMode;
            MinDistance = @params.MinDistance;
            MaxDistance = @params.MaxDistance;
            // A guid takes priority over a path; with both empty the current source and clip are
            // kept.
            if (string.IsNullOrEmpty(@params.NdrGuid))
            {
                if (string.IsNullOrEmpty(@params.FilePath))
                    return;
                FilePath = @params.FilePath;
            }
            else
            {
                NdrGuid = @params.NdrGuid;
            }
        }

        private void OnPlayStausChanged(PlayStatus status)
        {
            PlayStatus = status;
            PlayStausChangedEvent?.Invoke(status);
        }

        private void FilePathChanged(string filePath)
        {
            FilePathChangedEvent?.Invoke(filePath);
            // An empty str in the callback means success and the Length is kept; any other str is
            // the error message passed to LoadFailedEvent.
            Loader?.GetLength(filePath, (str, length) =>
            {
                if (AudioSource == null)
                    return;
                Length = length;
                if (string.IsNullOrEmpty(str))
                {
                    OnPlayStausChanged(PlayStatus.Ready);
                }
                else
                {
                    OnPlayStausChanged(PlayStatus.Error);
                    LoadFailedEvent?.Invoke(str);
                    return;
                }
                // Autoplay happens only after a successful length lookup.
                if (IsAutoPlay)
                    Play();
            });
        }

        /// <summary>
        /// Derives progress from the source time on each tick while playing; time 30 of Length 120
        /// gives 0.25.
        /// </summary>
        private void FixedUpdate()
        {
            if (!IsPlaying || AudioSource == null)
                return;
            var time = AudioSource.Time;
            _progress = time / Length;
            ProgressChangedEvent?.Invoke(Progress);
            if (Duration > 0)
            {
                // With Duration 5, playback stops once time exceeds the limit by more than a
                // millisecond, then PlayEndEvent fires.
                if (time - _internalDuration > 0.001f)
                {
                    _internalDuration = 0;
                    Stop();
                    PlayEndEvent?.Invoke();
                    return;
                }
            }

            // The end counts as reached within 50 ms of Length, not by exact equality.
            if (Math.Abs(time - Length) < 0.05f)
            {
                // Looped limited play spends the limit one clip per pass: Duration 25 over a 10 s
                // clip leaves 15, then 5, and the third pass stops at 5 s.
                if (Duration > 0 && IsLoop)
                    _internalDuration -= Length;
                // Stop resets Progress to 0, so the looping InternalPlay below restarts from the
                // start.
                Stop();
                PlayEndEvent?.Invoke();
                if (IsLoop)
                {
                    InternalPlay();
                }
            }
        }
    }
}
