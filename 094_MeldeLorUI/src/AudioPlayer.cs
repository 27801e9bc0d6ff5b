/*
 * A Unity UI component that plays one audio file through an AudioSource on the same GameObject and
 * shows its state in one of three layouts: Complex, Lite or Simple. Init builds a
 * NewAudioPlayerProxy and connects the two directions. Proxy events update the titles, time
 * labels, play and pause buttons and loading overlay, while button clicks and progress-slider
 * drags call back into the proxy. Setting FilePath stops playback, checks the path and hands it to
 * the proxy, which reports loading, length and status back through those events. Each frame,
 * Update spins the Lite button and asks the proxy to refresh progress.
 */
using System.IO;
using MeldeLor.UI.Common;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.UI.Wrapper;

namespace MeldeLor.UI
{
    /// <summary>
    /// Requires an AudioSource component on this GameObject, which PlayerReg fetches with
    /// GetComponent; every member that goes through _playerProxy depends on Init having run first.
    /// </summary>
    public class AudioPlayer : MonoBehaviour
    {
        /// <summary>
        /// Defaults to Complex; Init assigns this value back through the AudioPlayerStyle setter so
        /// the matching layout root becomes active.
        /// </summary>
        private AudioPlayerStyleMode _audioPlayerStyle = AudioPlayerStyleMode.Complex;
        /// <summary>
        /// Normal, Lite and Simple are the three layout roots; the AudioPlayerStyle setter keeps
        /// exactly one of them active for each known style.
        /// </summary>
        [HideInInspector] public GameObject Normal;
        [HideInInspector] public Image Left;
        [HideInInspector] public Button BtnPlay;
        [HideInInspector] public Button BtnPause;
        [HideInInspector] public Image Mid;
        [HideInInspector] public PlayProgress PlayProgress;
        private UGUISliderWrapper _progressWrapper;
        [HideInInspector] public Text Title;
        [HideInInspector] public Text CurrTime;
        [HideInInspector] public Text Sep;
        [HideInInspector] public Text TotalTime;
        [HideInInspector] public Toast ToastCom;
        [HideInInspector] public Image Right;
        [HideInInspector] public Button VolumeBtn;
        [HideInInspector] public VolumeControl VolumeComponent;
        [HideInInspector] public GameObject Lite;
        [HideInInspector] public Image LiteLeft;
        [HideInInspector] public Image LiteRight;
        [HideInInspector] public Button LitePlay;
        [HideInInspector] public Text LiteTitle;
        [HideInInspector] public Text LiteTime;
        [HideInInspector] public GameObject Simple;
        [HideInInspector] public Image SimpleBackground;
        [HideInInspector] public Button SimpleVolumeBtn;

        /// <summary>
        /// Block is activated while a file is downloading, and Loading is moved over the active
        /// layout's main button to stand in for it (see SetBlock).
        /// </summary>
        public Transform Block;
        public ImageExtendAnimPlayer Loading;
        private string _filePath = string.Empty;
        private readonly ITimeString _timeString = new TimeString();

        /// <summary>
        /// Duration copied from the proxy's OnLengthValueChanged event; multiplying it by a 0–1
        /// progress gives the time label, e.g. 0.25 × 120 = 30.
        /// </summary>
        public float Length { get; private set; } = 0;

        /// <summary>
        ///     播放事件监听
        /// </summary>
        public PlayStausEvent OnPlayStausValueChanged { get; private set; }

        /// <summary>
        ///     播放器样式
        /// </summary>
        public AudioPlayerStyleMode AudioPlayerStyle
        {
            get => _audioPlayerStyle;
            // Besides swapping the layout roots, this sets _animLitePlayBtn.InLite, so the
            // spinning play-button animation can only run in Lite. A value outside the three cases
            // changes only the stored field.
            set
            {
                _audioPlayerStyle = value;
                switch (_audioPlayerStyle)
                {
                    case AudioPlayerStyleMode.Complex:
                        _animLitePlayBtn.InLite = false;
                        Normal.SetActive(true);
                        Lite.SetActive(false);
                        Simple.SetActive(false);
                        break;
                    case AudioPlayerStyleMode.Lite:
                        _animLitePlayBtn.InLite = true;
                        Normal.SetActive(false);
                        Lite.SetActive(true);
                        Simple.SetActive(false);
                        break;
                    case AudioPlayerStyleMode.Simple:
                        _animLitePlayBtn.InLite = false;
                        Normal.SetActive(false);
                        Lite.SetActive(false);
                        Simple.SetActive(true);
                        break;
                }
            }
        }

