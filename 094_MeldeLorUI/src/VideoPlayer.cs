/*
 * Drives a video playback panel: it validates a file path, hands it to a platform-chosen player
 * proxy, and reflects the proxy's status and progress back into buttons, time labels, a loading
 * overlay and a toast. Control flows from the buttons, the sliders and the public API into the
 * proxy. The proxy's load, progress and status events then call back into this component, which
 * redraws the UI. The current status is held in a single field, and every playback command checks
 * it before acting. Awake must run before OnEnable, because the proxy is created in Awake and
 * OnEnable immediately tries to load the stored path.
 */
namespace MeldeLor.UI
{
    using System;
    using System.IO;
    using Extension.Common;
    using MeldeLor.UI.Common;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.Serialization;
    using UnityEngine.UI;
    using UnityEngine.UI.Wrapper;

    [Serializable]
    [DisallowMultipleComponent]
    public class VideoPlayer : UIBehaviour
    {
        #region ui
        [HideInInspector] public Image TopArea;

        [HideInInspector] public Text Title;

        [HideInInspector] public Button BtnClose;

        [HideInInspector] public Image Display;

        [HideInInspector] public RawImage Target;

        [HideInInspector] public Button BtnPlayMid;

        [HideInInspector] public Text Loading;

        [HideInInspector] public GameObject LoadingGif;

        [HideInInspector] public Toast ToastCom;

        [HideInInspector] public PlayProgress PlayProgress;

        [HideInInspector] public Image BottomArea;

        [HideInInspector] public Image Control;

        [HideInInspector] public Button BtnPause;

        [HideInInspector] public Button BtnPlay;

        [HideInInspector] public Button BtnNext;

        [HideInInspector] public Image Info;

        [HideInInspector] public Text CurrTime;

        [HideInInspector] public Text Sep;

        [HideInInspector] public Text TotalTime;

        [HideInInspector] public Image Func;

        [HideInInspector] public VolumeControl VolumeComponent;

        [HideInInspector] public Button BtnFullScreen;

        [HideInInspector] public Button BtnExitFullScreen;

        private Slider _progresSlider;

        [HideInInspector] [SerializeField] private RectTransform _attachTargetInFullScreen;

        private int _volume;

        #endregion ui

        #region MyRegion

        public event Action OnWillFullscreen;

        public event Action OnAlreadyEnterFullScreen;

        public event Action OnExitedFullscreen;

        #endregion

        /// <summary>
        /// Starts as Null, so IsPlayerValid blocks every playback command until the proxy reports a
        /// status.
        /// </summary>
        private PlayStaus _playStaus = PlayStaus.Null;

        /// <summary>
        /// Checks paths against the supported formats. IsMatch returns null for an unsupported path
        /// and a streaming format object for streamed sources.
        /// </summary>
        private readonly VideoPlayer3D.SupportFormat _supportFormat = new VideoPlayer3D.SupportFormat();

        /// <summary>
        /// Whatever is serialized here is replaced in Awake by the proxy that PlayerEventRegister
        /// creates for the platform.
        /// </summary>
        [FormerlySerializedAs("_playerProxy")] [SerializeField] private IPlayerProxy _playerProxy;

        [SerializeField] private string _filePath = string.Empty;

        [SerializeField] private bool loadImmediatelyWhenSetPath = true;

        [SerializeField] private bool _isLoop = false;

        [SerializeField] private bool _isAutoPlay = false;

        private FullScreenMode _fullScreenMode;

        private MouseController _mouseController;
        private KeyBoardController _keyBoardController;

        private readonly ITimeString _timeString = new TimeString();

        private UGUISliderWrapper _progressWrapper;

        private VideoPlayProgress _videoPlayProgress;

        #region interface

        /// <summary>
        /// 播放状态
        /// </summary>
        public PlayStaus PlayStaus
        {
            get => _playStaus;
        }

        /// <summary>
        /// 播放视频路径
        /// </summary>
        public string FilePath
        {
            get { return _filePath; }
            set
            {
                // An empty or unsupported path clears the stored path and reports Error. The proxy
                // is cleared when it still holds a path.
                if (string.IsNullOrEmpty(value) ||
                    (!string.IsNullOrEmpty(value) && _supportFormat.IsMatch(value) == null))
                {
                    _filePath = string.Empty;
                    OnPlayStatusValueChanged(PlayStaus.Error);

                    if (!string.IsNullOrEmpty(_playerProxy.FilePath))
                    {
                        UnLoad();
                    }

                    return;
                }

                // Setting the same supported path again does nothing, so the video is not
                // reloaded.
                if (_filePath.Equals(value))
                {
                    return;
                }

                // The old video is cleared before the new path is stored. LoadVideoPlayerFile may
                // still skip the actual load if loading on set is off or the object is inactive.
                UnLoad();
                _filePath = value;
                LoadVideoPlayerFile();
                var file = new FileInfo(FilePath);
                // Raised through the proxy's event so its listeners receive only the file name,
                // not the full path.
                _playerProxy.OnFilePathChanged?.Invoke(file.Name);
                // Raising Loading through the proxy event routes back to OnPlayStatusValueChanged,
                // which only records the status, so commands become valid right away.
                _playerProxy.OnPlayStausValueChanged?.Invoke(PlayStaus.Loading);
            }
        }

