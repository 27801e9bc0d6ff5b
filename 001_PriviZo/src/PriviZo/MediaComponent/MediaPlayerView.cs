/*
 * Wraps a video player surface and its own control panel, and moves the player between an edit
 * layout, a windowed play layout and a full-screen layout. Init clones the panel under the shared
 * follow object and routes the panel's pointer events through this view, so Init has to run before
 * Start, which attaches the panel to this view's RectTransform. Two snapshots of the RectTransform
 * drive the moves. The raw snapshot is taken when leaving edit mode and restored by EnterEditMode
 * and ResetTransform. The window snapshot is taken by SwitchFullScreen and restored by
 * SwitchWindow. isFullScreen and _pptMode together decide whether Update shows the panel only when
 * the mouse is near the bottom of the screen.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using SmashPlayer;



namespace PriviZo.MediaComponent
{
    public class MediaPlayerView : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        #region 变量

        /// <summary>
        /// Found by child name in Awake; EnableDisplay toggles it against the loading text, and
        /// PlayerScreenProxy exposes it read-only.
        /// </summary>
        private EasyMovieUGUI PlayerScreen = null;
        /// <summary>
        /// Null until Init has cloned it. Update, OnDisable, OnDestroy and EnableCtrls test for
        /// null; the other callers expect it to exist.
        /// </summary>
        [HideInInspector] public UIMediaPlayerCtrlPanel PlayerPanel = null;
        private Text _txtInvalidHint;
        private Text _txtLoading;
        private Button _mediaPlayerPlayBtn_Playmode;

        /// <summary>
        /// Raw snapshot written by SetRawProperties. A zero size delta stands for "no snapshot
        /// yet", and EnterEditMode and ResetTransform test for it before restoring.
        /// </summary>
        private Vector2 _rawSizeDelta = Vector2.zero;
        private Vector3 _rawAnchorPos3D = Vector3.zero;
        /// <summary>
        /// Rotation part of the raw snapshot, held as Euler angles.
        /// </summary>
        public Vector3 rawRotation = Vector3.zero;
        private Vector3 _rawScale = Vector3.zero;

        /// <summary>
        /// Parent to return to when leaving full screen or entering edit mode; set only through
        /// SetRawParent.
        /// </summary>
        private Transform _rawParent = null;
        /// <summary>
        /// Full-screen canvas, looked up in Start and again in SwitchFullScreenEffect if it is
        /// still null.
        /// </summary>
        private RectTransform _videoCanvas;

        /// <summary>
        /// Window snapshot written by SetWindowProperties just before going full screen.
        /// SwitchWindow restores it and also treats a zero size delta as no snapshot; _windowPos is
        /// only logged.
        /// </summary>
        private Vector2 _windowSizeDelta = Vector2.zero;
        private Vector3 _windowAnchorPos3D = Vector3.zero;
        private Vector3 _windowRotation = Vector3.zero;
        private Vector3 _windowPos = Vector3.zero;
        private Vector3 _windowScale = Vector3.zero;

        /// <summary>
        /// Starts in play mode; EnterEditMode and LeaveEditMode flip it, and both Update and the
        /// centre play button depend on it.
        /// </summary>
        private PPT_MODE _pptMode = PPT_MODE.PLAY_MODE;

        /// <summary>
        /// Chooses DOTween transitions over duration seconds instead of instant ones, for both
        /// full-screen and window switches.
        /// </summary>
        public bool isSwitchEffect = false;
        public bool isFullScreen = false;

        /// <summary>
        /// Length in seconds of every DOTween transition in this class.
        /// </summary>
        private float duration = 1.0f;

        // 两个按钮一个面板的高度
        private float _playerPanelHeight = 70.0f;

        public RectTransform mediaRightPanel;    // 右侧的交互面板

        private bool _Awaking = false;

        #endregion

        #region UI刷新回调函数

        public delegate void OnMediaPlayerDisable();
        /// <summary>
        /// Invoked from OnDisable after the panel is hidden; the enable callback is invoked from
        /// OnEnable.
        /// </summary>
        public OnMediaPlayerDisable OnMediaPlayerDisableCallback;
        public delegate void OnMediaPlayerEnable();
        public OnMediaPlayerEnable OnMediaPlayerEnableCallback;

        /// <summary>
        /// Raised at the end of SwitchFullScreen, after the layout and panel have changed;
        /// OnSwitchWindow is raised likewise at the end of SwitchWindow.
        /// </summary>
        public UnityAction OnSwitchFullScreen;
        public UnityAction OnSwitchWindow;

        #endregion

        #region 鼠标事件回调函数

        /// <summary>
        /// Raised for pointer events on this view and on its control panel alike, so subscribers
        /// see the two areas as one.
        /// </summary>
        public delegate void OnPointerEventVideo(PointerEventData eventData);

        public OnPointerEventVideo onPointEnter; // 鼠标进入事件回调函数
        public OnPointerEventVideo onPointerExit; // 鼠标退出事件回调函数

        #endregion


        public EasyMovieUGUI PlayerScreenProxy
        {
            get { return PlayerScreen; }
        }

        void Awake()
        {
            _Awaking = true;
            // Lookups go by child name, so renaming MediaPlayerBg_new, InvalidHint or
            // MediaPlayerPlayBtn in the prefab breaks them. InvalidHint is searched under
            // PlayerScreen, so that search needs PlayerScreen to be found first.
            PlayerScreen = AppUtility.FindDeepChildComp<EasyMovieUGUI>(this.gameObject, "MediaPlayerBg_new");
            _txtInvalidHint = AppUtility.FindDeepChildComp<Text>(this.PlayerScreen.gameObject, "InvalidHint");
            // Unlike the deep searches, Find only looks at direct children, so MediaPlayerBgBorder
            // must sit directly under this object and Loading directly under it.
            var tmp = transform.Find("MediaPlayerBgBorder");
            _txtLoading = tmp.Find("Loading").GetComponent<Text>();
            _mediaPlayerPlayBtn_Playmode = AppUtility.FindDeepChildComp<Button>(this.gameObject, "MediaPlayerPlayBtn");

            // Starts with the video surface hidden and the loading text shown until
            // EnableDisplay(true) is called.
            EnableDisplay(false);
        }

        /// <summary>
        /// The panel is cloned from the MediaResources prefab, hidden, moved under the shared
        /// UIFollow object at unit scale, and its pointer events are routed through this view. If
        /// the prefab is null nothing is created and PlayerPanel stays null.
        /// </summary>
        public void Init(string prefCtrlPanelPath)
        {
            GameObject go = MediaResources.MEDIACONTROLPANELUI;
            if (go != null)
            {
                var goIns = GameObject.Instantiate(go);
                PlayerPanel = goIns.GetComponent<UIMediaPlayerCtrlPanel>();
                PlayerPanel.SetVisible(false);
                PlayerPanel.transform.SetParent(MediaResources.UIFollow.transform);
                PlayerPanel.transform.localScale = Vector3.one;
                // Unsubscribed in OnDestroy, which also destroys the panel, since the panel lives
                // outside this view's hierarchy.
                PlayerPanel.onPointEnter += OnPointerEnterPlayerPanel;
                PlayerPanel.onPointerExit += OnPointerExitPlayerPanel;
            }
        }

        // Use this for initialization
        void Start()
        {
            _Awaking = false;

            var go = MediaResources.FullScreenCanvas;
            _videoCanvas = go.GetComponent<RectTransform>();

            // Attaches the panel to this view's RectTransform so it tracks the player; Init must
            // already have created PlayerPanel.
            SetPlayerPanelStalk(true);

            if (_videoCanvas == null)
            {
                GameObject m = new GameObject();
            }
        }

        // Update is called once per frame
        void Update()
        {
            if (PlayerPanel == null)
                return;

            // AlwaysVisible overrides the mouse rule and is applied again every frame.
            if (PlayerPanel.AlwaysVisible)
            {
                PlayerPanel.SetVisible(true);
                return;
            }           

            // Only full-screen play mode changes visibility here. In windowed or edit mode the
            // panel keeps whatever state other calls gave it.
            if (_pptMode == PPT_MODE.PLAY_MODE)
            {
                if (isFullScreen)
                {
                    // Input.mousePosition counts pixels up from the bottom of the screen. With the
                    // 70-pixel panel height, a cursor at y 50 shows the panel and one at y 71
                    // hides it.
                    if (Input.mousePosition.y <= _playerPanelHeight)
                    {
                        PlayerPanel.SetVisible(true);
                    }
                    else
                    {
                        PlayerPanel.SetVisible(false);
                    }
                }
            }
        }

        /// <summary>
        /// The panel is a separate object under the follow canvas, so it is destroyed explicitly
        /// along with this view.
        /// </summary>
        void OnDestroy()
        {
            if (PlayerPanel != null)
            {
                PlayerPanel.onPointEnter -= OnPointerEnterPlayerPanel;
                PlayerPanel.onPointerExit -= OnPointerExitPlayerPanel;
                Destroy(PlayerPanel.gameObject);
                PlayerPanel = null;
            }
        }


        void OnEnable()
        {
            if (null != OnMediaPlayerEnableCallback)
                OnMediaPlayerEnableCallback();
        }

        void OnDisable()
        {
            // Hidden before the callback runs, so subscribers find the panel already gone.
            if (PlayerPanel != null)
                PlayerPanel.SetVisible(false);

            if (null != OnMediaPlayerDisableCallback)
                OnMediaPlayerDisableCallback();
        }

        #region 鼠标事件响应函数

        public void OnPointerEnter(PointerEventData eventData)
        {
            // 鼠标进入时，触发外部函数
            if (this.onPointEnter != null)
            {
                this.onPointEnter(eventData);
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            // 鼠标退出时，触发外部函数
            if (this.onPointerExit != null)
            {
                this.onPointerExit(eventData);
            }
        }

        /// <summary>
        /// Panel events reach the same onPointEnter and onPointerExit callbacks as the view's own,
        /// so moving from the video onto the panel raises an exit and an enter.
        /// </summary>
        private void OnPointerEnterPlayerPanel(PointerEventData eventData)
        {
 
            // 鼠标进入时，触发外部函数
            if (this.onPointEnter != null)
            {
                this.onPointEnter(eventData);
            }
        }

        private void OnPointerExitPlayerPanel(PointerEventData eventData)
        {
            // 鼠标退出时，触发外部函数
            if (this.onPointerExit != null)
            {
                this.onPointerExit(eventData);
            }
        }
        #endregion

        // 6.0播放内容的播放按钮，在此进行添加事件
        public void AddPlayBtnPlaymodeClickEvent(UnityAction callback)
        {
            // Does nothing if the centre play button was not found in Awake.
            if (_mediaPlayerPlayBtn_Playmode != null)
            {
                _mediaPlayerPlayBtn_Playmode.onClick.AddListener(callback);
            }
        }

        // Re-Parent
        public void SetParent(Transform parent)
        {
            this.transform.SetParent(parent);
        }

        public void SetChildrenTag(Transform trans, string tag)
        {
            if (trans.childCount > 0)
            {
                for (int i = 0; i < trans.childCount; i++)
                {
                    SetChildrenTag(trans.GetChild(i), tag);
                }
            }
        }

        /// <summary>
        /// With true the panel follows this view's RectTransform; with false it is detached.
        /// </summary>
        public void SetPlayerPanelStalk(bool stalk)
        {
            if (stalk)
            {
                this.PlayerPanel.StalkTo(GetComponent<RectTransform>());
            }
            else
            {
                this.PlayerPanel.StalkTo(null);
            }
        }


        /// <summary>
        /// Ignored until Init has created the panel; controlpanel is passed straight through.
        /// </summary>
        public void EnableCtrls(bool benable, bool controlpanel = true)
        {
            if (PlayerPanel != null)
 
                this.PlayerPanel.SetEnable(benable, controlpanel);
        }

        /// <summary>
        /// 无效界面
        /// </summary>
        public void EnterInvalidMode()
        {
            // Unity's implicit bool test treats a missing or destroyed Text as false.
            if (_txtInvalidHint)
            {
                _txtInvalidHint.gameObject.SetActive(true);
            }
            this.PlayerPanel.SetProgressDisable();
        }



        /// <summary>
        /// The surface and the loading text exclude each other: true shows the video and hides
        /// Loading, false does the reverse.
        /// </summary>
        public void EnableDisplay(bool benable)
        {
            PlayerScreen.gameObject.SetActive(benable);
            if (_txtLoading != null)
            {
                _txtLoading.gameObject.SetActive(!benable);
            }
        }

        public void SetBlurPlay(bool value)
        {
            if (PlayerScreen)
            {
                PlayerScreen.BlurEffect = value;
            }
        }

        /// <summary>
        /// This and the Add methods below only forward to the panel, so they need Init to have
        /// created it.
        /// </summary>
        public void AddPlayBtnClickEvent(UnityAction callback)
        {
            PlayerPanel.AddBtnPlayClickedEvent(callback);
        }

        public void AddPauseBtnClickEvent(UnityAction callback)
        {
            PlayerPanel.AddBtnPauseClickedEvent(callback);
        }

        public void AddSliderValChangedEvent(UIMediaPlayerCtrlPanel.ProgressChangedEvent callback)
        {
            PlayerPanel.AddSliderProgressValChangedEvent(callback);
        }

        public void AddVolSliderValChangedEvent(UnityAction<float> callback)
        {
            PlayerPanel.AddSliderVolumnValChangedEvent(callback);
        }

        public void AddVolSilderValChangeStart(UIMediaPlayerCtrlPanel.VideoVolumeEvent e)
        {
            PlayerPanel.onChangeVolumeStart += e;
        }

        public void AddVolSilderValChangeEnd(UIMediaPlayerCtrlPanel.VideoVolumeEvent e)
        {
            PlayerPanel.onChangeVolumeEnd += e;
        }

     
        public void AddFullScreenBtnClickEvent(UnityAction callback)
        {
            PlayerPanel.AddBtnFullScreenClickedEvent(callback);          
        }

        public void AddWindowBtnClickEvent(UnityAction callback)
        {
            PlayerPanel.AddBtnWindowPlayClickedEvent(callback);
        }

        private void SetSmallPlayPauseBtn(bool isPlayBtnShow)
        {
        }

        /// <summary>
        /// In play mode the centre play button appears only when stopped (psEnd) or paused. In edit
        /// mode it is always hidden.
        /// </summary>
        public void SetPlayBtnPlayModeVisible(PPT_MODE mode,PlayerState ps)
        {
            if (mode == PPT_MODE.PLAY_MODE)
                _mediaPlayerPlayBtn_Playmode.gameObject.SetActive(ps == PlayerState.psEnd || ps == PlayerState.psPause);
            else
                _mediaPlayerPlayBtn_Playmode.gameObject.SetActive(false);
        }

        /// <summary>
        /// 视频开始播放时，调用此函数（用于设置相关工具栏按钮的状态）
        /// </summary>
        public void OnPlay(PPT_MODE mode)
        {
            // Visibility is decided from the view's stored _pptMode; in PLAY_MODE, psPlaying hides
            // the centre button.
            PlayerPanel.SetState(PlayerState.psPlaying);
            SetPlayBtnPlayModeVisible(_pptMode, PlayerState.psPlaying);
        }

        /// <summary>
        /// 当视频暂停播放时，调用此函数（用于设置相关工具栏按钮的状态）
        /// </summary>
        public void OnPause(PPT_MODE mode)
        {
            PlayerPanel.SetState(PlayerState.psPause);
            SetPlayBtnPlayModeVisible(_pptMode, PlayerState.psPause);
        }

        public void OnStop(PPT_MODE mode)
        {
            // 重置到开始状态
            SetTimer(0);
            // Resets the timer and progress to zero without marking a user change and puts the
            // panel in paused state. It passes psEnd, so in play mode the centre play button
            // shows.
            SetProgress(0, false);
            PlayerPanel.SetState(PlayerState.psPause);
            SetPlayBtnPlayModeVisible(_pptMode, PlayerState.psEnd);
        }

        public void OnVolBtnClick()
        {
        }

        private void SetVolBtn(bool isVolShow)
        {
        }

        /// <summary>
        /// 音量值
        /// </summary>
        public void SetVol(float vol)
        {
            this.PlayerPanel.SetVol(vol);
        }

        public void RemoveVolEvent()
        {
            this.PlayerPanel.RemoveSliderVolumnValChangedEvent();
        }

        public void OnRecoverVol()
        {
            PlayerPanel.RecoverVol();
        }

        #region 进入与脱离编辑模式
        /// <summary>
        /// Leaves full screen without a tween and disables the full-screen button. When a raw
        /// snapshot exists, it snaps this view back under _rawParent with the recorded size,
        /// position, scale and rotation.
        /// </summary>
        public void EnterEditMode()
        {
            SetChildrenTag(transform, "Untagged");

            this.PlayerPanel.SecondsHide = 0f;

            this.isFullScreen = false;
            // 不处于全屏状态
            this.PlayerPanel.SetScreenMode(false);                      // 还原视频全屏/原始大小按钮
            PlayerPanel.SetCanFullScreen(false);                        // 禁止全屏按钮响应交互事件

            // 将当前区域进行缩放
            if (_rawSizeDelta != Vector2.zero)
            {
                // Snaps back at once, while ResetTransform tweens to the same snapshot.
                RectTransform rt = this.gameObject.GetComponent<RectTransform>();      // 加入面板（外框）
                rt.SetParent(_rawParent); 
                rt.sizeDelta = _rawSizeDelta;
                rt.anchoredPosition3D = _rawAnchorPos3D;
                rt.localScale = _rawScale;
                rt.localEulerAngles = rawRotation;
            }
            _pptMode = PPT_MODE.EDIT_MODE;
            // In edit mode SetPlayBtnPlayModeVisible hides the centre button whatever state is
            // passed.
            SetPlayBtnPlayModeVisible(_pptMode,PlayerState.psPause );    
        }

        public void LeaveEditMode(bool bctrlsvisiable)
        {
            PlayerPanel.SetVisible(false);
            SetChildrenTag(transform, "TagVedio");
            PlayerPanel.SetCanFullScreen(true);
            _pptMode = PPT_MODE.PLAY_MODE;
            // The layout the user left in edit mode becomes the new raw snapshot, which the next
            // EnterEditMode or ResetTransform returns to.
            SetRawProperties(this.gameObject);
            // Passes psPause, so the centre play button shows on entering play mode.
            SetPlayBtnPlayModeVisible(_pptMode,PlayerState.psPause);   
        }
        #endregion

        public void SetFullScreenMode(bool isFullScreen)
        {
            PlayerPanel.SetScreenMode(isFullScreen);
        }

        public void SetTimer(float val)
        {
            PlayerPanel.SetTimer(val);
        }

        public void SetDuration(float val)
        {
            PlayerPanel.SetTotalTime(val);
        }

        public void SetProgress(float val, bool byUser = false)
        {
            PlayerPanel.SetProgress(val, byUser);
        }

        #region 进入播放模式
        public void SetRawParent(Transform parent)
        {
            _rawParent = parent;
        }

        public void SetRawProperties(GameObject videoItem)
        {
            RectTransform rt = videoItem.GetComponent<RectTransform>();
            // Stores value copies of the current layout, so later moves of the item leave the
            // snapshot unchanged; an item with zero size leaves the snapshot looking absent to the
            // zero checks.
            _rawSizeDelta = new Vector2(rt.sizeDelta.x, rt.sizeDelta.y);
            _rawAnchorPos3D = new Vector3(rt.anchoredPosition3D.x, rt.anchoredPosition3D.y, rt.anchoredPosition3D.z);
            rawRotation = new Vector3(rt.localEulerAngles.x, rt.localEulerAngles.y, rt.localEulerAngles.z);
            _rawScale = rt.localScale;
        }

        /// <summary>
        /// Called only by SwitchFullScreen, before the item moves, so it captures this view's
        /// windowed layout.
        /// </summary>
        private void SetWindowProperties()
        {
            RectTransform rt = this.gameObject.GetComponent<RectTransform>();
            _windowSizeDelta = new Vector2(rt.sizeDelta.x, rt.sizeDelta.y);
            _windowPos = rt.localPosition;
            Debug.Log("_windowPos被赋值为" + _windowPos);

            _windowRotation = new Vector3(rt.localEulerAngles.x, rt.localEulerAngles.y, rt.localEulerAngles.z);
            _windowAnchorPos3D = new Vector3(rt.anchoredPosition3D.x, rt.anchoredPosition3D.y, rt.anchoredPosition3D.z);
            _windowScale = rt.localScale;
        }

        // 还原视频播放位置（显示3D内容）
        public void ResetTransform(GameObject videoItem)
        {
            if (videoItem != null)
            {
                RectTransform rt = videoItem.GetComponent<RectTransform>();
                // 将当前区域进行缩放
                if (rt != null)
                {
                    // The tween runs only when a raw snapshot was taken, that is when _rawSizeDelta
                    // is non-zero, matching EnterEditMode.
                    if (_rawSizeDelta != Vector2.zero)
                    {
                        // The four tweens run in parallel over duration seconds toward the raw
                        // snapshot.
                        rt.DOSizeDelta(_rawSizeDelta, this.duration);
                        rt.DOAnchorPos3D(_rawAnchorPos3D, this.duration);
                        rt.DOLocalRotate(rawRotation, this.duration);
                        rt.DOScale(_rawScale, this.duration);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Ignored if already full screen. Otherwise the window layout is recorded first, because
        /// both helpers reparent and resize the item, and SwitchWindow later restores the recorded
        /// values.
        /// </summary>
        public void SwitchFullScreen(GameObject videoItem)
        {
            if (isFullScreen)
            {           
                return;
            }


            SetWindowProperties();      //记录窗口视频播放器的参数

            if (isSwitchEffect)
            {
                SwitchFullScreenEffect(videoItem);
            }
            else
            {
                SwitchFullScreenNoEffect(videoItem);
            }

            // The panel is hidden after the switch; in full-screen play mode Update then shows it
            // again only when the mouse is near the bottom.
            PlayerPanel.SetScreenMode(true);

            PlayerPanel.SetVisible(false);
            if (null != OnSwitchFullScreen)
                OnSwitchFullScreen();


        }

        private void SwitchFullScreenEffect(GameObject videoItem)
        {
            if (!isFullScreen)
            {
                // 处于全屏模式
                isFullScreen = true;
                RectTransform rt = videoItem.GetComponent<RectTransform>();

                // Looks the canvas up again if Start has not set it.
                if (_videoCanvas == null)
                {
                    var go = MediaResources.FullScreenCanvas;
                    _videoCanvas = go.GetComponent<RectTransform>();
                }

                if (_videoCanvas != null)
                {
                    rt.SetParent(_videoCanvas.transform);
                }

                // Tweens to the canvas's sizeDelta, centred at anchored position zero with unit
                // scale and no rotation; for a 1920 by 1080 canvas the item ends at 1920 by 1080.
                rt.DOSizeDelta(new Vector2(_videoCanvas.sizeDelta.x, _videoCanvas.sizeDelta.y), this.duration);
                rt.DOAnchorPos3D(new Vector3(0, 0, 0), this.duration);
                rt.DOScale(Vector3.one, this.duration);
                rt.DOLocalRotate(new Vector3(0, 0, 0), this.duration);
            }
        }

        private void SwitchFullScreenNoEffect(GameObject videoItem)
        {
            if (!isFullScreen)
            {
                // 处于全屏模式
                isFullScreen = true;
                RectTransform rt = videoItem.GetComponent<RectTransform>();
                // There is no second lookup on this path, so it relies on Start having found
                // _videoCanvas.
                rt.SetParent(_videoCanvas.transform);
                rt.sizeDelta = new Vector2(_videoCanvas.sizeDelta.x, _videoCanvas.sizeDelta.y);
                rt.anchoredPosition3D = new Vector3(0, 0, 0);
                rt.localScale = Vector3.one;
                rt.localEulerAngles = new Vector3(0, 0, 0);
            }
        }

        /// <summary>
        /// Only clears the full-screen flag and button state, tweening rotation to zero when
        /// effects are on. Unlike SwitchWindow it neither reparents nor resizes.
        /// </summary>
        public void PlayInWindow(GameObject videoItem)
        {
            if (isSwitchEffect)
            {
                RectTransform rt = videoItem.GetComponent<RectTransform>();
                rt.DOLocalRotate(new Vector3(0, 0, 0), duration);
            }

            isFullScreen = false;
            PlayerPanel.SetScreenMode(false);
        }

        /// <summary>
        /// Both helpers do nothing unless the player is full screen, but the panel's screen mode
        /// and OnSwitchWindow are applied either way.
        /// </summary>
        public void SwitchWindow(GameObject videoItem)
        {
            if (isSwitchEffect)
            {
                SwitchWindowEffect(videoItem);
            }
            else
            {
                SwitchWindowNoEffect(videoItem);
            }

            PlayerPanel.SetScreenMode(false);

            if (null != OnSwitchWindow)
                OnSwitchWindow();
        }

        public void SwitchWindowEffect(GameObject videoItem)
        {
            if (isFullScreen)
            {
                // 处于播放模式
                isFullScreen = false;
                RectTransform trans = videoItem.GetComponent<RectTransform>();
                // Reparented at once, then tweened to the window snapshot, while the rotation is
                // set at once.
                trans.SetParent(_rawParent);

                if (_windowSizeDelta != Vector2.zero)
                {
                    trans.DOSizeDelta(_windowSizeDelta, this.duration);
                    trans.DOAnchorPos3D(_windowAnchorPos3D, this.duration);
                    trans.DOScale(_windowScale, this.duration);
                    // When reached through SwitchWindow, isSwitchEffect is true here, so the
                    // rotation resets to zero.
                    if (isSwitchEffect)
                    {
                        trans.localEulerAngles = new Vector3(0, 0, 0);
                    }
                    else
                    {
                        trans.localEulerAngles = _windowRotation;
                    }
                }
                PlayerPanel.SetScreenMode(false);
                PlayerPanel.SetVisible(true);
            }
        }

        public void SwitchWindowNoEffect(GameObject videoItem)
        {
            if (isFullScreen)
            {
                // 处于播放模式
                if (_rawParent != null)
                {
                    // Finishes any running tweens on this view's RectTransform first, so a pending
                    // full-screen tween cannot overwrite the instant restore. With a null
                    // _rawParent nothing changes and the player stays full screen.
                    GetComponent<RectTransform>().DOComplete();
                    isFullScreen = false;
                    RectTransform rt = videoItem.GetComponent<RectTransform>();
                    rt.SetParent(_rawParent);
                    // 将当前区域进行缩放
                    if (_windowSizeDelta != Vector2.zero)
                    {
                        Debug.Log("_windowSizeDelta=" + _windowSizeDelta);
                        Debug.Log("_windowPos=" + _windowPos);
                        rt.sizeDelta = _windowSizeDelta;
                        rt.anchoredPosition3D = _windowAnchorPos3D;
                        rt.localScale = _windowScale;
                        // Same rotation rule as SwitchWindowEffect: zero when effects are on,
                        // otherwise the recorded window rotation.
                        if (isSwitchEffect)
                        {
                            rt.localEulerAngles = new Vector3(0, 0, 0);
                        }
                        else
                        {
                            rt.localEulerAngles = _windowRotation;
                        }
                    }
                    PlayerPanel.SetScreenMode(false);
                    PlayerPanel.SetVisible(true);
                }
            }
        }

    }
}