        /// <summary>
        ///     路径, 文件名存在则播放并更新进度，否则将进度条设置为0
        /// </summary>
        /// <value>文件路径</value>
        public string FilePath
        {
            get => _filePath;

            // Stop runs first, so the old playback ends and progress returns to 0 before anything
            // new is loaded. An empty value clears the display and disables the slider. A path
            // that fails IsValidPath raises Error and OnLoadFailed on the proxy's own events, so
            // the same listeners show the failure text and reset progress.
            set
            {
                _filePath = value;

                //停止当前的播放
                Stop();
                // Set back to true by the proxy's OnLoadSuccess or OnLengthValueChanged listeners
                // registered in PlayerReg.
                LoadInfoIsSucceed = false;

                //没有文件
                if (string.IsNullOrEmpty(value))
                {
                    Length = 0;
                    UpdateProgress(0);
                    // Re-enabled by the OnFilePathChanged listener once the proxy accepts a new
                    // path.
                    PlayProgress.Slider.interactable = false;

                    Title.text = NoMedia;
                    LiteTitle.text = NoMedia;
                }
                else
                {
                    // The path must exist on disk and end in .mp3, .wav or .ogg in any letter
                    // case; only then does the proxy receive it and start the length lookup.
                    if (!IsValidPath(value))
                    {
                        _playerProxy.OnPlayStausValueChanged?.Invoke(PlayStaus.Error);
                        _playerProxy.OnLoadFailed?.Invoke("路径无效或格式不支持，目前支持mp3,ogg及wav格式");
                    }
                    else
                        _playerProxy.FilePath = value;
                }
            }
        }

        /// <summary>
        ///     循环播放
        /// </summary>
        /// <value><c>true</c> if is loop; otherwise, <c>false</c>.</value>
        public bool IsLoop
        {
            get => _playerProxy.IsLoop;
            set => _playerProxy.IsLoop = value;
        }

        /// <summary>
        ///     自动播放
        /// </summary>
        /// <value><c>true</c> if is auto play; otherwise, <c>false</c>.</value>
        public bool IsAutoPlay
        {
            get => _playerProxy.IsAutoPlay;
            set => _playerProxy.IsAutoPlay = value;
        }

        /// <summary>
        ///     正在播放
        /// </summary>
        /// <value><c>true</c> if is playing; otherwise, <c>false</c>.</value>
        public bool IsPlaying => _playerProxy.IsPlaying;

        /// <summary>
        ///     是否加载成功
        /// </summary>
        /// <value><c>true</c> if this instance is load succeed; otherwise, <c>false</c>.</value>
        public bool LoadInfoIsSucceed { get; private set; }

        /// <summary>
        ///     获取或设置音量大小
        /// </summary>
        public int Volume
        {
            get => _playerProxy.Volume;
            set
            {
                // The proxy clamps the value to 0–100. The volume control is updated too, so its
                // slider shows the value that was set.
                _playerProxy.Volume = value;
                VolumeComponent.Value = value;
            }
        }

        /// <summary>
        ///     获取或设置当前播放进度
        /// </summary>
        public float Progress
        {
            get => _playerProxy.Progress;
            // A 0–1 fraction of the clip; the proxy clamps it and, when a clip is loaded, moves
            // the source to Length × fraction seconds.
            set => _playerProxy.Progress = value;
        }

        /// <summary>
        ///     快进到指定进度
        /// </summary>
        /// <param name="progress">Progress.</param>
        public void Seek(float progress)
        {
            // Seek and Play do nothing without a path, but Pause and Stop always pass through to
            // the proxy.
            if (string.IsNullOrEmpty(FilePath))
                return;

            _playerProxy.Seek(progress);
        }

        /// <summary>
        ///     播放
        /// </summary>
        public void Play()
        {
            if (string.IsNullOrEmpty(FilePath))
                return;
    
            _playerProxy.Play();
        }

        /// <summary>
        ///     暂停
        /// </summary>
        public void Pause()
        {
            _playerProxy.Pause();
        }

        /// <summary>
        ///     停止
        /// </summary>
        public void Stop()
        {
            _playerProxy.Stop();
        }

        /// <summary>
        /// Empties _filePath before UpdateProgress(0), so UpdateTime shows a total time of zero as
        /// well as a zero current time.
        /// </summary>
        public void Clear()
        {
            if (_playerProxy.IsPlaying)
                Stop();
            _filePath = string.Empty;
            Title.text = NoMedia;
            UpdateProgress(0);
            LoadInfoIsSucceed = false;
        }

