/*
 * Manages one video item through a VideoPlayerService, whose player object becomes the item's
 * Root. Create makes the service, parents and sizes Root from the ItemDataVideo, registers it with
 * ItemManager, puts it out of edit mode with its panel hidden, and fires the creation callback at
 * the end of the frame. The public control methods forward to the service and do nothing while it
 * is null, which is the case before Create. The transform properties write both to the data and,
 * when Root exists, to the live transform; SyncData copies the transform back. Destroy releases
 * the service and unregisters and destroys Root, and logs any exception instead of throwing it.
 */
using PriviZo.Common;
using PriviZo.DataProvider;
using PriviZo.DataProvider.BaseData;
using PriviZo.DataProvider.DataConvert;
using UnityEngine;

namespace PriviZo.MediaComponent
{
    /// <summary>
    /// 单个视频对象
    /// </summary>
    public class ItemVideo : BaseInstance
    {
        /// <summary>
        /// Set only by the constructor that takes a callback, and invoked once by
        /// VideoDelayCompleted.
        /// </summary>
        private UnityEngine.Events.UnityAction OnVideoCreateCompletedCallback;

        public ItemDataVideo ItemVideoData
        {
            get
            {
                return Data as ItemDataVideo;
            }
        }

        public bool IsParsed
        {
            get
            {
                return isParsed;
            }
        }

        /// <summary>
        /// 位置
        /// </summary>
        public Vector3 LocalPosition
        {
            get
            {
                return base.Data.LocalPosition;
            }

            set
            {
                // base.Data is the same object ItemVideoData casts, so this writes into the video
                // data.
                base.Data.LocalPosition = value;
                //调整实时位置
                if (Root != null)
                {
                    Root.transform.localPosition = value;
                }
            }
        }

        /// <summary>
        /// 旋转
        /// </summary>
        public Vector3 LocalRotation
        {
            get
            {
                return base.Data.LocalRotation;
            }

            set
            {
                base.Data.LocalRotation = value;
                //调整实时数据
                if (Root != null)
                {
                    // Setting Euler angles here gives the same rotation that ParseToParent builds
                    // with Quaternion.Euler from the same vector.
                    Root.transform.localEulerAngles = value;
                }
            }
        }

        /// <summary>
        /// 缩放
        /// </summary>
        public Vector3 LocalScale
        {
            get
            {
                return base.Data.LocalScale;
            }

            set
            {
                base.Data.LocalScale = value;
                // 调整实时数据
                if (Root != null)
                {
                    Root.transform.localScale = value;
                }
            }
        }

        public VideoPlayerService VideoPlayer
        {
            get
            {
                return _videoPlayer;
            }
        }

        public bool CanSwitchPageOnClick
        {
            get
            {
                // For video items this is always false.
                return false;
            }
        }

        private bool isParsed = false;
        [Regardless]
        private VideoPlayerService _videoPlayer = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        public ItemVideo()
        {
            Data = new ItemDataVideo();
        }

        public ItemVideo(ItemDataVideo data)
        {
            Data = data;
        }

        public ItemVideo(ItemDataVideo data, UnityEngine.Events.UnityAction OnVideoCreateCompletedActionCallback)
        {
            Data = data;
            OnVideoCreateCompletedCallback = OnVideoCreateCompletedActionCallback;
        }

        public override void Create(GameObject parent)
        {
            // A second Create call builds nothing new, but base.Create still runs.
            if (Root == null)
            {
                //new mediaplayer
                _videoPlayer = new VideoPlayerService();
                // The service builds the player under parent.transform, so parent must be non-null
                // here.
                Transform parenttf = _videoPlayer.CreateMediaPlayer(this, parent.transform);
                //解析的根节点
                Root = parenttf.gameObject;
                Root.name = "Video=" + Data.Id;
                // Reparents without keeping world position and applies the stored transform and
                // size.
                ParseToParent(parent);
                ItemManager.Instance.AddItemVideo(Root, this);

                // A new video starts outside edit mode with its control panel hidden, and is
                // registered before this.
                LeaveEditMode();
                SetMediaPlrCtrlsVisible(false);

                Task.CreateTask(VideoDelayCompleted());
            }
            base.Create(parent);
        }

