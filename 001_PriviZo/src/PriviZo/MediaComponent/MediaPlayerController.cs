/*
 * Wraps one video item on a slide. It builds a control UI from a resource, moves the player object
 * inside it under a shared "VideoPlayerList" root and hooks player, UI and module events. It also
 * mirrors the settings held in a MediaCtrlInfo into the player, the view and the saved item data.
 * Create must run first, because the setters and most methods dereference the view, the player and
 * the info object it sets up. Playback requests pass through DoMediaControl to OnPlay, OnPause and
 * OnStop, with an edit/play mode field deciding when snapshots are taken and which clicks reveal
 * the control panel. A static list of all created controllers lets module-wide freeze and
 * window-drag events pause every playing instance, and resume the paused ones when a drag ends.
 */
using Common;
using DataProvider;
using ND.PPT.MediaPlayer;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using PriviZo;
using PriviZo.MediaComponent;
using PriviZo.Common;
using System;

namespace PriviZo.MediaComponent
{
    public class MediaPlayerController
    {
        /// <summary>
        /// Starts in edit mode and is switched by EnterEditMode and LeaveEditMode; it gates
        /// snapshots (none in play mode), Escape handling, click-to-show-panel and the two
        /// selection handlers.
        /// </summary>
        private PPT_MODE _pptmode = PPT_MODE.EDIT_MODE; //播放器当前模式
        private float rawDistance = 1.0f; //原始的到摄像机的距离
        /// <summary>
        /// Player component taken from the "NDPPTMediaPlayer" child of the view by
        /// CreateMediaPlayerCtrl and nulled by ReleaseMediaPlayer; RewindAfterEnding, CurState and
        /// several helpers dereference it directly, so they are only usable while a player exists.
        /// </summary>
        private ND.PPT.MediaPlayer.IMediaPlayerCtrl _newMediaPlayer = null;
        private MediaPlayerView _mediaplayerview = null;
        /// <summary>
        /// Saved item data that every SaveDataToItem call writes into; it is assigned in Create
        /// only after the view and player are built.
        /// </summary>
        private ItemDataVideo _itemData = null;
        private ItemVideo _itemVideoInst = null;
        /// <summary>
        /// Created anew in each Create call and filled from _itemData by SetPlayerFromData; nearly
        /// all properties read or write through it.
        /// </summary>
        private MediaCtrlInfo _mediaCtrlInfo = null;
        /// <summary>
        /// Starts true, so CreateMediaPlayerView, which runs before any movie info arrives, always
        /// takes the branch that registers the play, pause, seek and volume handlers;
        /// OnMovieInfoReady may later set it false.
        /// </summary>
        private bool _isValidVideo = true;
        /// <summary>
        /// Set by the first movie-ready callback; until then SetVideoSize, OnSelectedListChanged
        /// and the player Stop call in OnStop do nothing.
        /// </summary>
        private bool _infoReady = false;
        /// <summary>
        /// Makes the body of OnMovieInfoReady run once per controller even if the ready event fires
        /// again.
        /// </summary>
        private bool _infoInited = false;
        /// <summary>
        /// Random GUID string made in each Create call; Release combines it with the temp directory
        /// path and then clears it.
        /// </summary>
        private string _curVideoGUID = string.Empty;
        /// <summary>
        /// Held only in this field, not in MediaCtrlInfo, so unlike the other settings it is never
        /// written to the item data; CheckEndPlayMode and both button handlers read it.
        /// </summary>
        private PLAYING_SETTING _endsetting; //播完后行为
        //检查是否为正在编辑中的播放器检查
        private bool _isEditing = false;
        public string prefPlayerViewPath = "Prefabs/MediaPlayer/MediaPlayer_UI";
        /// <summary>
        /// Passed to the view's Init in CreateMediaPlayerView; the second Create overload replaces
        /// this and the neighbouring paths when given non-empty values.
        /// </summary>
        public string prefPlayerControllerPath = "Prefabs/MediaPlayer/MediaPlayerCtrlPanel_UI";
        public string prefPlayerPath = "Prefabs/MediaPlayer/NDPPTMediaPlayer";
        /// <summary>
        /// Volume reported at the start of a volume-slider drag, recorded by OnStartChangeVol.
        /// </summary>
        private float _oldvalue = 0;

        #region property with mediaplayer
        public MediaPlayerView MediaPlayerView
        {
            get { return _mediaplayerview; }
        }



        /// <summary>
        /// Mute-play, first-frame and end-frame behaviour of the item; the getter and setter both
        /// require Create to have run.
        /// </summary>
        public MEDIA_MODE MediaMode
        {
            get { return _mediaCtrlInfo.mediaMode; }
            set
            {
                // 边-》正常情况下；正-》边情况下；
                if (_mediaCtrlInfo.mediaMode == MEDIA_MODE.PLAY_WITHOUTAUDIO)
                    if (_mediaCtrlInfo.mediaMode != value)
                        _mediaplayerview.OnRecoverVol();  //注意，如果恢复了原来的音量，next状态仍旧保持静音状态
                // Stored and saved before the validity check, so an invalid video still records
                // the chosen mode but gets no view or playback change.
                _mediaCtrlInfo.mediaMode = value;
                _mediaCtrlInfo.SaveDataToItem(_itemData);

                if (!_isValidVideo) return;

                // Applies blur and, for muted play, volume 0 to the view, and schedules a snapshot
                // when in edit mode.
                CheckMediaMode();

                // 当模式修改为静音模式时，开始播放
                if (_mediaCtrlInfo.mediaMode == MEDIA_MODE.PLAY_WITHOUTAUDIO)
                {
                    // Switching to muted play starts playback at once; DoMediaControl drops the
                    // request if the player is already playing.
                    DoMediaControl(ND.PPT.MediaPlayer.MediaPlayStates.Play);
                }
                else //幻灯片页面插入视频后，视频无针自动播放；解决方法：在取消静音时，动态将视频停止播放；
                {
                    // Every other mode stops playback, e.g. turning mute-play off while a clip
                    // runs returns it to Stop.
                    DoMediaControl(ND.PPT.MediaPlayer.MediaPlayStates.Stop);
                }
            }
        }

        public PLAYING_MODE PlayingMode
        {
            get { return _mediaCtrlInfo.PlayingMode; }
            set
            {
                // Only the info object changes; unlike its neighbours this setter does not call
                // SaveDataToItem.
                _mediaCtrlInfo.PlayingMode = value; ;
            }
        }

        public PLAYING_SETTING StartSetting
        {
            get { return _mediaCtrlInfo.StartSetting; }
            set
            {
                // Takes effect when PrePlay calls CheckStartPlayMode, not at the moment it is set.
                _mediaCtrlInfo.StartSetting = value;
                _mediaCtrlInfo.SaveDataToItem(_itemData);
            }
        }

        public PLAYING_SETTING EndSetting
        {
            get { return _endsetting; }
            set { _endsetting = value; }
        }