        /// <summary>
        /// 设置路径时立即加载
        /// </summary>
        public bool LoadImmediatelyWhenSetPath
        {
            get { return loadImmediatelyWhenSetPath; }
            set { loadImmediatelyWhenSetPath = value; }
        }

        /// <summary>
        /// 循环播放
        /// </summary>
        public bool IsLoop
        {
            get { return _isLoop; }
            set
            {
                _isLoop = value;
                // Stored locally and forwarded, so the proxy's own looping setting stays in step
                // with this value.
                _playerProxy.IsLoop = value;
            }
        }

        /// <summary>
        /// 自动播放
        /// </summary>
        public bool IsAutoPlay
        {
            get { return _isAutoPlay; }
            set
            {
                _isAutoPlay = value;
                _playerProxy.IsAutoPlay = value;
            }
        }

        /// <summary>
        /// 音量
        /// </summary>
        public int Volume
        {
            get { return _volume; }
            set
            {
                _volume = value;
                _playerProxy.Volume = value;
            }
        }

        /// <summary>
        /// 全屏时附着到的目标对象
        /// </summary>
        public RectTransform AttachTargetInFullScreen
        {
            get { return _attachTargetInFullScreen; }
            set
            {
                if (value == null)
                {
                    // A null target is rejected, so full-screen mode always has a transform to
                    // reparent onto once a value has been set.
                    throw new ArgumentNullException(nameof(value));
                }

                _attachTargetInFullScreen = value;
            }
        }

        /// <summary>
        /// 当前是否正在播放
        /// </summary>
        public bool IsPlaying
        {
            get => _playerProxy.IsPlaying;
        }

        /// <summary>
        /// 是否全屏
        /// </summary>
        public bool IsFullScreen
        {
            get => _fullScreenMode.IsFullScreen;
        }

        /// <summary>
        /// 播放代理接口
        /// </summary>
        public IPlayerProxy PlayerProxy
        {
            get => _playerProxy;
        }

        #endregion interface

        #region UnityMessage 

        protected override void Awake()
        {
            base.Awake();

            // The style adapter runs first so widgets are styled before any listeners are hooked
            // up.
            var adapter = new VideoPlayerStyleAdapter(this);
            adapter.Update();
            _fullScreenMode = new FullScreenMode(this);
            // Full-screen notifications are re-raised as this component's own events, so callers
            // subscribe here and not on FullScreenMode.
            _fullScreenMode.OnWillEnterFullscreen += () => { OnWillFullscreen?.Invoke(); };
            _fullScreenMode.OnAlreadyEnterFullScreen += () => { OnAlreadyEnterFullScreen?.Invoke(); };
            _fullScreenMode.OnAlreadyExitFullscreen += () => { OnExitedFullscreen?.Invoke(); };
            _mouseController = new MouseController(this);
            _keyBoardController = new KeyBoardController(this);

            // Registration order matters: PlayerEventRegister must run in Awake so that
            // _playerProxy exists before OnEnable calls LoadVideoPlayerFile.
            ControllerEventRegister();
            SliderEventRegister();
            PlayerEventRegister();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Each enable retries the load. This picks up a path that was set while the object was
            // inactive and so was skipped.
            LoadVideoPlayerFile();
        }

        private void Update()
        {
            // Progress, mouse and keyboard handling run only while a path is set, the recorded
            // status is Playing and the proxy itself reports playing.
            if (!string.IsNullOrEmpty(FilePath) && PlayStaus.Equals(PlayStaus.Playing) && _playerProxy.IsPlaying)
            {
                InvokeProgressEvent();
                _mouseController.Update();
                _keyBoardController.Update();
            }
        }

        protected override void OnDestroy()
        {
            // Clearing the video first, then removing every proxy listener, then dropping the
            // texture, releases the proxy's output before the component goes away.
            UnLoad();
            UnRegisterProxyListener();
            Target.texture = null;
        }

        #endregion UnityMessage

        #region api