        /// <summary>
        ///     播放完毕
        /// </summary>
        public UnityEvent PlayEndEvent => (_playerProxy as IAudioProxy).PlayEndEvent;

        public float Speed
        {
            get => (_playerProxy as IAudioProxy).Speed;
            set => (_playerProxy as IAudioProxy).Speed = value;
        }

        /// <summary>
        /// Returns null until Init has created the proxy.
        /// </summary>
        public IPlayerProxy GetPlayerProxy()
        {
            return _playerProxy;
        }

        private bool _inited = false;
        private const string NoMedia = "无媒体";
        private const string Waiting = "请稍候......";
        private const string NoTime = "--:--";
        private const string PlayFail = "播放失败...";

        private readonly LitePlayBtnAnim _animLitePlayBtn = new LitePlayBtnAnim();

        /// <summary>
        /// Runs only once, whether called here or from Start. The order matters.
        /// OnPlayStausValueChanged must exist before PlayerReg's status listener forwards to it.
        /// The proxy must exist before IsAutoPlay and IsLoop are written, because both forward to
        /// it and to the AudioSource's playOnAwake and loop settings.
        /// </summary>
        public void Init()
        {
            if (_inited)
                return;
            _inited = true;
            OnPlayStausValueChanged = new PlayStausEvent();
            AudioPlayerStyle = _audioPlayerStyle;
            ToastInit();
            PlayerReg();
            BtnReg();
            SliderReg();
            IsAutoPlay = false;
            IsLoop = false;
        }

        /// <summary>
        /// Anchors the toast above the progress bar and hides it until the user hovers or drags.
        /// </summary>
        private void ToastInit()
        {
            ToastCom.VerticalAlignment = ToastInternal.Alignment.Top;
            ToastCom.Cancel();
        }

        private IPlayerProxy _playerProxy;

        /// <summary>
        /// Subscribes to every proxy event used by the UI. LoadInfoIsSucceed turns true either on a
        /// loaded clip or on a reported length. The title comes from this component's _filePath,
        /// not from the event's path argument.
        /// </summary>
        private void PlayerReg()
        {
            var audio = gameObject.GetComponent<AudioSource>();
            _playerProxy = new NewAudioPlayerProxy(audio);
            _playerProxy.OnLoadSuccess.AddListener(() => LoadInfoIsSucceed = true);
            _playerProxy.OnLoadFailed.AddListener(error =>
            {
                UpdateProgress(0);
                LoadInfoIsSucceed = false;
            });
            _playerProxy.OnLengthValueChanged.AddListener(length =>
            {
                Length = length;
                UpdateTime(Progress * Length, Length);
                LoadInfoIsSucceed = true;
            });
            _playerProxy.OnFilePathChanged.AddListener(path =>
            {
                var name = Path.GetFileNameWithoutExtension(_filePath);
                Title.text = name;
                LiteTitle.text = name;
                PlayProgress.Slider.interactable = true;
            });
            _playerProxy.OnProgressValueChanged.AddListener(UpdateProgress);
            // Playing, Pause and Stop swap the Complex play and pause buttons and the Lite
            // animation flag. DownLoading shows waiting text, dashes the times and raises the
            // block. Error shows failure text and lowers the block. Ready only lowers it. Every
            // status is then re-raised on this component's own event.
            _playerProxy.OnPlayStausValueChanged.AddListener(s =>
            {
                switch (s)
                {
                    case PlayStaus.Playing:
                        PlayingStausUi();
                        break;
                    case PlayStaus.Pause:
                        PauseAndStopStausUi();
                        break;
                    case PlayStaus.Stop:
                        PauseAndStopStausUi();
                        break;
                    case PlayStaus.DownLoading:
                        Title.text = Waiting;
                        LiteTitle.text = Waiting;
                        CurrTime.text = NoTime;
                        TotalTime.text = NoTime;
                        LiteTime.text = NoTime;
                        SetBlock(true);
                        break;
                    case PlayStaus.Error:
                        Title.text = PlayFail;
                        LiteTitle.text = PlayFail;
                        CurrTime.text = NoTime;
                        TotalTime.text = NoTime;
                        LiteTime.text = NoTime;
                        SetBlock(false);
                        break;
                    case PlayStaus.Ready:
                        SetBlock(false);
                        break;
                }

                OnPlayStausValueChanged?.Invoke(s);
            });
        }