        public bool bCtrlsHide
        {
            get { return _mediaCtrlInfo.bCtrlsHide; }
            set
            {
                // Saved, then applied through CheckCtrlsVisible with its default controlpanel
                // argument of true.
                _mediaCtrlInfo.bCtrlsHide = value;
                _mediaCtrlInfo.SaveDataToItem(_itemData);
                CheckCtrlsVisible();
            }
        }

        public bool bLoop
        {
            get { return _mediaCtrlInfo.bLoop; }
            set
            {
                // CheckLoop copies the flag to the player's Isloop, and OnMovieEnd reads it to
                // decide whether the view switches to its paused look.
                _mediaCtrlInfo.bLoop = value;
                _mediaCtrlInfo.SaveDataToItem(_itemData);
                CheckLoop();
            }
        }

        public bool IsSwitchEffect
        {
            get { return _mediaCtrlInfo.IsSwitchEffect; }
            set
            {
                // Pushed to the view immediately; CheckSwitchEffect re-applies the saved value
                // during PrePlay.
                _mediaCtrlInfo.IsSwitchEffect = value;
                _mediaplayerview.isSwitchEffect = value;
                _mediaCtrlInfo.SaveDataToItem(_itemData);
            }
        }

        /// <summary>
        /// 0-全屏 1-窗口
        /// </summary>
        public int FullScreenMode
        {
            get { return _mediaCtrlInfo.FullScreenMode; }
            set
            {
                // Only stored here; CheckFullScreen during PrePlay maps 0 to full screen and 1 to
                // windowed play, and any other value only clears the view's full-screen flag.
                _mediaCtrlInfo.FullScreenMode = value;
                _mediaCtrlInfo.SaveDataToItem(_itemData);
            }
        }

        /// <summary>
        /// Stored value as shown on the volume slider; the player receives it divided by ten, e.g.
        /// stored 7 becomes player volume 0.7.
        /// </summary>
        public float Volumn
        {
            get
            {
                return _mediaCtrlInfo.volumn;
            }
            set
            {
                _mediaCtrlInfo.volumn = value;
                _mediaCtrlInfo.SaveDataToItem(_itemData);
            }
        }

        public bool RewindAfterEnding
        {
            get
            {
                return _mediaCtrlInfo.bRewindAfterEnding;
            }
            set
            {
                // Stored inverted on the player: true means rewind at the end, so the player is
                // told not to stay on the last frame.
                _mediaCtrlInfo.bRewindAfterEnding = value;
                _newMediaPlayer.stayInCurrentFrameWhenPlayBackEnds = !value; //true=play done stay
                _mediaCtrlInfo.SaveDataToItem(_itemData);
            }
        }

        public ND.PPT.MediaPlayer.MediaPlayStates CurState
        {
            // Read straight from the player, so it needs a live player.
            get { return _newMediaPlayer.CurrentStates; }
        }
        #endregion

        #region interface
        /// <summary>
        /// Build order matters: the view is created first because it holds the player child, then
        /// CreateMediaPlayerCtrl moves that child out and registers it, then player events are
        /// hooked and the file loaded, and only then is the saved data applied. The view is sized
        /// from data.Width and data.Height.
        /// </summary>
        public Transform Create(ItemDataVideo data, ItemVideo iteminst, float pgwidth, float pgheight, Transform parent)
        {
            _itemVideoInst = iteminst;
            _mediaCtrlInfo = new MediaCtrlInfo();

            Transform transPlayerView = null;

            transPlayerView = transPlayerView = CreateMediaPlayerView(data.Width, data.Height, parent);

            CreateMediaPlayerCtrl(transPlayerView);

            // Default of rewinding at the end; SetPlayerFromData overwrites it from the saved
            // bRewindAfterEnding.
            _newMediaPlayer.stayInCurrentFrameWhenPlayBackEnds = false;

            SetEasyMoviePlayer(data, transPlayerView);

            // Fresh identity for this controller's temporary files, cleared again in Release.
            _curVideoGUID = Guid.NewGuid().ToString();

            float dis = Vector3.Distance(Camera.main.transform.position, _mediaplayerview.transform.position);

            // Module-wide gizmo and keyboard listeners; Release removes the same three.
            MediaModule.Instance.OnCustomGizmoOprateStartEvent.AddListener(OnGizmoOprateStart);
            MediaModule.Instance.OnCustomGizmoOprateEndEvent.AddListener(OnGizmoOprateEnd);
            MediaModule.Instance.OnKeyBoardEvent.AddListener(OnVideoShortCut);

            // SetPlayerFromData does nothing while _itemData is null, so this assignment must come
            // before it.
            _itemData = data;
            SetPlayerFromData();

            // Pushes the saved volume into the view's volume control.
            _mediaplayerview.SetVol(Volumn);
            return transPlayerView;
        }

        /// <summary>
        /// Same build sequence as the other overload, after replacing each prefab path whose
        /// argument is non-empty; null or empty arguments keep the defaults. It skips the explicit
        /// rewind default, which SetPlayerFromData sets anyway.
        /// </summary>
        public Transform Create(ItemDataVideo data, ItemVideo iteminst, string prefviewpath, string prefcontrollerpath, string prefplayerpath, Transform parent)
        {
            if (!string.IsNullOrEmpty(prefviewpath))
            {
                prefPlayerViewPath = prefviewpath;
            }

            if (!string.IsNullOrEmpty(prefcontrollerpath))
            {
                prefPlayerControllerPath = prefcontrollerpath;
            }

            if (!string.IsNullOrEmpty(prefplayerpath))
            {
                prefPlayerPath = prefplayerpath;
            }

            _itemVideoInst = iteminst;
            _mediaCtrlInfo = new MediaCtrlInfo();

            Transform transPlayerView = null;

            transPlayerView = transPlayerView = CreateMediaPlayerView(data.Width, data.Height, parent);

            CreateMediaPlayerCtrl(transPlayerView);

            SetEasyMoviePlayer(data, transPlayerView);

            _curVideoGUID = Guid.NewGuid().ToString();

            float dis = Vector3.Distance(Camera.main.transform.position, _mediaplayerview.transform.position);

            MediaModule.Instance.OnCustomGizmoOprateStartEvent.AddListener(OnGizmoOprateStart);
            MediaModule.Instance.OnCustomGizmoOprateEndEvent.AddListener(OnGizmoOprateEnd);
            MediaModule.Instance.OnKeyBoardEvent.AddListener(OnVideoShortCut);
            
            _itemData = data;
            SetPlayerFromData();
            _mediaplayerview.SetVol(Volumn);
            return transPlayerView;
        }