        /// <summary>
        /// 播放
        /// </summary>
        public void Play()
        {
            if (!IsPlayerValid())
            {
                return;
            }

            _playerProxy.Play();
            // The status is pushed through the proxy's event rather than set directly, so every
            // status listener, including this component, hears it.
            _playerProxy.OnPlayStausValueChanged?.Invoke(PlayStaus.Playing);
        }

        /// <summary>
        /// 暂停
        /// </summary>
        public void Pause()
        {
            // Pause is ignored when nothing is playing, so the UI is not switched to Pause from a
            // stopped or ready state.
            if (!IsPlayerValid() || !_playerProxy.IsPlaying)
            {
                return;
            }

            _playerProxy.Pause();
            _playerProxy.OnPlayStausValueChanged?.Invoke(PlayStaus.Pause);
        }

        /// <summary>
        /// 停止
        /// </summary>
        public void Stop()
        {
            if (!IsPlayerValid())
            {
                return;
            }

            _playerProxy.Stop();
            _playerProxy.OnPlayStausValueChanged?.Invoke(PlayStaus.Stop);
            // Reporting progress 1 makes UpdateTime show the current time equal to the total
            // length after a stop.
            _playerProxy.OnProgressValueChanged?.Invoke(1f);
        }

        /// <summary>
        /// 跳到指定位置
        /// </summary>
        public void Seek(float value)
        {
            if (!IsPlayerValid())
            {
                return;
            }

            _playerProxy.Seek(value);
            // The new position is echoed at once, so the time label updates without waiting for
            // the next Update tick.
            _playerProxy.OnProgressValueChanged?.Invoke(value);
        }

        /// <summary>
        /// 加载
        /// </summary>
        public void Load()
        {
            LoadVideoPlayerFile();
        }

        /// <summary>
        /// 卸载
        /// </summary>
        public void UnLoad()
        {
            _playerProxy.Clear();
        }

        /// <summary>
        /// 全屏化
        /// </summary>
        public void EnterFullScreen()
        {
            _fullScreenMode.Enter();

            // Pointer events on the video surface are turned on unconditionally when going full
            // screen.
            Target.GetComponent<MousePointerEvent>().enabled = true;
        }

        /// <summary>
        /// 退出全屏
        /// </summary>
        public void ExitFullScreen()
        {
            _fullScreenMode.Exit();
            // On exit, pointer events stay on only in statuses where controls are interactive,
            // matching the three cases that disable them in OnPlayStatusValueChanged.
            Target.GetComponent<MousePointerEvent>().enabled = !(PlayStaus == PlayStaus.DownLoading ||
                                                                 PlayStaus == PlayStaus.Error ||
                                                                 PlayStaus == PlayStaus.Null);
        }

        #endregion api

        #region private method

        private void PlayerEventRegister()
        {
            // The proxy is chosen by platform: the Easy Movie Texture player on Windows, the Unity
            // video player on mobile and other platforms. Its texture is shown on Target.
            switch (Application.platform)
            {
                case RuntimePlatform.IPhonePlayer:
                case RuntimePlatform.Android:
                default:
                    _playerProxy = new UnityVideoPlayerProxy(this);
                    Target.texture = ((UnityVideoPlayerProxy) _playerProxy).Target;
                    break;
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.WindowsEditor:
                    _playerProxy = new EasyMoviePlayerProxy(this);
                    Target.texture = ((EasyMoviePlayerProxy) _playerProxy).Target;
                    break;
                case RuntimePlatform.PS3:
                case RuntimePlatform.XBOX360:
                    break;
            }

            // The local loop and autoplay flags are read back from the new proxy, so its defaults
            // replace any serialized values.
            _isLoop = _playerProxy.IsLoop;
            _isAutoPlay = _playerProxy.IsAutoPlay;
            _playerProxy.OnLoadSuccess.AddListener(SetPathSuccess);
            _playerProxy.OnProgressValueChanged.AddListener(OnProgressValueChanged);
            _playerProxy.OnPlayStausValueChanged.AddListener(OnPlayStatusValueChanged);
        }

        private void UnRegisterProxyListener()
        {
            // Every proxy event is cleared, including ones this component never subscribed to, so
            // no listener outlives the component.
            _playerProxy.OnLoadFailed.RemoveAllListeners();
            _playerProxy.OnLoadSuccess.RemoveAllListeners();
            _playerProxy.OnFilePathChanged.RemoveAllListeners();
            _playerProxy.OnLengthValueChanged.RemoveAllListeners();
            _playerProxy.OnProgressValueChanged.RemoveAllListeners();
            _playerProxy.OnSeekCompletedEvent.RemoveAllListeners();
            _playerProxy.OnTimeValueChanged.RemoveAllListeners();
            _playerProxy.OnPlayStausValueChanged.RemoveAllListeners();
        }

