/*
 * Wraps a MediaPlayerCtrl component behind the player interfaces so callers can load, play, seek
 * and track a video shown on the VideoPlayer's RawImage. The constructor flips the image
 * vertically, finds or adds the controller on the same game object, and hooks its ready and error
 * callbacks. Setting FilePath starts loading. When the controller reports ready, OnLoadSuccess
 * fires at once, and a coroutine task reports Ready one second later. Progress and Seek express
 * position as a fraction of the controller's duration. Transport calls catch exceptions and only
 * log them.
 */
using System;
using System.Collections;
using System.Threading.Tasks;
using MeldeLor.UI;
using TaskManager;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Task = TaskManager.Task;

namespace MeldeLor.UI
{
    [Serializable]
    public class EasyMoviePlayerProxy : IPlayerProxy, IPlayerAction, IPlayerEvent, IVideoPlayerProxy, IDisposable
    {

        /// <summary>
        /// Supplies the Target whose RawImage is flipped and whose game object hosts the
        /// controller.
        /// </summary>
        private readonly VideoPlayer _videoPlayer;

        /// <summary>
        /// Found or added in the constructor; nearly every member delegates to it.
        /// </summary>
        private readonly MediaPlayerCtrl _mediaPlayerCtrl;

        private string _filePath;

        /// <summary>
        /// Holds the 0–100 value last assigned, because the getter returns this field instead of
        /// querying the controller.
        /// </summary>
        private int _volume;

        /// <summary>
        /// RotationUV runs after _videoPlayer is assigned because it reads Target from it. A null
        /// player returns early and leaves both fields null.
        /// </summary>
        public EasyMoviePlayerProxy(VideoPlayer videoPlayer)
        {
            if (videoPlayer == null)
            {
                return;
            }
            _videoPlayer = videoPlayer;
            RotationUV();

            _mediaPlayerCtrl = _videoPlayer.gameObject.GetComponent<MediaPlayerCtrl>();
            if (_mediaPlayerCtrl == null)
            {
                _mediaPlayerCtrl = _videoPlayer.gameObject.AddComponent<MediaPlayerCtrl>();
            }
            // The controller renders onto the Target's game object, the same one whose UV rect was
            // flipped.
            _mediaPlayerCtrl.m_TargetMaterial = new GameObject[]{videoPlayer.Target.gameObject};
            _mediaPlayerCtrl.m_bLoop = true;
            _mediaPlayerCtrl.m_bAutoPlay = false;
            _mediaPlayerCtrl.OnEnd += () =>
            {

            };
            // Success is signalled immediately, while the Ready status waits for MockLoading to
            // finish.
            _mediaPlayerCtrl.OnReady += () =>
            {
                OnLoadSuccess?.Invoke();
                Task.CreateTask(MockLoading(), true);
            };
            // The error code and extra value are not forwarded; listeners only receive the Error
            // status.
            _mediaPlayerCtrl.OnVideoError += (code, extra) =>
            {
                _isPrepareed = false;
                OnPlayStausValueChanged?.Invoke(PlayStaus.Error);
            };
            _mediaPlayerCtrl.OnVideoFirstFrameReady += () =>
            {


            };
        }
        /// <summary>
        /// Waits one second of scaled time, then reports Ready and marks the player prepared.
        /// </summary>
        private IEnumerator MockLoading()
        {
            yield return new WaitForSeconds(1);
            OnPlayStausValueChanged?.Invoke(PlayStaus.Ready);
            _isPrepareed = true;
        }

        public RenderTexture Target { get; set; }


        private string _fileForEasymovie = string.Empty;
        public string FilePath
        {
            get
            {
                return _filePath;
            }
            set
            {
                // Each assignment triggers a new Load, even when the path is unchanged.
                _filePath = value;
                _fileForEasymovie = "file://" + value;
                _mediaPlayerCtrl.Load(_fileForEasymovie);
            }
        }

        public bool IsLoop
        {
            get
            {
                return _mediaPlayerCtrl.m_bLoop;
            }
            set
            {
                _mediaPlayerCtrl.m_bLoop = value;
            }
        }
        public bool IsAutoPlay
        {
            get
            {
                return _mediaPlayerCtrl.m_bAutoPlay;
            }
            set
            {
                _mediaPlayerCtrl.m_bAutoPlay = value;
            }
        }
        public bool IsPlaying => _mediaPlayerCtrl.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING;
        public int Volume
        {
            get
            {
                return _volume;
            }
            set
            {
                // A value of 75 becomes SetVolume(0.75f); the value is not clamped.
                _volume = value;
                _mediaPlayerCtrl.SetVolume(value / 100f);
            }
        }
        public float Progress
        {
            get
            {
                // With a position of 30000 and a duration of 120000, this gives 0.25. Mathf.Min
                // caps the result at 1 when the position overruns the duration.
                var cur = _mediaPlayerCtrl.GetSeekPosition();
                var process = (float)cur / FrameCount;
                return Mathf.Min(process, 1.0f);
            }
            set
            {
                Seek(value);
            }
        }
        /// <summary>
        /// This is the controller's duration, in the same units that GetSeekPosition returns and
        /// SeekTo accepts.
        /// </summary>
        public long FrameCount => _mediaPlayerCtrl.GetDuration();