        private void SetBlock(bool isBlock)
        {
            //control block
            Block.gameObject.SetActive(isBlock);
            //control visible
            Transform btn = null;
            switch (AudioPlayerStyle)
            {
                case AudioPlayerStyleMode.Complex:
                    btn = BtnPlay.transform;
                    break;
                case AudioPlayerStyleMode.Lite:
                    btn = LitePlay.transform;
                    break;
                case AudioPlayerStyleMode.Simple:
                    btn = SimpleVolumeBtn.transform;
                    break;
            }

            btn.gameObject.SetActive(!isBlock);
            Loading.transform.position = btn.position;
            (Loading.transform as RectTransform).sizeDelta = (btn as RectTransform).sizeDelta;
            if (isBlock)
                Loading.Play();
            else
                Loading.Pause();
        }

        /// <summary>
        /// The Complex buttons are toggled whatever the current style; Lite reacts only through the
        /// animation flag, which starts rotation in Update.
        /// </summary>
        private void PlayingStausUi()
        {
            BtnPlay.gameObject.SetActive(false);
            BtnPause.gameObject.SetActive(true);
            _animLitePlayBtn.Playing = true;
        }

        private void PauseAndStopStausUi()
        {
            BtnPlay.gameObject.SetActive(true);
            BtnPause.gameObject.SetActive(false);
            _animLitePlayBtn.Playing = false;
        }

        private void BtnReg()
        {
            // Whenever InLite changes value, the Lite play button's rotation returns to identity.
            _animLitePlayBtn.OnAnimReset += () =>
            {
                LitePlay.transform.localRotation = new Quaternion(0, 0, 0, 1);
            };
            BtnPlay.onClick.AddListener(OnPlayClick);
            BtnPause.onClick.AddListener(OnPauseClick);
            LitePlay.onClick.AddListener(OnLitePlayBtnClick);
            VolumeBtn.onClick.AddListener(OnBtnVolumeClick);
            SimpleVolumeBtn.onClick.AddListener(OnSimpleBtnVolumeClick);
        }

        private void SliderReg()
        {
            // The slider value is truncated to an int, e.g. 37.8 becomes 37, and the proxy clamps
            // it to 0–100.
            VolumeComponent.Slider.onValueChanged.AddListener(value => { _playerProxy.Volume = (int) value; });
            // Hover and drag only move the time toast; the audio seeks once, on drag end. The
            // slider ends non-interactable and is enabled only when the proxy reports a new file
            // path.
            var slider = PlayProgress.GetComponent<Slider>();
            slider.interactable = true;
            _progressWrapper = new UGUISliderWrapper(slider);
            _progressWrapper.SetValue(0);
            _progressWrapper.OnPointEnter += ShowToast;
            _progressWrapper.OnHover += ShowToast;
            _progressWrapper.OnPointExit += ToastCom.Cancel;
            _progressWrapper.OnDrag += ShowToast;
            _progressWrapper.OnDragEnd += v =>
            {
                ToastCom.Cancel();
                UpdateProgress(v);
                _playerProxy.Seek(v);
            };
            slider.interactable = false;
        }

        /// <summary>
        /// Moves the toast along the bar. Its x offset from the bar's centre is width × (v − 0.5),
        /// e.g. width 400 and v 0.75 give x = 100. The toast text is v × Length formatted as a
        /// time.
        /// </summary>
        private void ShowToast(float v)
        {
            ToastCom.VerticalAlignment = ToastInternal.Alignment.Top;
            var pos = ToastCom.transform.localPosition;
            var w = (PlayProgress.transform as RectTransform).rect.size.x;
            ToastCom.transform.localPosition = new Vector3(w * (v - 0.5f), pos.y, 0);
            var timeFormat = _timeString.Format(v * Length, 1);
            ToastCom.ShowText(timeFormat, 10f, null);
        }

        /// <summary>
        /// Init has set IsAutoPlay to false, so this branch runs only if other code called Init
        /// earlier and then enabled auto-play before Start.
        /// </summary>
        private void Start()
        {
            Init();
            if (IsAutoPlay && !IsPlaying)
            {
                _playerProxy.Play();
            }
        }

        /// <summary>
        /// Toggles the volume panel by switching its scale between zero and one rather than
        /// deactivating it.
        /// </summary>
        private void OnBtnVolumeClick()
        {
            var scale = VolumeComponent.transform.localScale == Vector3.zero ? Vector3.one : Vector3.zero;
            VolumeComponent.transform.localScale = scale;
        }

        /// <summary>
        /// In Simple style this button toggles play and stop. Stop resets progress to 0, so the
        /// next press starts from the beginning.
        /// </summary>
        private void OnSimpleBtnVolumeClick()
        {
            if (_playerProxy.IsPlaying)
                Stop();
            else
                Play();
        }

        private void OnPlayClick()
        {
            Play();
        }