        /// <summary>
        /// Adopts the video's native pixel size only for a valid video with info ready, and only
        /// when the saved item size is 0 by 0. For example, a 1920x1080 clip inserted with no size
        /// gets its RectTransform, saved Width/Height and BoxCollider (depth 0) set to 1920x1080.
        /// An invalid video only logs the 320x240 fallback.
        /// </summary>
        public void SetVideoSize(bool isEqualScaling)
        {
            Vector2 videoPixelSize = new Vector2(320, 240);
            if (_isValidVideo)
            {
                if (!_infoReady) return;
                if (_itemVideoInst != null && _itemVideoInst.Root != null
                    && _itemVideoInst.ItemVideoData.Width == 0 && _itemVideoInst.ItemVideoData.Height == 0)
                {
                    videoPixelSize.x = _newMediaPlayer.mediaInfo.videoWidth;
                    videoPixelSize.y = _newMediaPlayer.mediaInfo.videoHeight;
                    _Log.Info(null, string.Format("视频采用原始尺寸：{0}", videoPixelSize.ToString()));
                    // A zero size, as an audio-only file may report, leaves the item untouched.
                    if (!videoPixelSize.Equals(Vector2.zero))
                    {
                        RectTransform rtTrans = _itemVideoInst.Root.transform as RectTransform;
                        rtTrans.sizeDelta = new Vector2(videoPixelSize.x, videoPixelSize.y);
                        _itemVideoInst.ItemVideoData.Width = videoPixelSize.x;
                        _itemVideoInst.ItemVideoData.Height = videoPixelSize.y;

                        BoxCollider bc = _itemVideoInst.Root.GetComponent<BoxCollider>();
                        bc.size = new Vector3(videoPixelSize.x, videoPixelSize.y, 0);
                    }
                }
            }
            else
            {
                _Log.Info(null, string.Format("视频采用无效视频尺寸：{0}", videoPixelSize.ToString()));
            }
            
        }

        /// <summary>
        /// Reads the width and height straight from the player's media info.
        /// </summary>
        public Vector2 GetVideoPixelSize()
        {
            Vector2 videoPixelSize = Vector2.zero;
            videoPixelSize.x = _newMediaPlayer.mediaInfo.videoWidth;
            videoPixelSize.y = _newMediaPlayer.mediaInfo.videoHeight;
            return videoPixelSize;
        }

        // length 为屏幕像素单位
        public static float ScreenToWorldLength(Camera cam, Transform trans, float length)
        {
            if (cam == null || trans == null) return 0.0f;
            Vector3 worldPos = cam.transform.InverseTransformPoint(trans.position);
            Vector3 screenPos = cam.WorldToScreenPoint(trans.position);
            Vector3 offsetPos = screenPos + Vector3.right * length / 2;
            var offset = screenPos - Vector3.right * length / 2;
            Vector3 tempPosOffsetWorld = cam.ScreenToWorldPoint(offset);
            Vector3 tempPosOffsetWorld2 = cam.ScreenToWorldPoint(offsetPos);
            Vector3 transOffsetPos = trans.InverseTransformPoint(tempPosOffsetWorld);
            Vector3 transOffsetPos2 = trans.InverseTransformPoint(tempPosOffsetWorld2);
            return Vector3.Distance(transOffsetPos, transOffsetPos2);
        }

        //由保存的数据中获取播放器行为 状态
        private void SetPlayerFromData()
        {
            if (_itemData != null)
            {
                _mediaCtrlInfo.SetDataFromItem(_itemData);
                //如果是无效的音视频文件，一下设置均无生效；
                _mediaplayerview.EnableCtrls(!_mediaCtrlInfo.bCtrlsHide, false);
                CheckLoop();
                _newMediaPlayer.stayInCurrentFrameWhenPlayBackEnds = !_mediaCtrlInfo.bRewindAfterEnding; //true=play done stay
                _newMediaPlayer.Volume = _mediaCtrlInfo.volumn / 10;
            }
        }

        // data数据中获取文件，如果路径有效，加载
        private void LoadVideoFile(ItemDataVideo data)
        {
            if (data != null && _newMediaPlayer != null)
            {
                if (!string.IsNullOrEmpty(data.AbsolutePath) && File.Exists(data.AbsolutePath))
                {
                    _newMediaPlayer.Load(data.AbsolutePath);
                }
                else if (!string.IsNullOrEmpty(data.AbsolutePath))
                {
                    string path2 = data.AbsolutePath;
                    if (File.Exists(path2))
                    {
                        _newMediaPlayer.Load(path2);
                    }
                }
            }
        }

        //创建播放器对象，并计算位置，坐标
        private Transform CreateMediaPlayerView(float pgwidth, float pgheight, Transform parent)
        {
            Transform transPlayerView = null;

            GameObject mediaViewObj = MediaResources.MEDIACONTROLUI;

            if (mediaViewObj != null)
            {
                GameObject go = GameObject.Instantiate(mediaViewObj);
                if (go != null)
                {
                    _mediaplayerview = go.GetComponent<MediaPlayerView>();
                    _mediaplayerview.Init(prefPlayerControllerPath);
                    _mediaplayerview.SetParent(parent);
                    //调整
                    RectTransform goTrans = go.GetComponent<RectTransform>();
                    goTrans.sizeDelta = new Vector2(pgwidth, pgheight);
                    BoxCollider bcCollider = go.GetComponent<BoxCollider>();
                    bcCollider.size = new Vector3(pgwidth, pgheight, 0);

                    if (_mediaplayerview != null)
                    {
                        // 不论是有效视频还是无效视频：均添加事件；
                        if (_isValidVideo)
                        {
                            //注册UI触摸事件
                            _mediaplayerview.AddPlayBtnClickEvent(OnListenPlayBtnClick);
                            // The play-mode play button routes to the same handler as the normal
                            // play button.
                            _mediaplayerview.AddPlayBtnPlaymodeClickEvent(OnListenPlayBtnClick);
                            _mediaplayerview.AddPauseBtnClickEvent(OnListenPauseBtnClick);
                            _mediaplayerview.AddSliderValChangedEvent(OnListenerSliderValChanged);
                            _mediaplayerview.AddVolSliderValChangedEvent(OnListenVolChanged);
                        }
                        else //无效视频时：开始播放按钮，暂停按钮变灰投入
                        {
                            _mediaplayerview.EnterInvalidMode();
                        }
                        //音量调整
                        _mediaplayerview.AddVolSilderValChangeStart(OnStartChangeVol);
                        _mediaplayerview.AddVolSilderValChangeEnd(OnEndChangeVol);
                        //全屏按钮
                        _mediaplayerview.AddFullScreenBtnClickEvent(OnListenFullScreenBtnClick);

                        _mediaplayerview.AddWindowBtnClickEvent(OnListenWindowBtnClick);

                        // Disabling the view stops playback; enabling it schedules a snapshot.
                        _mediaplayerview.OnMediaPlayerDisableCallback = new MediaPlayerView.OnMediaPlayerDisable(OnMediaPlayerDisable);
                        _mediaplayerview.OnMediaPlayerEnableCallback = new MediaPlayerView.OnMediaPlayerEnable(OnMediaPlayerEnable);




                        _mediaplayerview.SetRawParent(parent);

                        _mediaplayerview.onPointEnter += OnMouseEnter;
                        _mediaplayerview.onPointerExit += OnMouseExit;

                        _mediaplayerview.OnSwitchWindow += OnSwitchWindow;
                        _mediaplayerview.OnSwitchFullScreen += OnSwitchFullScreen;
                        transPlayerView = go.transform;

                        // Module mouse listener; Release removes it.
                        MediaModule.Instance.OnMouseEvent.AddListener(OnMouseClickEvent);


                    }
                    else
                    {
                        UnityEngine.Debug.Log("## Unity Output Jdoe ## cls:MediaPlayerController func:CreateMediaPlayer info: mediaplayer view get failed");
                    }
                }
                else
                {
                    UnityEngine.Debug.Log("## Unity Output Jdoe ## cls:MediaPlayerController func:CreateMediaPlayer info: mediaplayer view init failed");
                }
            }
            else
            {
                UnityEngine.Debug.Log("## Unity Output Jdoe ## cls:MediaPlayerController func:CreateMediaPlayer info: mediaplayer view prefab loading failed");
            }

            return transPlayerView;
        }