        private void InvokeProgressEvent()
        {
            var progress = _playerProxy.Progress;

            // A position within 0.001 of the end is snapped to 1 so the end is shown exactly. For
            // example, 0.9995 becomes 1, while 0.998 is passed on unchanged.
            if (1f - progress <= 0.001f)
            {
                progress = 1f;
            }

            _playerProxy.OnProgressValueChanged?.Invoke(progress);
        }

        private void LoadVideoPlayerFile()
        {
            // With loading on set turned off, paths are stored but not loaded here. FilePath still
            // announces Loading in that case.
            if (!LoadImmediatelyWhenSetPath)
            {
                return;
            }

            var format = _supportFormat.IsMatch(_filePath);

            // Streamed formats always need the Unity proxy, so a Windows player swaps proxies
            // before loading one.
            if (format is VideoPlayer3D.StreamingVideoFormat)
            {
                SwitchProxy();
            }

            // An inactive component defers loading; OnEnable calls this method again.
            if (!isActiveAndEnabled)
            {
                return;
            }

            // The status listener is detached while the path is handed over, so any status the
            // proxy raises during the assignment does not reach this component.
            _playerProxy.OnPlayStausValueChanged.RemoveListener(OnPlayStatusValueChanged);
            _playerProxy.FilePath = _filePath;
            _playerProxy.OnPlayStausValueChanged.AddListener(OnPlayStatusValueChanged);
        }

        private void SwitchProxy()
        {
            // Swapping happens in only one direction, toward the Unity proxy, and only once.
            if (_playerProxy is UnityVideoPlayerProxy)
            {
                return;
            }

            // The three listeners are moved from the old proxy to the new one, and the display
            // texture is repointed, so events and frames come from the new proxy.
            _playerProxy.OnLoadSuccess.RemoveListener(SetPathSuccess);
            _playerProxy.OnProgressValueChanged.RemoveListener(OnProgressValueChanged);
            _playerProxy.OnPlayStausValueChanged.RemoveListener(OnPlayStatusValueChanged);
            _playerProxy = new UnityVideoPlayerProxy(this);
            Target.texture = ((UnityVideoPlayerProxy) _playerProxy).Target;
            _playerProxy.OnLoadSuccess.AddListener(SetPathSuccess);
            _playerProxy.OnProgressValueChanged.AddListener(OnProgressValueChanged);
            _playerProxy.OnPlayStausValueChanged.AddListener(OnPlayStatusValueChanged);
        }

        private void SetPathSuccess()
        {
            // Runs once the proxy reports a successful load: it shows the title, hides any drag
            // toast and resets the time labels to position 0.
            Title.text = _supportFormat.GetFilePath(FilePath);
            ToastCom.Cancel();
            UpdateTime(0f);
        }

        private void ControllerEventRegister()
        {
            BtnPlay.onClick.AddListener(Play);
            BtnPlayMid.onClick.AddListener(Play);
            BtnPause.onClick.AddListener(Pause);
            BtnNext.onClick.AddListener(() =>
            {
                // Skips ahead by a tenth of the whole video, not a fixed number of seconds. For
                // example, 0.95 + 0.1 = 1.05, which is clamped to 1, the end.
                var progress = _playerProxy.Progress;
                progress += 0.1f;
                progress = Mathf.Clamp(progress, 0f, 1f);
                Seek(progress);
            });

            BtnClose.onClick.AddListener(() =>
            {
                // Full screen is exited before hiding, so the panel is reparented back before it
                // becomes inactive.
                ExitFullScreen();
                gameObject.SetActive(false);
            });

            BtnFullScreen.onClick.AddListener(EnterFullScreen);
            BtnExitFullScreen.onClick.AddListener(ExitFullScreen);
        }

        private void SliderEventRegister()
        {
            // The slider value is truncated to an int and written straight to the proxy. For
            // example, 37.8 becomes 37.
            VolumeComponent.Slider.onValueChanged.AddListener((val) => { _playerProxy.Volume = (int) val; });

            var progressSlider = PlayProgress.GetComponent<Slider>();
            progressSlider.interactable = true;

            _progressWrapper = new UGUISliderWrapper(progressSlider);
            // While the progress bar is dragged, the toast previews the time under the thumb. It
            // is hidden when the drag ends.
            _progressWrapper.OnDrag += ShowToast;
            _progressWrapper.OnDragEnd += (v) => { ToastCom.Cancel(); };

            _videoPlayProgress = PlayProgress.GetComponent<VideoPlayProgress>();
            // Gives the progress component a back reference so it can act on this player.
            _videoPlayProgress.VideoPlayer = this;
        }