        public override void Destroy()
        {
            // A failure in Release or in the registry removal is logged rather than propagated to
            // the caller.
            try
            {
                if (Root != null)
                {
                    if (_videoPlayer != null)
                    {
                        _videoPlayer.Release();
                    }
                    // ItemManager keys items by GameObject, so the entry is removed before Root is
                    // destroyed.
                    ItemManager.Instance.RemoveItemVideo(Root);

                    GameObject.Destroy(Root);
                }
            }
            catch (System.Exception e)
            {
                _Log.Error(this, "ItemVideo Destroy error:" + e);
            }
        }

        /// <summary>
        /// 等待一帧后回调创建完成
        /// </summary>
        public System.Collections.IEnumerator VideoDelayCompleted()
        {
            //等待一帧等待视频其他对象加载完成后回调initializing
            yield return new WaitForEndOfFrame();
            // Runs after the end-of-frame wait, so the callback comes after Create has returned.
            if (OnVideoCreateCompletedCallback != null)
            {
                OnVideoCreateCompletedCallback.Invoke();
            }
        }

        // 解析到IMedia层
        private GameObject ParseToParent(GameObject parentGameObj)
        {
            // All three references must be non-null. Otherwise Root is returned untouched.
            if (Root != null && ItemVideoData != null && parentGameObj != null)
            {
                //放到父节点下
                Transform tf = Root.transform;
                tf.SetParent(parentGameObj.transform, false);

                // 设置父节点内的位置信息
                tf.localPosition = ItemVideoData.LocalPosition;
                tf.localRotation = Quaternion.Euler(ItemVideoData.LocalRotation);
                tf.localScale = ItemVideoData.LocalScale;

                // 设置尺寸信息
                RectTransform rect = tf.GetComponent<RectTransform>();
                // Size is taken from the data. SyncData later reads it back from rect width and
                // height.
                rect.sizeDelta = new Vector2(ItemVideoData.Width, ItemVideoData.Height);
            }

            return Root;
        }

        /// <summary>
        /// Width and Height come from the rect size, which equals sizeDelta only when the anchors
        /// meet at one point.
        /// </summary>
        public override void SyncData()
        {
            base.SyncData();
            if(Root != null)
            {
                ItemVideoData.LocalPosition = Root.transform.localPosition;
                ItemVideoData.LocalRotation = Root.transform.localRotation.eulerAngles;
                ItemVideoData.LocalScale = Root.transform.localScale;
                if (Root.transform is RectTransform)
                {
                    ItemVideoData.Width = (Root.transform as RectTransform).rect.width;
                    ItemVideoData.Height = (Root.transform as RectTransform).rect.height;
                }
            }
        }
        #region 对外接口

        public void PrePlay()
        {
            if(_videoPlayer != null)
            {
                _videoPlayer.PrePlay();
            }
        }

        /// <summary>
        /// Ends playback and returns the player to window mode.
        /// </summary>
        public void PostPlay()
        {
            if (_videoPlayer != null)
            {
                _videoPlayer.Stop();
                _videoPlayer.SwitchToWindows();
            }
        }

        public void Play()
        {
            if (_videoPlayer != null)
            {
                // PrePlay runs before every Play, so callers do not need to call PrePlay
                // themselves.
                _videoPlayer.PrePlay();
                _videoPlayer.Play();
            }
        }

        public void Pause()
        {
            if (_videoPlayer != null)
            {
                _videoPlayer.Pause();
            }
        }

        public void Stop()
        {
            if (_videoPlayer != null)
            {
                _videoPlayer.Stop();
            }
        }

        public void Reset()
        {
            if (_videoPlayer != null)
            {
                _videoPlayer.Reset();
            }
        }

        /// <summary>
        /// 设置视频播放方式
        /// </summary>
        /// <param name="mode">超开xml文件中的枚举值顺序会变化，这里没使用超开头文件中定义tagPLAYERMODE,而是定义了一个相同顺序和数值的枚举</param>
        public void SetMediaPlrMode(MEDIA_MODE mode)
        {
            if (_videoPlayer != null)
            {
                _videoPlayer.iMediaMode = (int)mode;
            }
        }

        /// <summary>
        /// 是否开启窗口全屏动画
        /// </summary>
        public void SetMediaPlrSwitchEffect(bool isChecked)
        {
            if (_videoPlayer != null)
            {
                _videoPlayer.bSwitchEffect = isChecked;
            }
        }