        /// <summary>
        /// Finds or creates the "VideoPlayerList" root and reparents the view's "NDPPTMediaPlayer"
        /// child there, so the player lives outside the view hierarchy. If the view is null or the
        /// child is missing, _newMediaPlayer stays null and SetEasyMoviePlayer later returns early.
        /// </summary>
        public void CreateMediaPlayerCtrl(Transform view)
        {
            GameObject goParentList = GameObject.Find("VideoPlayerList");
            if (goParentList == null)
            {
                goParentList = new GameObject();
                goParentList.name = "VideoPlayerList";
            }

            if (view != null)
            {
                Transform transPlayer = view.Find("NDPPTMediaPlayer");
                if (transPlayer == null)
                {
                    return;
                }
                // 独立创建新实例 需修改
                int playerIndex = 0;
                // The name uses the fixed index 0 and the root's child count plus one, e.g. with
                // two players already listed it becomes "VideoPlayer_0_3".
                transPlayer.name = string.Format("VideoPlayer_{0}_{1}", playerIndex, goParentList.transform.childCount + 1);
                transPlayer.SetParent(goParentList.transform);
                _newMediaPlayer = transPlayer.GetComponent<ND.PPT.MediaPlayer.PPTMediaPlayer>();
                SmashPlayer.SmashVideoPlayer svPlayer = transPlayer.GetComponent<SmashPlayer.SmashVideoPlayer>();
                // When the player also carries a SmashVideoPlayer, the view's screen proxy is
                // added as its render target and UGUI output.
                if (svPlayer != null)
                {
                    svPlayer.renderTargets.Add(_mediaplayerview.PlayerScreenProxy.gameObject);
                    svPlayer.renderUGUIs.Add(_mediaplayerview.PlayerScreenProxy);
                }

                // Registration runs only after a player was found, which is what lets
                // ReleaseMediaPlayer call RemovePlayer on an existing list.
                AddPlayer(this);
            }
        }
        //重置播放器到初始化的状态
        public void Reset()
        {

            DoMediaControl(ND.PPT.MediaPlayer.MediaPlayStates.Stop);
        }

        //清理playerview 及 mediaplayer相关资源
        public void Release()
        {
            if (_mediaplayerview != null)
            {
                _mediaplayerview.onPointEnter -= OnMouseEnter;
                _mediaplayerview.onPointerExit -= OnMouseExit;
                _mediaplayerview.OnSwitchWindow -= OnSwitchWindow;
                _mediaplayerview.OnSwitchFullScreen -= OnSwitchFullScreen;
            }


            // 删除点击指令
            MediaModule.Instance.OnCustomGizmoOprateStartEvent.RemoveListener(OnGizmoOprateStart);
            MediaModule.Instance.OnCustomGizmoOprateEndEvent.RemoveListener(OnGizmoOprateEnd);
            MediaModule.Instance.OnKeyBoardEvent.RemoveListener(OnVideoShortCut);
            MediaModule.Instance.OnMouseEvent.RemoveListener(OnMouseClickEvent);
            if (_mediaplayerview != null && _mediaplayerview.gameObject != null)
            {
                UnityEngine.Object.Destroy(_mediaplayerview.gameObject);
            }

            string guidfilepath = System.IO.Path.Combine(EnvironmentConfig.TempDirectoryPath, _curVideoGUID);
            _curVideoGUID = string.Empty;
            // 删除MediaPlayer

            ReleaseMediaPlayer();
            _mediaplayerview = null;
        }
        //总控制方法 
        public void DoMediaControl(ND.PPT.MediaPlayer.MediaPlayStates s)
        {
            if (_isValidVideo)
            {
                if (s == _newMediaPlayer.CurrentStates) return;
                switch (s)
                {
                    case ND.PPT.MediaPlayer.MediaPlayStates.Play:
                        {
                            OnPlay();
                            break;
                        }
                    case ND.PPT.MediaPlayer.MediaPlayStates.Pause:
                        {
                            OnPause();
                            break;
                        }
                    case ND.PPT.MediaPlayer.MediaPlayStates.Stop:
                        {
                            OnStop();
                            break;
                        }

                    default:
                        break;
                }
            }
        }
        //设置新的媒体播放器
        //data 数据文件路径
        //grahpictranscomponent 承载媒体播放器的物体父类
        private void SetEasyMoviePlayer(ItemDataVideo data, Transform transPlayerView)
        {
            if (_newMediaPlayer == null)
            {
                return;
            }
            _newMediaPlayer.OnMovieReady.AddListener(OnMovieInfoReady);
            _newMediaPlayer.OnMovieEnd.AddListener(OnMovieEnd);
            _newMediaPlayer.OnUpdateMovie.AddListener(OnMovieUpdate);
            _newMediaPlayer.OnProgressChanged.AddListener(OnProgressChanged);
            LoadVideoFile(data);
        }
        //清理媒体播放器，并解除所有事件注册
        private void ReleaseMediaPlayer()
        {
            if (_newMediaPlayer == null)
            {
                return;
            }
            RemovePlayer(this);


            _newMediaPlayer.OnMovieReady.RemoveListener(OnMovieInfoReady);
            _newMediaPlayer.OnMovieEnd.RemoveListener(OnMovieEnd);
            _newMediaPlayer.OnUpdateMovie.RemoveListener(OnMovieUpdate);
            _newMediaPlayer.OnProgressChanged.RemoveListener(OnProgressChanged);
            
            // The player object was reparented under "VideoPlayerList", so destroying the view
            // does not remove it; it is reached through a cast to PPTMediaPlayer and destroyed
            // separately.
            var mediagameobject = (_newMediaPlayer as PPTMediaPlayer).gameObject;
            if (mediagameobject != null)
            {
                UnityEngine.Object.Destroy(mediagameobject);
            }
            _newMediaPlayer = null;
        }



        #endregion