        private void UpdateTime(float value)
        {
            // The progress fraction is converted to a frame count. For example, 0.5 of 3000 frames
            // at 30 fps passes 1500 frames and 30 to the formatter.
            CurrTime.text = _timeString.Format(value * _playerProxy.FrameCount, _playerProxy.FrameRate);
            TotalTime.text = _timeString.Format(_playerProxy.FrameCount, _playerProxy.FrameRate);
        }

        private void ShowToast(float v)
        {
            var v1 = _timeString.Format(v * _playerProxy.FrameCount, _playerProxy.FrameRate);
            ToastCom.gameObject.SetActive(true);
            // The toast is activated before showing text, because it may have been deactivated.
            ToastCom.ShowText(v1, 10, null);
        }

        private void OnProgressValueChanged(float value)
        {
            UpdateTime(value);
        }

        private void OnPlayStatusValueChanged(PlayStaus playStatus)
        {
            // The status is stored before the UI switch so that IsPlayerValid sees the new value
            // during any callback that follows.
            _playStaus = playStatus;

            switch (playStatus)
            {
                case PlayStaus.Playing:
                    // While playing, the play buttons are hidden and the pause and next buttons
                    // are shown.
                    SetControllerVisiable(false);
                    break;
                case PlayStaus.Stop:
                    SetControllerVisiable(true);
                    break;
                case PlayStaus.Pause:
                    SetControllerVisiable(true);
                    break;
                case PlayStaus.Ready:
                    SetLoadingVisiable("加载完成...", false);
                    SetControllerVisiable(true);
                    SetControllerInterable(true);
                    break;
                case PlayStaus.DownLoading:
                    SetLoadingVisiable("正在加载视频，请稍后...", true);
                    SetControllerVisiable(false);
                    SetControllerInterable(false);
                    // Downloading, Error and Null all blank the title and time labels and disable
                    // the controls until a later status enables them.
                    InvalidPlayer();
                    break;
                case PlayStaus.Error:
                    SetLoadingVisiable("视频加载失败...", false);
                    SetControllerVisiable(false);
                    SetControllerInterable(false);
                    InvalidPlayer();
                    break;
                case PlayStaus.Loading:
                    // Loading only records the status. The UI waits for Ready or another status
                    // before changing.
                    break;
                case PlayStaus.Null:
                    SetLoadingVisiable(string.Empty, false);
                    SetControllerVisiable(true);
                    SetControllerInterable(false);
                    InvalidPlayer();
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(playStatus), playStatus, null);
            }
        }

        private void InvalidPlayer()
        {

            Title.text = ".....";
            CurrTime.text = "--:--";
            TotalTime.text = "--:--";
        }

        private void SetLoadingVisiable(string message, bool tf)
        {
            Loading.text = message;
            Loading.gameObject.SetActive(tf);
            LoadingGif.gameObject.SetActive(tf);
            // The video surface turns black while the loading overlay is up, and white otherwise.
            Target.GetComponent<RawImage>().color = tf ? Color.black : Color.white;
        }

        private void SetControllerVisiable(bool tf)
        {
            // The two button pairs are mutually exclusive: true shows Play and PlayMid, false
            // shows Pause and Next.
            BtnPause.gameObject.SetActive(!tf);
            BtnNext.gameObject.SetActive(!tf);
            BtnPlay.gameObject.SetActive(tf);
            BtnPlayMid.gameObject.SetActive(tf);
        }

        private void SetControllerInterable(bool interactable)
        {
            BtnPlay.interactable = interactable;
            BtnNext.interactable = interactable;
            BtnPause.interactable = interactable;
            BtnPlayMid.interactable = interactable;
            // Pointer events on the video and dragging on the progress bar are switched together
            // with the buttons.
            Target.GetComponent<MousePointerEvent>().enabled = interactable;
            PlayProgress.GetComponent<Slider>().interactable = interactable;
        }

        private bool IsPlayerValid()
        {
            var hasPath = !string.IsNullOrEmpty(FilePath);
            var notDownloading = PlayStaus != PlayStaus.DownLoading;
            var notFailed = PlayStaus != PlayStaus.Error;
            var hasStatus = PlayStaus != PlayStaus.Null;
            // Loading, Ready, Playing, Pause and Stop pass this check when a path is set.
            // Downloading, Error and Null always fail it.
            return hasPath && notDownloading && notFailed && hasStatus;
        }

        #endregion private method
    }
}
