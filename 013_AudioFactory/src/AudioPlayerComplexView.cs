/*
 * Builds the full player UI: play and pause buttons, a seek slider with a time tooltip, elapsed
 * and total time labels, and a pop-up volume panel with a mute toggle and a level slider. SetUp
 * finds children by fixed names and wires them to the view's actions, which the presenter forwards
 * to the proxy. Status and progress callbacks coming back from the proxy redraw the buttons and
 * labels. Seek input goes through a slider wrapper, so hover and drag drive both the tooltip and
 * seeking. SetUp must run before a presenter is assigned, because PresenterChanged writes to the
 * fields that SetUp fills.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

namespace AudioFactory
{
    /// <summary>
    /// 音频播放器复杂样式 --  视图
    /// </summary>
    internal class AudioPlayerComplexView : AudioPlayerView
    {
        #region Unity Component

        private Button _playButton;
        private Button _pauseButton;
        private Slider _progress;
        private Text _title;
        private Text _currentTime;
        private Text _totalTime;
        private Button _volumeButton;
        private Transform _volumeGroup;
        private Toggle _volumeToggle;
        private Image _volumeCloseImage;
        private Slider _volumeSlider;

        #endregion

       
        
        /// <summary>
        /// Tooltip above the seek bar that shows the time at the hovered or dragged position.
        /// </summary>
        private Toast _toast;

        private UguiSliderWrapper _sliderWrapper;
        
        public override void SetUp(GameObject root)
        {
            // A null or destroyed root leaves the view unwired.
            if (!root)
            {
                return;
            }
            
            base.SetUp(root);
            
            //-------------
            // Unity Event
            //-------------
            var playPanel = root.transform.Find("PlayPanel");

            // 播放按钮
            _playButton = playPanel.Find("PlayButton").GetComponent<Button>();
            _playButton.onClick.AddListener(OnPlay);

            // 暂停按钮
            _pauseButton = playPanel.Find("PauseButton").GetComponent<Button>();
            _pauseButton.onClick.AddListener(PauseClick);
            
            var infoPanel = root.transform.Find("InfoPanel");

            // 进度
            _progress = infoPanel.Find("Progress").GetComponent<Slider>();
            _progress.gameObject.AddComponent<EmptyForRaycast>();
            
            // 标题
            _title = infoPanel.Find("Title").GetComponent<Text>();

            // 当前时间
            _currentTime = infoPanel.Find("CurrentTime").GetComponent<Text>();

            // 总时间
            _totalTime = infoPanel.Find("TotalTime").GetComponent<Text>();

            var volumePanel = root.transform.Find("VolumePanel");

            // 音量开关
            _volumeButton = volumePanel.Find("VolumeButton").GetComponent<Button>();
            _volumeButton.onClick.AddListener(OnVolumeButtonClick);

            // 声量
            _volumeGroup = volumePanel.Find("Volume");

            // 声量开关
            _volumeToggle = _volumeGroup.Find("VolumeToggle").GetComponent<Toggle>();
            _volumeToggle.onValueChanged.AddListener(VolumenOpen);

            // 声量开关图片
            _volumeCloseImage = _volumeToggle.transform.Find("VolumeClose").GetComponent<Image>();

            // 声量调节
            _volumeSlider = _volumeGroup.Find ("Progressbar").GetComponent<Slider>();
            _volumeSlider.onValueChanged.AddListener(VolumeChanged);

            //  提示
            _toast = new Toast(root.transform.Find("Toast").gameObject);

            //===============
            _sliderWrapper = new UguiSliderWrapper(_progress);
            // The bar starts at zero before any file is loaded.
            _sliderWrapper.SetValue(0);
            
            _sliderWrapper.OnHover += ShowToast;
            // Moving the pointer off the bar hides the tooltip.
            _sliderWrapper.OnPointExit += _toast.Cancel;

            // Dragging seeks continuously: every drag step updates the tooltip and sets the
            // proxy's progress.
            _sliderWrapper.OnDrag += (f) =>
            {
                ShowToast(f);
                ProgressChanged(f);
            };

            // On release, the tooltip stays only if the pointer is still over the bar. The final
            // value is sent once more so the last position takes effect.
            _sliderWrapper.OnDragEnd += (f) =>
            {
                if (!_sliderWrapper.IsHover)
                {
                    _toast.Cancel();
                }
                ProgressChanged(f);
            };
            //===============
        }

        public override void Release()
        {
            base.Release();
            
            _toast.Release();
        }

        void PauseClick()
        {
            PauseEvent?.Invoke();
        }
        
        void ProgressChanged(float value)
        {
            ProgressChangedEvent?.Invoke(value);
        }
        
        private void OnVolumeButtonClick()
        {
            // Shows and hides the panel by scale instead of SetActive, so the panel stays active.
            // Update collapses it to scale zero when a press lands outside it.
            _volumeGroup.transform.localScale = _volumeGroup.transform.localScale == Vector3.zero
                ? Vector3.one
                : Vector3.zero;
        }
        
        private void VolumeChanged(float value)
        {
            VolumeChangedEvent?.Invoke(value);
        }

        private void VolumenOpen(bool isOpen)
        {
            _volumeCloseImage.enabled = !isOpen;
            _volumeSlider.interactable = isOpen;
            // Muting writes 0 to the proxy but leaves the slider value alone, so unmuting restores
            // the old level. For example, with the slider at 0.6, off gives 0 and on gives 0.6.
            // This writes to the proxy directly rather than going through VolumeChangedEvent.
            Presenter.Proxy.Volume = isOpen ? _volumeSlider.value : 0;
        }

        /// <summary>
        /// A new file shows the play button again and seeks back to the start. The title is read
        /// from the proxy's path.
        /// </summary>
        public override void OnFilePathChanged(string path)
        {
            _title.text = GetTitle();
            _playButton.gameObject.SetActive(true);
            _pauseButton.gameObject.SetActive(false);
            
            Presenter.Proxy.Progress = 0;
        }

        protected override void PresenterChanged(IAudioPlayerPresenter presenter)
        {
            if (presenter == null)
            {
                return;
            }
            _title.text = GetTitle();
            // Replays the current status so that a view attached during playback shows the right
            // buttons and times.
            OnPlayStausChanged(presenter.Proxy.PlayStatus);
        }

        /// <summary>
        /// Null changes nothing. Error disables seeking until a later Ready turns it back on.
        /// Loading hides the play button behind the loading block.
        /// </summary>
        public override void OnPlayStausChanged(PlayStatus status)
        {
            switch (status)
            {
                case PlayStatus.Null:
                    break;
                case PlayStatus.Playing:
                    _playButton.gameObject.SetActive(false);
                    _pauseButton.gameObject.SetActive(true);
                    UpdateProgress(Presenter.Proxy.Progress, Presenter.Proxy.Length);
                    break;
                case PlayStatus.Pause:
                case PlayStatus.Stop:
                    _playButton.gameObject.SetActive(true);
                    _pauseButton.gameObject.SetActive(false);
                    UpdateProgress(Presenter.Proxy.Progress, Presenter.Proxy.Length);
                    break;
                case PlayStatus.Error:
                    _title.text = PlayFail;
                    _currentTime.text = NoTime;
                    _totalTime.text = NoTime;
                    _progress.value = 0;
                    _progress.interactable = false;
                    SetLoadingBlock(false);
                    break;
                case PlayStatus.Ready:
                    _title.text = GetTitle();
                    UpdateProgress(Presenter.Proxy.Progress, Presenter.Proxy.Length);
                    _progress.interactable = true;
                    SetLoadingBlock(false);
                    break;
                case PlayStatus.Loading:
                    _title.text = Waiting;
                    _currentTime.text = NoTime;
                    _totalTime.text = NoTime;
                    SetLoadingBlock(true);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("status", status, null);
            }
        }

        public override void OnProgressChanged(float progress)
        {
            UpdateProgress(progress, Presenter.Proxy.Length);
        }

        public override void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                // Any left-button press that does not hit the volume panel collapses it.
                if (!UiRaycastHelper.IsHitUi(_volumeGroup.gameObject))
                {
                    _volumeGroup.transform.localScale = Vector3.zero;
                }
            }
        }

        #region Help Method

        protected override GameObject GetLoadingTarget()
        {
            return _playButton.gameObject;
        }

        /// <summary>
        /// Elapsed time is the progress fraction times the length. For example, 0.25 of 200 s shows
        /// 00:50 and 03:20.
        /// </summary>
        private void UpdateProgress(float progress, float length)
        {
            _currentTime.text = TimeFormat(progress * length);
            _totalTime.text = TimeFormat(length);
            _progress.value = progress;
        }

        private void ShowToast(float v)
        {
            var oldPos = _toast.Target.transform.localPosition;
            var area = ((RectTransform) _progress.transform).rect.size.x;
            // The tooltip's x offset is the bar width times (v − 0.5). For example, on a bar 300
            // wide, v = 0.8 gives x = 90 and v = 0.5 gives 0.
            _toast.Target.transform.localPosition = new Vector3(area * (v - 0.5f), oldPos.y, 0);

            // The tooltip text is v times the track length. For example, 0.8 of 150 s reads 02:00.
            var second = v * Presenter.Proxy.Length;
            
            var content = TimeFormat(second);

            _toast.ShowText(content);
        }

        #endregion
    }
}
