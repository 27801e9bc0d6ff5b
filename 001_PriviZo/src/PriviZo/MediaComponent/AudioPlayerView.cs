/*
 * Drives the on-screen player for one audio clip. Awake finds the buttons, sliders, texts and ten
 * volume-grid images by child name, and Init binds the view to an ItemAudio. Each Update then
 * polls that clip's play state and position to refresh the buttons, progress bar, time labels,
 * volume grid and collider. User input flows the other way: clicks call Play or Pause, progress
 * seeks turn the slider's 0-1 value into milliseconds, and volume changes go to the clip and out
 * through the start/end events. Update stays idle until one frame after Init, and module events
 * registered in Awake and removed in OnDestroy hide the panel or pause playback.
 */
#region

using DG.Tweening;
using PriviZo.Common;
using PriviZo.DataProvider.BaseData;
using PriviZo.DataProvider.Interface;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

#endregion

namespace PriviZo.MediaComponent
{
    /// <summary>
    /// Pointer enter and exit flags feed the deferred hide in WaitForHidePanel. The same GameObject
    /// serves as ControlPanel, so hiding the panel deactivates this whole view and stops its
    /// Update.
    /// </summary>
    public class AudioPlayerView : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        #region pubilc

        #endregion

        #region private

        #region start

        private Button btnPlay;
        private Button btnPause;
        private Slider progressSlider;
        private Text CurrentTimeText;
        private Text TotalTimeText;
        private Slider volumeSlider;
        private GameObject ControlPanel;
        private UnityEngine.UI.Text _textTitle;

        private ItemAudio currentItemAudio;