        #region Play callback
        /// <summary>
        /// First ready callback only: a file counts as valid when the player reports no error and
        /// it has a video or an audio track, so an audio-only file is valid. It then shows the
        /// panel, marks info ready, applies native size, duration and a 0.3 second delayed
        /// snapshot.
        /// </summary>
        void OnMovieInfoReady()
        {
            //VR-视频， 视频窗口使用快捷键关闭；
            if (_infoInited) return;
            _mediaplayerview.EnableDisplay(true);
            string strError = "";

            _isValidVideo = !_newMediaPlayer.IsError(out strError) && (_newMediaPlayer.mediaInfo.hasVideo || _newMediaPlayer.mediaInfo.hasAudio);
            if (!_isValidVideo) _Log.Error(this, "无效视频或音频文件，错误信息：" + strError);
            _mediaplayerview.PlayerPanel.SetVisible(true);
            _infoReady = true;
            SetVideoSize(true);
            SetDuration();
            DoSnapShot(2);
            _Log.Info(null, string.Format("对象的尺寸：{0}", (_mediaplayerview.transform as RectTransform).sizeDelta));
            _infoInited = true;
        }

        /// <summary>
        /// Without looping, the view switches to its paused look when the clip ends; the player
        /// itself is not sent a command here.
        /// </summary>
        void OnMovieEnd()
        {
            if (!_mediaCtrlInfo.bLoop)
            {
                if (_mediaplayerview != null)
                {
                    _mediaplayerview.OnPause(_pptmode);
                }
            }
        }

        //添加播放结束回调函数，用来处理多个播放器联动方案；
        internal void AddMoviePlayEndEvent(UnityAction onMoviePlayEnd)
        {
            if (_newMediaPlayer != null)
            {
                _newMediaPlayer.OnMovieEnd.AddListener(onMoviePlayEnd);
            }
        }

        /// <summary>
        /// In edit mode any update while not playing, such as after a seek from the slider,
        /// schedules a next-frame snapshot so the slide thumbnail follows the shown frame.
        /// </summary>
        void OnMovieUpdate()
        {
            //编辑模式下，且文件状态不为播放状态时，认定当前为调整播放进度；
            //进行帧保存
            if (_pptmode == PPT_MODE.EDIT_MODE)
            {
                if (_newMediaPlayer.CurrentStates != ND.PPT.MediaPlayer.MediaPlayStates.Play)
                {
                    DoSnapShot(1);
                }
            }
        }

        //拖拽进度条
        void OnProgressChanged(float val)
        {
            if (_mediaplayerview.PlayerPanel != null)
            {
                SetTimer();
                SetDuration();
                SetPlayingProgress();
            }
        }
        #endregion

        #region ui handler method

        /// <summary>
        /// Passes the player's SeekTimeMs straight to the view.
        /// </summary>
        public void SetTimer()
        {
            if (_newMediaPlayer != null && _mediaplayerview != null)
            {
                _mediaplayerview.SetTimer(_newMediaPlayer.SeekTimeMs);
            }
        }

        public void ResetTimer()
        {
            if (_newMediaPlayer != null && _mediaplayerview != null)
            {
                _mediaplayerview.SetTimer(0);
            }
        }

        public void SetDuration()
        {
            if (_newMediaPlayer != null && _mediaplayerview != null)
            {
                _mediaplayerview.SetDuration(_newMediaPlayer.mediaInfo.duration);
            }
        }

        /// <summary>
        /// Turns whole seconds into "mm:ss" below an hour and "hh:mm:ss" from an hour up, e.g. 45
        /// gives "00:45", 125 gives "02:05" and 3725 gives "01:02:05". Hours above 99 print all
        /// their digits.
        /// </summary>
        public string ParseVideoTime(int time)
        {
            if (time.Equals(0))
            {
                return "00:00";
            }

            int sec = time % 60;
            if (time < 60)
            {
                return "00:" + sec.ToString("00");
            }

            int min = time / 60 % 60;
            if (time < 3600)
            {
                return min.ToString("00") + ":" + sec.ToString("00");
            }

            int hour = time / 3600;
            return hour.ToString("00") + ":" + min.ToString("00") + ":" + sec.ToString("00");
        }

        /// <summary>
        /// Slider position is seek time over duration, e.g. 30000 of 120000 gives 0.25. A zero
        /// duration returns early so the view never gets the non-finite result of dividing by zero.
        /// </summary>
        public void SetPlayingProgress()
        {
            if (!_isValidVideo) return;
            if (_newMediaPlayer != null && _mediaplayerview != null)
            {
                float currentTime = _newMediaPlayer.SeekTimeMs;
                float totalTime = _newMediaPlayer.mediaInfo.duration;
                if (totalTime == 0)
                {
                    return;
                }
                _mediaplayerview.SetProgress(currentTime / totalTime, false);
            }
        }

        public void ResetPlayingProgress()
        {
            if (_newMediaPlayer != null && _mediaplayerview != null)
            {
                _mediaplayerview.SetProgress(0, false);
            }
        }

        /// <summary>
        /// Inverse of SetPlayingProgress: progress times duration, e.g. 0.5 on a duration of 120000
        /// gives 60000, which the slider handler writes back to SeekTimeMs.
        /// </summary>
        private float GetTimeByProgress(float progress)
        {
            if (_newMediaPlayer == null) return 0;

            float timePos = progress * _newMediaPlayer.mediaInfo.duration;

            return timePos;
        }
        #endregion

        //取播放画面并转存成Texture2d
        private Texture GetFrameTex(RenderHeads.Media.AVProVideo.MediaPlayer mp, string strGUID)
        {
            if (mp == null)
            {
                return null;
            }

            Texture tex = mp.TextureProducer.GetTexture();
            if (tex == null)
            {
                return null;
            }

            string path = EnvironmentConfig.TempDirectoryPath;
            string filepath = FileUtil.SaveTextureToFolder(tex, path, strGUID, "frame.dat", mp.TextureProducer.RequiresVerticalFlip());
            return FileUtil.LoadTexFromFolder(filepath, tex.width, tex.height, mp.TextureProducer.RequiresVerticalFlip());
        }
        //ppt 设置时无法捕获鼠标响应，忽略捕捉 
        public void SetUIPanelUnable()
        {
            _mediaplayerview.PlayerPanel.SetVisible(false);
        }

        /// <summary>
        /// Reacts only when this item's root is among the objects being moved: the panel is hidden
        /// and the editing flag set.
        /// </summary>
        private void OnGizmoOprateStart(IEnumerable<GameObject> golst)
        {
            if (_itemVideoInst.Root != null)
            {
                GameObject go = _itemVideoInst.Root;
                foreach (GameObject item in golst)
                {
                    if (go == item)
                    {
                        _mediaplayerview.PlayerPanel.SetVisible(false);
                        _isEditing = true;
                        break;
                    }
                }
            }
        }


        /// <summary>
        /// The editing flag is cleared for any gizmo end, but the panel is shown again only if this
        /// item's root was among the objects.
        /// </summary>
        private void OnGizmoOprateEnd(IEnumerable<GameObject> golst)
        {
            _isEditing = false;
            if (_itemVideoInst.Root != null)
            {
                GameObject go = _itemVideoInst.Root;
                foreach (GameObject item in golst)
                {
                    if (go == item)
                    {
                        _mediaplayerview.PlayerPanel.SetVisible(true);
                        break;
                    }
                }
            }
        }

