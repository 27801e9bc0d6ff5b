/*
 * Drives a Unity VideoPlayer component that is added to the panel's game object, and renders its
 * frames into Target. Setting FilePath sets the URL and starts preparing. When preparation
 * completes, the proxy reports the length, load success and Ready, then plays if IsAutoPlay is
 * set. Engine errors report Error and the message. Progress and Seek map a 0-to-1 value onto frame
 * numbers, Stop pauses and rewinds, and Clear stops the engine player.
 */
using System;
using UnityEngine;
using EngineVideoPlayer = UnityEngine.Video.VideoPlayer;

namespace MeldeLor.UI
{
    /// <summary>
    /// Proxy over Unity's own video player (mobile platforms and streamed paths). Frames are rendered into Target. Like
    /// the Easy Movie Texture proxy it raises OnLoadSuccess and Ready when the video is prepared and Error when it fails;
    /// the panel raises the other statuses. Frames are counted at the video's frame rate.
    /// </summary>
    public class UnityVideoPlayerProxy : IPlayerProxy, IPlayerAction, IPlayerEvent, IVideoPlayerProxy
    {
        private readonly EngineVideoPlayer _player;
        private string _filePath;
        private int _volume;
        private bool _isAutoPlay;

        public UnityVideoPlayerProxy(VideoPlayer videoPlayer)
        {
            if (videoPlayer == null)
            {
                throw new ArgumentNullException(nameof(videoPlayer));
            }

            // The component is added to the same game object as the given panel, and it is created
            // once per proxy.
            _player = videoPlayer.gameObject.AddComponent<EngineVideoPlayer>();
            _player.playOnAwake = false;
            _player.source = UnityEngine.Video.VideoSource.Url;
            _player.renderMode = UnityEngine.Video.VideoRenderMode.RenderTexture;
            // Each side is at least 1 pixel, so a rect that has not been laid out yet (0 by 0)
            // still gives a 1 by 1 texture. The 0 passed as the third argument requests no depth
            // buffer.
            var size = videoPlayer.Target.rectTransform.rect.size;
            Target = new RenderTexture(Mathf.Max(1, (int) size.x), Mathf.Max(1, (int) size.y), 0);
            _player.targetTexture = Target;
            // The length is reported before success and Ready, so listeners already know the
            // duration when those fire. IsAutoPlay is read at this moment, not when FilePath is
            // set.
            _player.prepareCompleted += p =>
            {
                OnLengthValueChanged?.Invoke((float) p.length);
                OnLoadSuccess?.Invoke();
                OnPlayStausValueChanged?.Invoke(PlayStaus.Ready);
                if (IsAutoPlay)
                {
                    Play();
                }
            };
            // Reports Error first and then the engine's message through OnLoadFailed.
            _player.errorReceived += (p, message) =>
            {
                OnPlayStausValueChanged?.Invoke(PlayStaus.Error);
                OnLoadFailed?.Invoke(message);
            };
            _player.seekCompleted += p => OnSeekCompletedEvent?.Invoke();
        }

        public RenderTexture Target { get; set; }

        public string FilePath
        {
            get => _filePath;
            set
            {
                // Every assignment prepares again, even with the same path, and prepareCompleted
                // fires again.
                _filePath = value;
                _player.url = value;
                _player.Prepare();
            }
        }

        public bool IsLoop
        {
            get => _player.isLooping;
            set => _player.isLooping = value;
        }

        public bool IsAutoPlay
        {
            get => _isAutoPlay;
            set => _isAutoPlay = value;
        }

        public bool IsPlaying => _player.isPlaying;

        public int Volume
        {
            get => _volume;
            // Volume is kept on a 0 to 100 scale, and the engine's audio track 0 gets it as a
            // fraction, so 50 gives 0.5.
            set
            {
                _volume = value;
                _player.SetDirectAudioVolume(0, value / 100f);
            }
        }

        public float Progress
        {
            // Returns 0 while nothing is loaded, which also avoids dividing by zero. Frame 150 of
            // 300 gives 0.5, and the result is capped at 1.
            get => FrameCount == 0 ? 0f : Mathf.Min((float) _player.frame / FrameCount, 1f);
            set => Seek(value);
        }

        public long FrameCount => (long) _player.frameCount;

        /// <summary>
        /// The engine's fractional rate is rounded, so 29.97 gives 30.
        /// </summary>
        public int FrameRate => Mathf.RoundToInt(_player.frameRate);

        public PlayerFileEvent OnFilePathChanged { get; set; } = new PlayerFileEvent();
        public PlayerEvent OnLoadSuccess { get; set; } = new PlayerEvent();
        public PlayerFileEvent OnLoadFailed { get; set; } = new PlayerFileEvent();
        public PlayerChangeEvent OnTimeValueChanged { get; set; } = new PlayerChangeEvent();
        public PlayerChangeEvent OnProgressValueChanged { get; set; } = new PlayerChangeEvent();
        public PlayerChangeEvent OnLengthValueChanged { get; set; } = new PlayerChangeEvent();
        public PlayStausEvent OnPlayStausValueChanged { get; set; } = new PlayStausEvent();
        public PlayerEvent OnSeekCompletedEvent { get; set; } = new PlayerEvent();

        public void Play()
        {
            _player.Play();
        }

        public void Pause()
        {
            _player.Pause();
        }

        public void Seek(float progress)
        {
            // Nothing is loaded while there are no frames.
            if (FrameCount == 0)
            {
                return;
            }

            // The progress is clamped first, so 1.5 is treated as 1. On 300 frames, a progress of
            // 0.5 seeks to frame 150.
            _player.frame = (long) (Mathf.Clamp01(progress) * FrameCount);
        }

        public void UpdateProgress()
        {
        }

        /// <summary>
        /// Pauses at the start, so the video stays prepared for the next Play.
        /// </summary>
        public void Stop()
        {
            // Pausing and setting time to 0 rewinds without leaving the engine's stopped state.
            _player.Pause();
            _player.time = 0;
        }

        public void Clear()
        {
            // Unlike Stop above, this calls the engine's own Stop.
            _player.Stop();
        }
    }
}