        /// <summary>
        /// 视频开始的方式
        /// </summary>
        public void SetMediaPlrStartMode(PLAYING_SETTING playSetting)
        {
            if (_videoPlayer != null)
            {
                _videoPlayer.iStartSetting = (int)playSetting;
            }
        }
        /// <summary>
        /// 视频播放结束后的方式
        /// </summary>
        public void SetMediaPlrEndMode(PLAYING_SETTING playSetting)
        {
           
        }
        /// <summary>
        /// 全屏播放
        /// </summary>
        public void SetMediaPlrFullScreen()
        {
            // The full-screen index 0 is recorded before the switch so the service holds the new
            // mode when it switches; SetMediaPlrWindow does the same with 1.
            SetMediaPlrFullScreen(0);
            // ItemVideo passes 0 for full screen and 1 for window into this value, so the default
            // of 1 means window.
            if (_videoPlayer != null)
            {
                _videoPlayer.SwitchToScreen();
            }
           
        }
        /// <summary>
        /// 窗口默认播放 
        /// </summary>
        public void SetMediaPlrWindow()
        {
            SetMediaPlrFullScreen(1);
            if (_videoPlayer != null)
            {
                _videoPlayer.SwitchToWindows();
            }
        }

        /// <summary>
        /// 设置音量
        /// </summary>
        public void SetMediaVolume(float volume)
        {
            if (_videoPlayer != null)
            {
                _videoPlayer.SetVolumn(volume);
            }
        }

        /// <summary>
        /// 是否循环播放
        /// </summary>
        public void SetMediaPlrLoop(bool value)
        {
            if (_videoPlayer != null)
            {
                _videoPlayer.bLoop = value;
            }
        }

        public void SetMediaPlrCtrlHide(bool value)
        {
            if (_videoPlayer != null)
            {
                _videoPlayer.bCtrlsHide = value;
            }
        }

        /// <summary>
        /// 设置播放器控制面板是否可见
        /// </summary>
        public void SetMediaPlrCtrlsVisible(bool value)
        {
            if (_videoPlayer != null)
            {
                _videoPlayer.SetCtlPanelVisible(value);
            }
        }

        public void EnterEditMode()
        {
            if (_videoPlayer != null)
            {
                _videoPlayer.EnterEditMode();
            }
        }

        public void LeaveEditMode()
        {
            if (_videoPlayer != null)
            {
                _videoPlayer.LeaveEditMode();
            }
        }

        /// <summary>
        /// Index convention used by the two callers above: 0 means full screen and 1 means window.
        /// </summary>
        private void SetMediaPlrFullScreen(int index)
        {
            if (_videoPlayer != null)
            {
                _videoPlayer.iFullScreenMode = index;
            }
        }

        public void AddWindowBtnClickEvent( UnityEngine.Events.UnityAction OnSwitchWindowBtnClickEvent)
        {
            if (_videoPlayer != null)
            {
                _videoPlayer.AddWindowBtnClickEvent(OnSwitchWindowBtnClickEvent);
            }
        }

        public void AddFullScreenBtnClickEvent(UnityEngine.Events.UnityAction OnSwitchFullScreenBtnClickEvent)
        {
            if (_videoPlayer != null)
            {
                _videoPlayer.AddFullScreenBtnClickEvent(OnSwitchFullScreenBtnClickEvent);
            }
        }
        public void AddMediaPlayEndEvent(UnityEngine.Events.UnityAction OnMoviePlayEnd)
        {
            if (_videoPlayer != null)
            {
                _videoPlayer.AddMoviePlayEndEvent(OnMoviePlayEnd);
            }
        }

        public void SetCtrlPanelTag(string tag)
        {
            if (_videoPlayer != null)
            {
                _videoPlayer.SetCtlPanelTag(tag);
            }
        }

        public void SetCtrlPanelLayer(int layer)
        {
            if (_videoPlayer != null)
            {
                _videoPlayer.SetCtrlPanelLayer(layer);
            }
        }


        public void SetTransModelTag(string tag)
        {
            if (Root != null)
            {
                // Applies the tag to every child under Root through AppUtility.
                AppUtility.SetGameObjectAllChildTag(Root.transform, tag);
            }
        }

        public void SetActive(bool active)
        {
            if (Root != null)
            {
                Root.SetActive(active);
            }
            if (_videoPlayer != null)
            {
                // Deactivating also hides the control panel, but activating leaves it hidden.
                if (!active)
                {
                    _videoPlayer.SetCtlPanelVisible(active);
                }
            }
        }

        #endregion

    }   
}
#pragma warning restore