        private void OnPauseClick()
        {
            Pause();
        }

        /// <summary>
        /// Stops rather than pauses, and snaps the spinning button back to identity rotation.
        /// </summary>
        private void OnLitePlayBtnClick()
        {
            if (_playerProxy.IsPlaying)
            {
                LitePlay.transform.rotation = Quaternion.identity;
                _playerProxy.Stop();
            }
            else
            {
                if (string.IsNullOrEmpty(FilePath))
                    return;
                _playerProxy.Play();
            }
        }

        /// <summary>
        /// Takes a 0–1 fraction and updates both the time labels and the slider. The proxy's
        /// progress event calls it each frame while playing.
        /// </summary>
        private void UpdateProgress(float value)
        {
            UpdateTime(value * Length, Length);
            _progressWrapper.SetValue(value);
        }

        /// <summary>
        /// Simple has no time labels, so nothing is written in that style. With no file path the
        /// total is shown as zero, whatever maxValue is.
        /// </summary>
        private void UpdateTime(float value, float maxValue)
        {
            if (_audioPlayerStyle == AudioPlayerStyleMode.Simple) return;
            var currTimeString = _timeString.Format(value, 1);
            LiteTime.text = currTimeString;
            CurrTime.text = currTimeString;
            if (string.IsNullOrEmpty(_filePath))
                maxValue = 0;
            TotalTime.text = _timeString.Format(maxValue, 1);
        }

        /// <summary>
        ///     路径是否有效
        /// </summary>
        /// <returns>The valid path.</returns>
        /// <param name="value">Value.</param>
        private bool IsValidPath(string value)
        {
            if (string.IsNullOrEmpty(value) || !File.Exists(value))
                return false;
            var extension = Path.GetExtension(value).ToUpper();

            return extension.Equals(".MP3") || extension.Equals(".WAV") || extension.Equals(".OGG");
        }

        /// <summary>
        /// While the button is in Lite and playing, it rotates about z at Speed degrees per second,
        /// negative so it turns clockwise. The proxy has no update loop of its own, so its progress
        /// events and end-of-clip handling depend on this per-frame call.
        /// </summary>
        private void Update()
        {
            if (_animLitePlayBtn.NeedPlay)
            {
                LitePlay.transform.Rotate(new Vector3(0, 0, -1) * Time.deltaTime * _animLitePlayBtn.Speed, Space.Self);
            }

             _playerProxy.UpdateProgress();
        }

        /// <summary>
        /// Releases this object's clip for the current path from the shared loader and removes all
        /// listeners from this component's event and the proxy's events.
        /// </summary>
        private void OnDestroy()
        {
            AudioClipLoader.Instance.UnloadObject(gameObject, _filePath);

            OnPlayStausValueChanged.RemoveAllListeners();

            _playerProxy.OnLoadFailed.RemoveAllListeners();
            _playerProxy.OnFilePathChanged.RemoveAllListeners();
            _playerProxy.OnPlayStausValueChanged.RemoveAllListeners();
            _playerProxy.OnLengthValueChanged.RemoveAllListeners();
            _playerProxy.OnLoadSuccess.RemoveAllListeners();
            _playerProxy.OnProgressValueChanged.RemoveAllListeners();
            _playerProxy.OnTimeValueChanged.RemoveAllListeners();
        }

        /// <summary>
        /// Tracks two flags, whether the Lite layout is active and whether audio is playing.
        /// NeedPlay is true only when both are set. Its events fire only when a flag actually
        /// changes.
        /// </summary>
        internal class LitePlayBtnAnim
        {
            public event System.Action OnAnimStart;
            public event System.Action OnAnimStop;
            public event System.Action OnAnimReset;

            #region 播放透明显示按钮状态

            #region private

            private bool _inLite = false;

            private bool _playing = false;

            #endregion

            /// <summary>
            /// Write-only; OnAnimReset fires only when the value differs from the stored one.
            /// </summary>
            public bool InLite
            {
                set
                {
                    if (!(_inLite == value))
                    {
                        OnAnimReset?.Invoke();
                    }

                    _inLite = value;
                }
            }

            public bool Playing
            {
                set
                {
                    if (!(_playing == value))
                    {
                        if (value)
                            OnAnimStart?.Invoke();
                        else
                            OnAnimStop?.Invoke();
                    }

                    _playing = value;
                }
            }

            internal bool NeedPlay => _inLite && _playing;

            /// <summary>
            /// Rotation rate in degrees per second, read by Update.
            /// </summary>
            internal float Speed = 100;

            #endregion
        }
    }
}