        #region 生命周期事件
        /// <summary>
        /// Stop goes through DoMediaControl, so it does nothing for an invalid or already stopped
        /// video.
        /// </summary>
        void OnMediaPlayerDisable()
        {
            DoMediaControl(ND.PPT.MediaPlayer.MediaPlayStates.Stop);
        }

        private void OnMediaPlayerEnable()
        {
            DoSnapShot(1);
        }
        #endregion
        #region UI触摸事件

        /// <summary>
        /// In play mode with auto-play start and END_STOP end the click is ignored; in every other
        /// case Play is requested, which DoMediaControl drops if already playing.
        /// </summary>
        void OnListenPlayBtnClick()
        {
            //1.视频自动播放：停止-》开始 暂停 -》开始
            //2.预览：状态任意-》开始
            //3.幻灯片：状态任意-》开始
            if (_pptmode == PPT_MODE.PLAY_MODE
                 && _mediaCtrlInfo.StartSetting == PLAYING_SETTING.AUTO_PLAY
                 && _endsetting == PLAYING_SETTING.END_STOP)
            {
            }
            else
                //参考eazymoviePlay 插件，需判断状态，避免再次预加载
                DoMediaControl(ND.PPT.MediaPlayer.MediaPlayStates.Play);
        }

        /// <summary>
        /// Ignores the click under the same play-mode, auto-play and END_STOP combination as the
        /// play button; otherwise Pause is requested.
        /// </summary>
        void OnListenPauseBtnClick()
        {
            // 1.视频自动播放：开始->暂停
            //2.预览：状态任意->暂停
            //3.幻灯片：状态任意->暂停
            if (_pptmode == PPT_MODE.PLAY_MODE
                 && _mediaCtrlInfo.StartSetting == PLAYING_SETTING.AUTO_PLAY
                 && _endsetting == PLAYING_SETTING.END_STOP)
            {
            }
            else
                DoMediaControl(ND.PPT.MediaPlayer.MediaPlayStates.Pause);
        }

        //进度条拖拽
        void OnListenerSliderValChanged(float val, bool userdraging)
        {
            _newMediaPlayer.SeekTimeMs = GetTimeByProgress(val);
        }
        //音量条调整
        void OnListenVolChanged(float val)
        {
            _newMediaPlayer.Volume = val / 10;
            Volumn = val;
        }
        //20160422增加两个事件，播放器音量条位置调整时发生了多次操作。
        /// <summary>
        /// 修改音量条事件，在修改开始时，记录原来的音量值
        /// </summary>
        /// <param name="value"></param>
        public void OnStartChangeVol(float value)
        {
            _oldvalue = value;
        }

        public void OnEndChangeVol(float value)
        {
        }

        /// <summary>
        /// Only moves the view's volume control; neither the saved Volumn nor the player volume is
        /// set here.
        /// </summary>
        public void SetVolWithoutEvent(float vol)
        {
            _mediaplayerview.SetVol(vol);
        }
        //弹出全屏播放窗口
        public void OnListenFullScreenBtnClick()
        {
            _mediaplayerview.SwitchFullScreen(_mediaplayerview.gameObject);
        }

        public void OnListenWindowBtnClick()
        {
            _mediaplayerview.SwitchWindow(_mediaplayerview.gameObject);
        }
        #endregion

        #region Shortcut Event
        /// <summary>
        /// Every controller subscribes this handler in Create and SelectMeOnly always returns true,
        /// so a shortcut acts on all live players. Escape alone leaves full screen in play mode;
        /// Alt with U toggles mute and Alt with P toggles play and pause, each only when exactly
        /// two keys are reported.
        /// </summary>
        void OnVideoShortCut(KeyBoardResonseInfo eventinfo)
        {
            if (eventinfo.keys.Count == 1)//单按键
            {
                KeyCode key = eventinfo.keys[0];
                switch (key)
                {
                    case KeyCode.Escape:
                        //当在全屏时，监听按下ESC回到非全屏状态；
                        if (_pptmode == PPT_MODE.PLAY_MODE
                            && _mediaplayerview.isFullScreen)
                        {
                            _mediaplayerview.SwitchWindow(_mediaplayerview.gameObject);
                        }
                        break;
                    default:
                        break;

                }
            }

            if (eventinfo.keys.Count == 2)//双按键
            {
                if ((eventinfo.keys.Contains(KeyCode.LeftAlt) || eventinfo.keys.Contains(KeyCode.RightAlt)))
                {
                    if (eventinfo.keys.Contains(KeyCode.U))
                    {
                        HandleShortCut_U();
                    }
                    if (eventinfo.keys.Contains(KeyCode.P))
                    {
                        HandleShortCut_P();
                    }
                }
            }
        }

        /// <summary>
        /// Always true, so the shortcut handlers never bail out.
        /// </summary>
        private bool SelectMeOnly()
        {
            return true;
        }

        //静音和非静音切换
        private void HandleShortCut_U()
        {
            if (!SelectMeOnly()) return;
            if (_mediaplayerview.PlayerPanel.GetVol() > 0)
            {
                _mediaplayerview.SetVol(0);
            }
            else
            {
                _mediaplayerview.OnRecoverVol();
            }
            //这里快捷键，不采用响应切换模式的方式了，直接变更音量；
        }

        //视频暂停与 开始 切换
        private void HandleShortCut_P()
        {
            if (!SelectMeOnly()) return;
            if (CurState == ND.PPT.MediaPlayer.MediaPlayStates.Play)
            {
                DoMediaControl(ND.PPT.MediaPlayer.MediaPlayStates.Pause);
            }
            else
            {
                DoMediaControl(ND.PPT.MediaPlayer.MediaPlayStates.Play);
            }
        }


        #endregion

        /// <summary>
        /// Only the view object itself or one of its direct children counts as a hit; in play mode
        /// with a valid video the control panel is shown.
        /// </summary>
        public void OnMouseClickEvent(EMouseEvent mouseEvent, EMouseKey mouseKey, MouseResonseInfo eventinfo)
        {
            if (eventinfo.objTarget != null)
            {
                if (eventinfo.objTarget == _mediaplayerview.gameObject
                    || eventinfo.objTarget.transform.parent == _mediaplayerview.gameObject.transform)
                {
                    if (_pptmode == PPT_MODE.PLAY_MODE)
                    {
                        if (_isValidVideo)
                        {
                            _mediaplayerview.PlayerPanel.SetVisible(true);
                        }
                    }

                }
            }
        }
        /// <summary>
        /// Edit mode only, after info is ready: the panel is visible only when this item is the
        /// sole selected object, e.g. a select-all that includes it with others hides the panel.
        /// </summary>
        public void OnSelectedListChanged(List<GameObject> objList, bool isCtrlA)
        {
            if (_pptmode != PPT_MODE.EDIT_MODE) return;
            if (!_infoReady) return;
            bool isSelectedSelf = false;
            if (objList != null && _itemVideoInst != null && _itemVideoInst.Root != null
                && objList.Contains(_itemVideoInst.Root) && objList.Count == 1)
            {
                isSelectedSelf = true;
            }

            if (_mediaplayerview != null)
                    _mediaplayerview.PlayerPanel.SetVisible(isSelectedSelf);
        }