        /// <summary>
        /// Proxies the bound clip's volume. Before Init it reads 0 and drops writes.
        /// OnVolumeChanged stores the slider's 0-1 value here.
        /// </summary>
        private float Volume
        {
            get
            {
                if (currentItemAudio != null)
                {
                    return currentItemAudio.Volume;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                if (currentItemAudio != null)
                {
                    currentItemAudio.Volume = value;
                }
            }
        }

        /// <summary>
        /// Refreshed from the clip at the start of each Update. The progress bar only advances
        /// while this is playing.
        /// </summary>
        private ItemAudio.AudioPlayBackState currentState;

        /// <summary>
        /// Read once in Init. While it is 0, UpdateProgressBar re-queries it instead of dividing by
        /// it.
        /// </summary>
        private float TotalLength; //ms

        private float currentPosition; //ms

        #endregion

        #region update

        private bool isMute;

        /// <summary>
        /// Either this flag or isClickProgress freezes the progress bar and the playing-time label,
        /// so the user's slider position is not overwritten. UpdateWhenDrag shows the slider's time
        /// instead.
        /// </summary>
        private bool isDraging;

        private bool isClickProgress;

        #endregion

        #region anim

        private float controlPanelHeight;
        private float itemwidth;

        private float itemheight;
        /// <summary>
        /// Gates Update; InitSuccess sets it one frame after Init.
        /// </summary>
        private bool _hasInit = false;
        #endregion

        #region mouse event

        private float rawDistance = 1.0f;

        #endregion

        #region volume grid sign
        /// <summary>
        /// Volume before the current slider drag. It moves to the new value on release or on a
        /// silent update.
        /// </summary>
        private float _oldVolume = 0;
        private Vector2 _lastPanelSize = Vector2.zero;
        #endregion

        #region status

        /// <summary>
        /// Minimum width and height that OnSizeLimit enforces when a stalker resizes this view.
        /// </summary>
        private Vector2 _limitSize = new Vector2(300, 56);

        //当前鼠标是否在物体上
        private bool _isMouseEnter = false;

        //当前controlpanel是否显示
        private bool _isPanelShow = false;
        #endregion

        #region replay mark
        private bool _rePlay = false;
        #endregion

        #endregion

        #region Event
        public delegate void AudioVolumeEvent(float value);
        public event AudioVolumeEvent onChangeVolumeStart;
        public event AudioVolumeEvent onChangeVolumeEnd;
        #endregion

        #region unity msg

        #region awake

        public void Awake()
        {
            // Cached first because UpdateSize, UpdateBoxCollider and InitSuccess read it later.
            _rect = this.gameObject.GetComponent<RectTransform>();
            lastDeltaSize = _rect.sizeDelta;

            // Each name must match a child in this object's hierarchy.
            btnPlay = AppUtility.FindDeepChild(this.gameObject, "BtnPlayAudio").GetComponent<Button>();
            btnPause = AppUtility.FindDeepChild(this.gameObject, "BtnPauseAudio").GetComponent<Button>();
            progressSlider = AppUtility.FindDeepChild(this.gameObject, "ProgressSlider").GetComponent<Slider>();
            CurrentTimeText = AppUtility.FindDeepChild(this.gameObject, "AudioPlayerTimer").GetComponent<Text>();
            TotalTimeText = AppUtility.FindDeepChild(this.gameObject, "AudioLength").GetComponent<Text>();
            volumeSlider = AppUtility.FindDeepChild(this.gameObject, "VolumeSlider").GetComponent<Slider>();
            // The view itself is the control panel, so ShowControlPanel toggles this GameObject.
            ControlPanel = this.gameObject;
            _textTitle = AppUtility.FindDeepChild(this.gameObject, "Title").GetComponent<Text>();

            // The sprites are static, so every instance's Awake writes the same shared pair.
            VOLUME_BLACK = MediaResources.VOLUME_BLACK;
            VOLUME_LIGHT = MediaResources.VOLUME_LIGHT;

            _gobjVolumeGrid = AppUtility.FindDeepChild(this.gameObject, "VolumeGrid").gameObject;
            _volumeGridList = new List<Image>();
            string gridPreName = "grid";
            // Collects the ten images grid1 to grid10 in order. UpadateVolumePanel lights them
            // from index 0 upward.
            for (int i = 1; i <= 10; i++)
            {
                string gridName = gridPreName + i;
                var grid = AppUtility.FindDeepChild(_gobjVolumeGrid, gridName).GetComponent<Image>();
                _volumeGridList.Add(grid);
            }
            controlPanelHeight = ControlPanel.GetComponent<RectTransform>().sizeDelta.y;

            // Module listeners are registered here, before Init, and removed in OnDestroy.
            InitListener();
        }
        #endregion

        #region ctrl

        private void Update()
        {
            // Idle until InitSuccess has run, since the steps below dereference currentItemAudio.
            if (!_hasInit) return;
            // The state is polled first so that UpdateProgressBar acts on this frame's play state.
            UpdateState();
            UpdateProgressBar();
            UpdateTimer();
            UpdateWhenDrag();
            UpdateSize();
            UpadateVolumePanel();
            UpdateBoxCollider();
        }

        private void OnEnable()
        {
        }
        #endregion

        #region destroy

        #endregion

        #region other

        private Vector2 lastDeltaSize;
        private void UpdateSize()
        {
            if (lastDeltaSize != _rect.sizeDelta && _hasInit)
            {
                lastDeltaSize = _rect.sizeDelta;
            }
        }
        #endregion

        #endregion

        #region control

        /// <summary>
        /// Hiding is deferred one frame while this object is active, so a pointer that has just
        /// entered keeps the panel up.
        /// </summary>
        public void ShowControlPanel(bool isShow)
        {
            _isPanelShow = isShow;
            if (ControlPanel != null)
            {
                if (isShow)
                {
                    ControlPanel.SetActive(true);
                }
                else
                {
                    // Coroutines need an active object, so an inactive panel is hidden at once.
                    if (gameObject.activeSelf)
                    {
                        StartCoroutine(WaitForHidePanel());
                    }
                    else
                    {
                        ControlPanel.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Hides only if the pointer is still outside after the frame ends and no show came since.
        /// </summary>
        private IEnumerator WaitForHidePanel()
        {
            yield return new WaitForEndOfFrame();
            if (!_isMouseEnter && !_isPanelShow)
            {
                ControlPanel.SetActive(false);
            }
        }
        #endregion

        #region interface

        /// <summary>
        /// Binds the view to a clip and resets the UI to stopped with progress at 0. The volume
        /// slider is set before its listener is added below, so on the first call that assignment
        /// does not reach OnVolumeChanged.
        /// </summary>
        public void Init(ItemAudio itemAudio)
        {
            currentItemAudio = itemAudio;
            TotalLength = itemAudio.GetAudioLength();

            currentState = ItemAudio.AudioPlayBackState.stoped;

            //Audio volume abtained from server is within[0,1]
            SetVolumeSlider(itemAudio.Volume);
            Volume = itemAudio.Volume;
            _oldVolume = Volume;
            // Forcing the grid cache to 0 makes the next UpadateVolumePanel repaint for any
            // nonzero level.
            _lastVolume = 0;
            SetProgressSilder(0);
            isMute = false;
            isClickProgress = false;
            _textTitle.text = currentItemAudio.FileTitle;
            currentItemAudio.SetMediaVolume(Volume);
            if (btnPlay != null)
            {
                btnPlay.onClick.AddListener(OnBtnPlayClick);
            }

            if (btnPause != null)
            {
                btnPause.onClick.AddListener(OnBtnPauseClick);
            }

            if (volumeSlider != null)
            {
                volumeSlider.onValueChanged.AddListener(OnVolumeChanged);
                // These assignments replace any earlier down or up handlers on the slider rather
                // than adding to them.
                UIEventListen.Get(volumeSlider.gameObject).onDown = OnVolumeChangeStart;
                UIEventListen.Get(volumeSlider.gameObject).onUp = OnVolumeChangeEnd;
            }

            // The InitSuccess coroutine is handed to Task. Update stays off until it sets _hasInit
            // a frame later.
            Task.CreateTask(InitSuccess(), true);
        }

        /// <summary>
        /// Resizes the BoxCollider only when sizeDelta has changed since the last check. The
        /// Vector2 converts to a Vector3 with z = 0.
        /// </summary>
        private void UpdateBoxCollider()
        {
            if (_rect != null)
            {
                if (_rect.sizeDelta != _lastPanelSize)
                {
                    _lastPanelSize = _rect.sizeDelta;

                    BoxCollider c = GetComponent<BoxCollider>();
                    if (c != null)
                    {
                        c.size = _rect.sizeDelta;
                    }
                }
            }
        }

        private IEnumerator InitSuccess()
        {
            yield return new WaitForEndOfFrame();
            // Syncs the size cache so UpdateSize does not treat the first frame as a change.
            lastDeltaSize = _rect.sizeDelta;
            _hasInit = true;
        }
        private void UpdateTimer()
        {
            // Skipped while seeking so UpdateWhenDrag's preview time stays visible. The current
            // time only advances while playing, so a paused clip keeps its last value.
            if (!isDraging && !isClickProgress)
            {
                TotalTimeText.text = currentItemAudio.GetTotalTimeString();
                if (currentItemAudio.GetPlayState() == ItemAudio.AudioPlayBackState.playing)
                {
                    CurrentTimeText.text = currentItemAudio.GetCurrentTimeString();
                }
            }
        }

        private void UpdateProgressBar()
        {
            if (currentState == ItemAudio.AudioPlayBackState.playing && (!isDraging) && (!isClickProgress))
            {
                currentPosition = currentItemAudio.GetAudioPosition();

                // Position over length gives the 0-1 slider value, e.g. 50000 ms of 200000 ms
                // gives 0.25.
                if (TotalLength != 0)
                {
                    float persent = currentPosition / TotalLength;

                    SetProgressSilder(persent);
                }
                else
                {
                    TotalLength = currentItemAudio.GetAudioLength();
                }
            }
        }
        //update control state
        private void UpdateState()
        {
            // Polled every frame, so on the next Update the clip's reported state replaces the
            // button visibility set by the click handlers. Stopped and paused both show Play.
            currentState = currentItemAudio.GetPlayState();
            if(currentState == ItemAudio.AudioPlayBackState.stoped)
            {
                SetPlayBtn(true);
                SetPauseBtn(false);
            }
            if (currentState == ItemAudio.AudioPlayBackState.playing)
            {
                SetPlayBtn(false);
                SetPauseBtn(true);
            }
            else if (currentState == ItemAudio.AudioPlayBackState.paused)
            {
                SetPlayBtn(true);
                SetPauseBtn(false);
            }
        }

        /// <summary>
        /// called when audio file has been deleted.
        /// </summary>
        public void ResetUIState()
        {
            SetPlayBtn(true);
            SetPauseBtn(false);
            // currentState is not touched here; the next UpdateState re-reads it from the clip.
            CurrentTimeText.text = currentItemAudio.GetTimeString(0);
            SetProgressSilder(0);
        }

        public void OnBtnPlayClick() //play audio file
        {
            if (currentItemAudio != null)
            {
                SetPlayBtn(false);

                SetPauseBtn(true);

                currentItemAudio.Play();
            }
        }

        public void OnBtnPauseClick() //pause for a while
        {
            if (currentItemAudio != null)
            {
                SetPlayBtn(true);

                SetPauseBtn(false);

                currentItemAudio.Pause();
            }
        }

        private void SetPlayBtn(bool isShow)
        {
            btnPlay.gameObject.SetActive(isShow);
        }

        private void SetPauseBtn(bool isShow)
        {
            btnPause.gameObject.SetActive(isShow);
        }

        #region volume control

        private void OnBtnVolumeClick()
        {
            if (!isMute)
            {
                isMute = true;
                currentItemAudio.SetMediaVolume(0); //speaker is mute
                volumeSlider.value = 0; //volume = 0
            }
            else
            {
                isMute = false;
                currentItemAudio.SetMediaVolume(Volume);
                volumeSlider.value = Volume;
            }
        }

        /// <summary>
        /// Writes the new value into the clip's data and applies it to playback (SetMediaVolume takes the host's 0-10
        /// scale, the slider is 0-1).
        /// </summary>
        private void OnVolumeChanged(float value)
        {
            Volume = value;
            currentItemAudio.SetMediaVolume(value * 10f);
        }

        /// <summary>
        /// 当数据更新， 音量变化时，调用该方法刷新Slider值
        /// </summary>
        /// <param name="value"></param>
        public void SetVolumeSlider(float value)
        {
            // Setting a different value fires onValueChanged, so after Init this also reaches
            // OnVolumeChanged and the clip's playback volume.
            volumeSlider.value = value;
        }

        /// <summary>
        /// 当数据发生变化时，调用该方法自动更新Slider值
        /// </summary>
        /// <param name="value"></param>
        public void SetVolumeSliderWithoutListener(float value)
        {
            // The listener is detached around the assignment so the clip's playback volume is not
            // re-applied. Volume and _oldVolume are updated directly instead.
            volumeSlider.onValueChanged.RemoveListener(OnVolumeChanged);
            volumeSlider.value = value;
            Volume = value;
            _oldVolume = value;
            volumeSlider.onValueChanged.AddListener(OnVolumeChanged);
        }

        /// <summary>
        /// Subscribers get the value from before the drag; onChangeVolumeEnd later reports the new
        /// one, so together they give the before and after of one drag.
        /// </summary>
        public void OnVolumeChangeStart(PointerEventData eventData)
        {
            if (onChangeVolumeStart != null)
            {
                onChangeVolumeStart(_oldVolume);
            }
        }

        public void OnVolumeChangeEnd(PointerEventData eventData)
        {
            var newVal = volumeSlider.value;
            _oldVolume = newVal;
            if (onChangeVolumeEnd != null)
            {
                onChangeVolumeEnd(newVal); }
        }

        #endregion

        #region progress control

        private void SetProgressSilder(float value)
        {
            progressSlider.value = value;
        }

        public void ClickDownProgress()
        {
            isClickProgress = true;
        }

        public void ClickUpProgress()
        {
            // Seek target in ms: 0.25 on a 200000 ms clip gives 50000. The flag is cleared after
            // seeking so the progress bar resumes from the new position.
            currentPosition = progressSlider.value * TotalLength;
            currentItemAudio.SetAudioPosition(currentPosition);
            isClickProgress = false;
        }

        public void BenginDrag()
        {
            isDraging = true;
        }

        private void UpdateWhenDrag()
        {
            if (isDraging || isClickProgress)
            {
                // The preview label uses the slider value times the length in seconds, e.g. 0.25 *
                // 200000 / 1000 = 50.
                string timerStr = currentItemAudio.GetTimeString((progressSlider.value) * (TotalLength / 1000.0f));
                CurrentTimeText.text = timerStr;
            }
        }

        public void EndDrag()
        {
            // Same conversion as ClickUpProgress, but the cast to long drops any fractional
            // millisecond.
            currentPosition =(long)(progressSlider.value*TotalLength);
            currentItemAudio.SetAudioPosition(currentPosition);
            isDraging = false;
        }
        #endregion

        public void onPlayingFinished()
        {
            SetProgressSilder(0);
            CurrentTimeText.text = currentItemAudio.GetTimeString(0);
            SetPlayBtn(true);
            SetPauseBtn(false);
        }

        /// <summary>
        /// Returns false when no play button was found.
        /// </summary>
        public bool GetPlayButtonActive()
        {
            if (btnPlay != null)
            {
                return btnPlay.gameObject.activeSelf;
            }

            return false;
        }
        #region volumegrid

        private GameObject _gobjVolumeGrid;
        private List<Image> _volumeGridList;
        private int _lastVolume = 0;
        private static Sprite VOLUME_BLACK = null;
        private static Sprite VOLUME_LIGHT = null;
        private void UpadateVolumePanel()
        {
            // Adding 0.4 before truncating rounds up from .6: 0.55 gives 5.9, so five cells light;
            // 0.57 gives 6.1, so six light; 1.0 gives 10.4, so all ten light. The grid is
            // repainted only when this count changes.
            int curVolume = (int)(10 * Volume + 0.4f);
            if (curVolume != _lastVolume)
            {
                for (int i = 0; i < _volumeGridList.Count; i++)
                {
                    if (i < curVolume)
                    {
                        _volumeGridList[i].sprite = VOLUME_LIGHT;
                    }
                    else
                    {
                        _volumeGridList[i].sprite = VOLUME_BLACK;
                    }
                }
                _lastVolume = curVolume;
            }
        }
        #endregion

        #region ui stalk
        RectTransform _rect;

        /// <summary>
        /// Points the UIStalkers component at rtf. With a non-null target it also hands over this
        /// rect and OnSizeLimit as the size callback. Nothing happens without the component.
        /// </summary>
        public void StalkTo(RectTransform rtf)
        {
            UIStalkers uis = GetComponent<UIStalkers>();
            if (uis != null)
            {
                uis.tracked = rtf;
                if (rtf)
                {
                    uis.stalkerRect = GetComponent<RectTransform>();
                    uis.OnSetStalkerRectSizeDelta = OnSizeLimit;
                }
            }
        }
        /// <summary>
        /// Raises each axis to at least _limitSize, e.g. (250, 80) becomes (300, 80). Larger sizes
        /// pass through unchanged.
        /// </summary>
        public Vector2 OnSizeLimit(Vector2 sizeDelta)
        {
            Vector2 nsize = Vector2.zero;
            nsize.x = Mathf.Max(_limitSize.x, sizeDelta.x);
            nsize.y = Mathf.Max(_limitSize.y, sizeDelta.y);
            return nsize;
        }


        #endregion

        #region event listen

        //不监听 点击面板外面（切换模式时不需要监听该事件，面板直接隐藏） 
        private void InitListener()
        {
            MediaModule.Instance.OnFileSwitchCurrentPage.AddListener(HideControlPanel);                  //监听切换页面
            MediaModule.Instance.OnPlayModelChangePage.AddListener(HideControlPanel);                    //监听切换模式
            MediaModule.Instance.OnApplicationFreeze.AddListener(OnApplicationFreeze);        //监听应用程序失去焦点
            MediaModule.Instance.OnWinWindowBeginDragHandler.AddListener(OnWinWindowBeginDragHandler);
            MediaModule.Instance.OnWinWindowEndDragHandler.AddListener(OnWinWindowEndDragHandler);
        }

        //移除事件监听
        private void RemoveListener()
        {
            MediaModule.Instance.OnFileSwitchCurrentPage.RemoveListener(HideControlPanel);
            MediaModule.Instance.OnPlayModelChangePage.RemoveListener(HideControlPanel);
            MediaModule.Instance.OnApplicationFreeze.RemoveListener(OnApplicationFreeze);
            MediaModule.Instance.OnWinWindowBeginDragHandler.RemoveListener(OnWinWindowBeginDragHandler);
            MediaModule.Instance.OnWinWindowEndDragHandler.RemoveListener(OnWinWindowEndDragHandler);
        }


        /// <summary>
        /// Pauses through the same path as the Pause button, so the buttons are updated too.
        /// </summary>
        private void OnApplicationFreeze()
        {
            if (currentState == ItemAudio.AudioPlayBackState.playing)
            {
                OnBtnPauseClick();
            }
        }

        private void OnWinWindowEndDragHandler()
        {
            _rePlay = currentState == ItemAudio.AudioPlayBackState.playing;
            if (_rePlay) OnBtnPauseClick();
        }

        private void OnWinWindowBeginDragHandler()
        {
            if (_rePlay) OnBtnPlayClick();
            _rePlay = false;
        }

        private void HideControlPanel()
        {
            ShowControlPanel(false);
        }


        private void Instance_OnFileSwitchCurrentPage()
        {
            ShowControlPanel(false);
        }


        private void OnDestroy()
        {
            RemoveListener();
        }
        #endregion

        #region 鼠标进入监听

        private void OnPlayModelChangePage(int origin, int current)
        {
            ShowControlPanel(false);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            _isMouseEnter = true;
        }

        /// <summary>
        /// Hides the panel on exit unless the clip's root object is in the module's current
        /// selection, which keeps a selected item's controls up.
        /// </summary>
        public void OnPointerExit(PointerEventData eventData)
        {
            _isMouseEnter = false;
            if ((MediaModule.Instance.CurrentSelectedObjList != null)
          && (currentItemAudio.Root != null)
          && (MediaModule.Instance.CurrentSelectedObjList.Contains(currentItemAudio.Root)))
            {
            }
            else
                ShowControlPanel(false);
        }

        #endregion

        #endregion
    }
}