        public int FrameRate => 1000;

        /// <summary>
        /// Becomes true one second after the controller is ready and false on a video error.
        /// </summary>
        private bool _isPrepareed = false;

        /// <summary>
        /// 文件地址变化事件
        /// </summary>
        public PlayerFileEvent OnFilePathChanged { get; set; } = new PlayerFileEvent();

        /// <summary>
        /// 加载完成事件
        /// </summary>
        public PlayerEvent OnLoadSuccess { get; set; } = new PlayerEvent();

        /// <summary>
        /// 加载失败事件
        /// </summary>
        public PlayerFileEvent OnLoadFailed { get; set; } = new PlayerFileEvent();

        /// <summary>
        /// 播放时间值变化事件
        /// </summary>
        public PlayerChangeEvent OnTimeValueChanged { get; set; } = new PlayerChangeEvent();

        /// <summary>
        /// 进度值变化事件
        /// </summary>
        public PlayerChangeEvent OnProgressValueChanged { get; set; } = new PlayerChangeEvent();

        /// <summary>
        /// 总值变化事件
        /// </summary>
        public PlayerChangeEvent OnLengthValueChanged { get; set; } = new PlayerChangeEvent();

        /// <summary>
        /// 播放状态
        /// </summary>
        public PlayStausEvent OnPlayStausValueChanged { get; set; } = new PlayStausEvent();

        /// <summary>
        /// 设置到了帧
        /// </summary>
        public PlayerEvent OnSeekCompletedEvent { get; set; } = new PlayerEvent();

        /// <summary>
        /// Exceptions are logged and not rethrown, so callers get no failure signal.
        /// </summary>
        public void Play()
        {
            try
            {
                _mediaPlayerCtrl.Play();
            }
            catch (System.Exception e)
            {
                Debug.LogError("VideoPlayer 播放失败" + e.Message);
            }

        }

        public void Pause()
        {
            try
            {
                _mediaPlayerCtrl.Pause();
            }
            catch (System.Exception e)
            {
                Debug.LogError("VideoPlayer 暂停失败" + e.Message);
            }

        }

        public void Stop()
        {
            try
            {
                _mediaPlayerCtrl.Stop();
            }
            catch (System.Exception e)
            {
                Debug.LogError("VideoPlayer 停止失败" + e.Message);
            }
        }

        /// <summary>
        /// With a duration of 120000 and progress 0.5, SeekTo receives 60000. Progress is not
        /// clamped, and a zero duration returns without seeking or raising the completion event.
        /// </summary>
        public void Seek(float progress)
        {
            try
            {
                if (FrameCount == 0)
                {
                    return;
                }
                var time = (int)(progress * FrameCount);
                _mediaPlayerCtrl.SeekTo(time);
                // Completion is signalled at the end of the current frame rather than when the
                // controller confirms the seek.
                Task.CreateTask(WaitForFrame(), true);
            }
            catch (System.Exception e)
            {
                Debug.LogError("VideoPlayer 设置进度值失败" + e.Message);
            }


        }

        public void UpdateProgress()
        {

        }
        private IEnumerator WaitForFrame()
        {
            yield return new WaitForEndOfFrame();
            OnSeekCompletedEvent?.Invoke();

        }
        /// <summary>
        /// Stop and UnLoad sit in separate try blocks so an unload is still attempted if stopping
        /// throws. An unload failure is logged as an ordinary message, not as an error.
        /// </summary>
        public void Clear()
        {
            try
            {
                _mediaPlayerCtrl.Stop();
            }
            catch (System.Exception e)
            {
                Debug.LogError("VideoPlayer 停止失败" + e.Message);
            }
            try
            {
                _mediaPlayerCtrl.UnLoad();
            }
            catch (System.Exception e)
            {
                Debug.Log("VideoPlayer 卸载失败" + e.Message);
            }
        }

        public void Dispose()
        {

        }

        /// <summary>
        /// Sets the UV rect to x 0, y 1, width 1, height −1, which draws the texture upside down.
        /// It requires a RawImage on Target.
        /// </summary>
        private void RotationUV()
        {
            var image = _videoPlayer.Target.GetComponent<RawImage>();
            Rect rec = image.uvRect;
            rec.x = 0;
            rec.y = 1;
            rec.width = 1;
            rec.height = -1;
            image.uvRect = rec;
        }
    }
}