        /// <summary>
        /// Play-mode counterpart with the same sole-selection rule but no info-ready check.
        /// </summary>
        public void OnSelectedListChanged_PlayMode(List<GameObject> objList)
        {
            if (_pptmode != PPT_MODE.PLAY_MODE) return;
            bool isSelectedSelf = false;
            if (objList != null && objList.Contains(_itemVideoInst.Root) && objList.Count == 1)
            {
                isSelectedSelf = true;
            }
            if (_mediaplayerview != null)
                _mediaplayerview.PlayerPanel.SetVisible(isSelectedSelf);
        }

        /// <summary>
        /// Shows the panel on hover unless the view is full screen or controls are hidden.
        /// </summary>
        public void OnMouseEnter(PointerEventData eventData)
        {
            if (!_mediaplayerview.isFullScreen && !bCtrlsHide)
            {
                _mediaplayerview.PlayerPanel.SetVisible(true);
            }
        }

        /// <summary>
        /// Keeps the panel when AppUtility.IsParent relates the object now under the pointer to the
        /// view or the panel, or while this item is in the module's current selection; otherwise it
        /// hides it.
        /// </summary>
        public void OnMouseExit(PointerEventData eventData)
        {
            if (eventData.pointerCurrentRaycast.gameObject != null)
            {
                if (AppUtility.IsParent(eventData.pointerCurrentRaycast.gameObject.transform, _mediaplayerview.transform)
                    || AppUtility.IsParent(eventData.pointerCurrentRaycast.gameObject.transform, _mediaplayerview.PlayerPanel.transform))
                    return;
            }

            if (MediaModule.Instance.CurrentSelectedObjList != null && _itemVideoInst != null && _itemVideoInst.Root != null
                && MediaModule.Instance.CurrentSelectedObjList.Contains(_itemVideoInst.Root))
            {
                return;
            }

            _mediaplayerview.PlayerPanel.SetVisible(false);
        }

        /// <summary>
        /// Hides the panel and tells the module this item left full-screen play.
        /// </summary>
        public void OnSwitchWindow()
        {
            _mediaplayerview.PlayerPanel.SetVisible(false);
            MediaModule.Instance.OnItemExitFullScreenPlayEvent.Invoke(_itemVideoInst);
        }

        /// <summary>
        /// Hides the panel and tells the module this item entered full-screen play.
        /// </summary>
        public void OnSwitchFullScreen()
        {
            _mediaplayerview.PlayerPanel.SetVisible(false);
            MediaModule.Instance.OnItemEnterFullScreenPlayEvent.Invoke(_itemVideoInst);
        }

        /// <summary>
        /// Applies saved settings in order: media mode, start setting (auto-play may start playback
        /// here), end setting, switch effect, full-screen mode, then duration. Playback can
        /// therefore start before the full-screen switch is applied.
        /// </summary>
        public void PrePlay()
        {
            CheckMediaMode();
            CheckStartPlayMode();
            CheckEndPlayMode();
            CheckSwitchEffect();
            CheckFullScreen();
            SetDuration();
        }

        /// <summary>
        /// Asks the view to reset its own transform when a view exists.
        /// </summary>
        public void ResetTransform()
        {
            if (_mediaplayerview != null)
            {
                _mediaplayerview.ResetTransform(_mediaplayerview.gameObject);
            }
        }

        #region PPT设置方法
        /// <summary>
        /// CLICK_TO_PLAY leaves playback to the play button; any other value does nothing.
        /// </summary>
        private void CheckStartPlayMode()
        {
            switch (_mediaCtrlInfo.StartSetting)
            {
                case PLAYING_SETTING.CLICK_TO_PLAY:
                    break;
                case PLAYING_SETTING.AUTO_PLAY:
                    DoMediaControl(ND.PPT.MediaPlayer.MediaPlayStates.Play);
                    break;
            }
        }

        /// <summary>
        /// END_STOP forces looping off on the player without changing the saved bLoop, which
        /// OnMovieEnd still reads.
        /// </summary>
        private void CheckEndPlayMode()
        {
            switch (_endsetting)
            {
                case PLAYING_SETTING.CLICK_TO_END:
                    break;
                case PLAYING_SETTING.END_STOP:
                    {
                        _newMediaPlayer.Isloop = false;
                        break;
                    }
            }
        }

        /// <summary>
        /// Value 0 sets the view's full-screen flag and switches to full screen; 1 clears the flag
        /// and plays in the window; any other value only clears the flag.
        /// </summary>
        private void CheckFullScreen()
        {
            _mediaplayerview.SetFullScreenMode(_mediaCtrlInfo.FullScreenMode == 0 ? true : false);
            switch (_mediaCtrlInfo.FullScreenMode)
            {
                case 0:
                    _mediaplayerview.SwitchFullScreen(_mediaplayerview.gameObject);
                    break;
                case 1:
                    _mediaplayerview.PlayInWindow(_mediaplayerview.gameObject);
                    break;
            }
        }

        private void CheckSwitchEffect()
        {
            _mediaplayerview.isSwitchEffect = _mediaCtrlInfo.IsSwitchEffect;
        }

        /// <summary>
        /// Copies the saved loop flag onto the player, which must exist.
        /// </summary>
        private void CheckLoop()
        {
            _newMediaPlayer.Isloop = _mediaCtrlInfo.bLoop;
        }

        /// <summary>
        /// controlpanel defaults to true for setter calls; SetPlayerFromData calls the view
        /// directly with false.
        /// </summary>
        private void CheckCtrlsVisible(bool controlpanel = true)
        {
            _mediaplayerview.EnableCtrls(!_mediaCtrlInfo.bCtrlsHide, controlpanel);
        }

        /// <summary>
        /// STOP_FIRSTFRAME and PLAY_WITHOUTAUDIO clear blur, the latter also sets the view volume
        /// to 0; STOP_ENDFRAME turns blur on. In edit mode a next-frame snapshot follows.
        /// </summary>
        private void CheckMediaMode()
        {
            switch (_mediaCtrlInfo.mediaMode)
            {
                case MEDIA_MODE.STOP_FIRSTFRAME:
                    _mediaplayerview.SetBlurPlay(false);
                    break;
                case MEDIA_MODE.PLAY_WITHOUTAUDIO:
                    _mediaplayerview.SetBlurPlay(false);
                    _mediaplayerview.SetVol(0);
                    break;
                case MEDIA_MODE.STOP_ENDFRAME:
                    _mediaplayerview.SetBlurPlay(true);
                    break;
            }

            if (_pptmode == PPT_MODE.EDIT_MODE)
            {
                _Log.Info(null, "begin snapshot");
                DoSnapShot(1);
            }

        }

        /// <summary>
        /// 快照：暂时分为三级瞬时快照，即时快照 ， 延时快照（）
        /// </summary>
        /// <param name="flag">0 瞬时快照;1 即时快照 ； 2 延时快照 </param>
        private void DoSnapShot(int flag = 0)
        {
            if (_pptmode == PPT_MODE.PLAY_MODE) return;
            switch (flag)
            {
                case 0:
                    //先将视频拉入容器，容器置于viewport外，保证截图时该容器不可见，又能获得视频画面。
                    MediaModule.Instance.OnSnapShotEvent.Invoke(_itemVideoInst.Root.transform.parent.parent.gameObject);
                    break;
                case 1:
                    Common.Task.CreateTask(WaitForSnapShotOneFrame(), true);
                    break;
                case 2:
                    Common.Task.CreateTask(WaitForSnapShotOneSeconds(0.3f), true);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Yields once before raising the snapshot event, so the shot follows the current update.
        /// </summary>
        IEnumerator WaitForSnapShotOneFrame()
        {
            yield return 1;
            MediaModule.Instance.OnSnapShotEvent.Invoke(_itemVideoInst.Root.transform.parent.parent.gameObject);
        }

        /// <summary>
        /// Waits the given seconds, 0.3 when called from DoSnapShot, before raising the snapshot
        /// event.
        /// </summary>
        IEnumerator WaitForSnapShotOneSeconds(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            MediaModule.Instance.OnSnapShotEvent.Invoke(_itemVideoInst.Root.transform.parent.parent.gameObject);
        }

        #endregion
        #region 基本控制方法
        //播放
        public void OnPlay()
        {
            if (!_isValidVideo) return;

            if (_newMediaPlayer != null)
            {
                _newMediaPlayer.Play();
            }

            if (_mediaplayerview != null)
            {
                _mediaplayerview.SetBlurPlay(false);
                _mediaplayerview.OnPlay(_pptmode);
            }
        }
        //暂停
        public void OnPause()
        {
            if (_newMediaPlayer != null)
            {
                _newMediaPlayer.Pause();
            }

            if (_mediaplayerview != null)
                _mediaplayerview.OnPause(_pptmode);
        }

        // 重播
        public void OnRewind(bool pause)
        {
            if (_newMediaPlayer != null)
            {
                _newMediaPlayer.Rewind(pause);
            }
        }

        //终止
        public void OnStop()
        {
            if (_newMediaPlayer != null)
            {
                if (_infoReady)
                    _newMediaPlayer.Stop();
            }

            if (_mediaplayerview != null)
                _mediaplayerview.OnStop(_pptmode);
        }

        #endregion

        #region 美化类操作方法
        /// <summary>
        /// The mode is switched before stopping and before CheckMediaMode, so the view gets the
        /// edit mode and the snapshot branch runs.
        /// </summary>
        public void EnterEditMode()
        {
            _pptmode = PPT_MODE.EDIT_MODE;
            if (_isValidVideo)
            {
                DoMediaControl(ND.PPT.MediaPlayer.MediaPlayStates.Stop);

            }
            _mediaplayerview.EnterEditMode();
            _Log.Info(null, "EnterEditMode");
            CheckMediaMode();
        }

        /// <summary>
        /// Play mode is set first, so the stopped view state uses it and CheckMediaMode skips its
        /// snapshot. A valid video also has its timer and slider reset to zero.
        /// </summary>
        public void LeaveEditMode()
        {
            _pptmode = PPT_MODE.PLAY_MODE;

            if (_isValidVideo)
            {
                DoMediaControl(ND.PPT.MediaPlayer.MediaPlayStates.Stop);
                ResetTimer();
                ResetPlayingProgress();
            }
            _mediaplayerview.LeaveEditMode(bCtrlsHide);
            CheckMediaMode();
        }

        public void OnDeleteItem_PlayMode(List<GameObject> listDeleting)
        {
            if (listDeleting.Contains(_itemVideoInst.Root))
            {

            }
        }
        #endregion

        /// <summary>
        /// On first use, creates the list and subscribes the three static module handlers exactly
        /// once; adding a controller already listed is ignored.
        /// </summary>
        private static void AddPlayer(MediaPlayerController player)
        {
            if (mediaplayers == null)
            {
                mediaplayers = new List<MediaPlayerController>();
                MediaModule.Instance.OnApplicationFreeze.AddListener(OnApplicationFreeze);
                
                MediaModule.Instance.OnWinWindowBeginDragHandler.AddListener(OnWinWindowBeginDragHandler);
                MediaModule.Instance.OnWinWindowEndDragHandler.AddListener(OnWinWindowEndDragHandler);
            }

            if (!mediaplayers.Contains(player))
            {
                UnityEngine.Debug.Log("===========AddPlayer");
                mediaplayers.Add(player);
            }
        }

        /// <summary>
        /// The list always exists here, since ReleaseMediaPlayer only runs after
        /// CreateMediaPlayerCtrl has called AddPlayer.
        /// </summary>
        private static void  RemovePlayer(MediaPlayerController player)
        {
            if (mediaplayers.Contains(player))
            {
                UnityEngine.Debug.Log("==========RemovePlayer");
                mediaplayers.Remove(player);
            }


        }

        /// <summary>
        /// Pauses every registered controller whose player is playing; nothing resumes them
        /// afterwards.
        /// </summary>
        private static  void OnApplicationFreeze()
        {
            UnityEngine.Debug.Log("==========OnApplicationFreeze");
            for (int i = 0; i < mediaplayers.Count; i++)
            {
                MediaPlayerController playerController = mediaplayers[i];
                if (playerController != null)
                {
                    if (playerController._newMediaPlayer != null && playerController._newMediaPlayer.CurrentStates == ND.PPT.MediaPlayer.MediaPlayStates.Play)
                    {
                        playerController.OnPause();
                    }
                }
            }
        }

        /// <summary>
        /// Controllers paused by a window drag, kept so the drag's end can resume them.
        /// </summary>
        static List<MediaPlayerController> replayMediaPlayers = new List<MediaPlayerController>();
        /// <summary>
        /// Null until the first AddPlayer call.
        /// </summary>
        private static List<MediaPlayerController> mediaplayers;

        /// <summary>
        /// Clears the earlier list, then pauses each playing controller and records it for
        /// resuming.
        /// </summary>
        private static void OnWinWindowBeginDragHandler()
        {
            replayMediaPlayers.Clear();
            for (int i = 0; i < mediaplayers.Count; i++)
            {
                MediaPlayerController playerController = mediaplayers[i];
                if (playerController != null)
                {
                    if (playerController._newMediaPlayer != null && playerController._newMediaPlayer.CurrentStates == ND.PPT.MediaPlayer.MediaPlayStates.Play)
                    {
                        playerController.OnPause();
                        replayMediaPlayers.Add(playerController);
                    }
                }
            }
        }

        /// <summary>
        /// Resumes each recorded controller through OnPlay, which skips invalid videos, then
        /// empties the list.
        /// </summary>
        private static void OnWinWindowEndDragHandler()
        {
            for (int i = 0; i < replayMediaPlayers.Count; i++)
            {
                replayMediaPlayers[i].OnPlay();
            }
            replayMediaPlayers.Clear();
        }
    }
}
