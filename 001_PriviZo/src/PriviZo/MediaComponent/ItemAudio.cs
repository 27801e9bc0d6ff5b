/*
 * Manages one audio item built from three parts: a root object made from a prefab, a separate
 * player object placed under a shared "AudioPlayers" container, and a control panel that follows
 * the root on screen. Settings live in an ItemDataAudio. Create builds and registers the root
 * synchronously, then schedules AudioInit as a task. AudioInit creates the player and panel, loads
 * the file and finally fires OnAudioCreateCompletedCallback. Until that task has run, AudioPlayer
 * and AudioController are null, and Play, Pause and Stop return without effect. Those three calls
 * report through StateChangeDelegate so listeners can read GetPlayState. Destroy stops playback,
 * unhooks the panel's volume events and removes the player, the panel and the root.
 */
using PriviZo.Common;
using PriviZo.DataProvider.BaseData;
using PriviZo.DataProvider.DataConvert;
using ND.PPT.MediaPlayer;
using RenderHeads.Media.AVProVideo;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace PriviZo.MediaComponent
{
    public class ItemAudio : BaseInstance
    {
        /// <summary>
        /// 当音频播放对象创建完毕时调用
        /// </summary>
        public UnityAction OnAudioCreateCompletedCallback;


        #region 音频播放器组件及其容器对象
        /// <summary>
        /// Set in AudioInit from the PPTMediaPlayer on the player object. It is null before then,
        /// which is why most control methods check it first.
        /// </summary>
        [Regardless]
        IMediaPlayerCtrl _audioPlayer;
        /// <summary>
        /// The player object is kept apart from Root, under the "AudioPlayers" container rather
        /// than the item's parent, so Destroy has to remove it separately.
        /// </summary>
        [Regardless]
        GameObject _playerObj;
        /// <summary>
        /// Panel instance created once in AudioInit. Its volume events are subscribed there and
        /// unsubscribed in Destroy.
        /// </summary>
        [Regardless]
        AudioPlayerView audioController;
        #endregion

        #region 获取音频播放器组件对象
        /// <summary>
        /// 获取音频播放器组件对象
        /// </summary>
        public IMediaPlayerCtrl AudioPlayer
        {
            get { return _audioPlayer; }
        }
        #endregion

        #region 获取或设置本基类实例数据对象
        /// <summary>
        /// 获取本基类实例数据对象
        /// </summary>
        public ItemDataAudio ItemDataAudio
        {
            get
            {
                return Data as ItemDataAudio;
            }
        }
        #endregion

        #region 音频状态改变委托
        /// <summary>
        /// 自定义音频状态枚举
        /// </summary>
        public enum AudioPlayBackState { playing, paused, stoped } // custom data
        /// <summary>
        /// 音频状态改变委托
        /// </summary>
        /// <param name="itemAudio"></param>
        public delegate void StateChangeCallBack(ItemAudio itemAudio);

        [Regardless]
        StateChangeCallBack stateChangeCallBack;
        /// <summary>
        /// 音频状态改变委托对象
        /// </summary>
        public StateChangeCallBack StateChangeDelegate
        {
            // Assigning replaces any previous delegate instead of adding to it, so only the last
            // one assigned is called unless callers combine delegates themselves.
            set { stateChangeCallBack = value; }
            get { return stateChangeCallBack; }
        }
        #endregion

        /// <summary>
        /// 音量变化开始时的音量
        /// </summary>
        float oldvalue;

        #region 音频属性
        /// <summary>
        /// 音量
        /// </summary>
        public float Volume
        {
            // Reads and writes only the stored data and does not reach the live player;
            // SetMediaVolume is what updates both.
            get { return ItemDataAudio.volume; }
            set { ItemDataAudio.volume = value; }
        }

        /// <summary>
        /// 控制计时
        /// </summary>
        public float ControlTimer
        {
            get { return ItemDataAudio.controlTimer; }
            set { ItemDataAudio.controlTimer = value; }
        }

        /// <summary>
        /// 是否循环播放
        /// </summary>
        public bool IsLoop
        {
            get { return ItemDataAudio.isLoop; }
            set
            {
                ItemDataAudio.isLoop = value;
                // The live player is updated only if it exists. Before AudioInit runs, the value
                // waits in the data, and AudioInit copies it to the player when it is created.
                if (_audioPlayer != null)
                    _audioPlayer.Isloop = value;
            }
        }

        /// <summary>
        /// 音频控制面板
        /// </summary>
        public AudioPlayerView AudioController
        {
            get { return audioController; }
            set { audioController = value; }
        }

        /// <summary>
        /// 是否跨页播放
        /// </summary>
        public bool IsCrossPPTPlay
        {
            get { return ItemDataAudio.isCrossPPTPlay; }
            set { ItemDataAudio.isCrossPPTPlay = value; }
        }

        /// <summary>
        /// 播放时是否隐藏
        /// </summary>
        public bool IsHideWhenPlay
        {
            get { return ItemDataAudio.isHideWhenPlay; }
            set { ItemDataAudio.isHideWhenPlay = value; }
        }

        /// <summary>
        /// 开始播放方式
        /// </summary>
        public AudioStartType StartType
        {
            get { return ItemDataAudio.startType; }
            set
            {
                if (ItemDataAudio.startType != value)
                {
                    ItemDataAudio.startType = value;
                }
            }
        }

        /// <summary>
        /// 文件标题
        /// </summary>
        public string FileTitle
        {
            get { return ItemDataAudio.fileTitle; }
            set { ItemDataAudio.fileTitle = value; }
        }
        #endregion

        #region 重载本类构造函数
        /// <summary>
        /// 构造一个ItemAudio类默认实例
        /// </summary>
        public ItemAudio()
        {
            // A fresh data object means the ItemDataAudio property is non-null from the start.
            Data = new ItemDataAudio();
        }
        /// <summary>
        /// 构造一个带音频实例数据ItemAudio类实例
        /// </summary>
        /// <param name="data">音频实例数据对象</param>
        public ItemAudio(ItemDataAudio data)
        {
            Data = data;
        }
        /// <summary>
        /// 构造一个带音频实例数据及音频生成完毕时回调方法的ItemAudio类实例
        /// </summary>
        /// <param name="data">音频实例数据对象</param>
        /// <param name="OnAudioCreateCompletedCallback">音频生成完毕时回调方法</param>
        public ItemAudio(ItemDataAudio data, UnityAction OnAudioCreateCompletedCallback)
        {
            Data = data;
            this.OnAudioCreateCompletedCallback = OnAudioCreateCompletedCallback;
        }
        /// <summary>
        /// 构造一个带接口音频数据接口实例的ItemAudio类实例
        /// </summary>
        /// <param name="data">音频实例数据接口实例</param>
        public ItemAudio(IItemAudioData data)
        {
            // Only the playback settings and the file path are copied from the interface. Size,
            // position, rotation, scale and file title keep whatever a new ItemDataAudio gives
            // them.
            ItemDataAudio _dataAudio = new ItemDataAudio
            {
                isCrossPPTPlay = data.IsCrossPPTPlay,
                isHideWhenPlay = data.IsHideWhenPlay,
                isLoop = data.IsLoop,
                startType = data.StartType,
                volume = data.Volume,
                controlTimer = data.ControlTimer,
                AbsolutePath = data.AudioFile
            };
            Data = _dataAudio;
        }
        #endregion

        #region 重载BaseInstance音频对象创建方法
        /// <summary>
        /// 重载BaseInstance音频实例对象创建方法
        /// </summary>
        /// <param name="parent">父容器</param>
        public override void Create(GameObject parent)
        {
            // The Root check means a second Create call builds nothing new, although base.Create
            // still runs each time.
            if (Root == null)
            {
                // 预制音频实例
                GameObject prefAudio = MediaResources.AUDIO_PREFAB;
                // If the prefab is missing, the only result is a log line: Root stays null,
                // nothing is registered and AudioInit is not scheduled.
                if (prefAudio != null)
                {
                    // 根据预制音频实例生成根实例物体
                    Root = GameObject.Instantiate(prefAudio);
                    // 重构根实例物体名称（生成其ID）
                    Root.name = "Audio=" + ItemDataAudio.Id;
                    //绑定实例的父容器
                    ParseToParent(parent);
                    // 重置根实例物体宽高属性
                    RectTransform trans = Root.GetComponent<RectTransform>();
                    // The size comes from the data; the Vector3 converts to the Vector2 sizeDelta
                    // and drops z.
                    trans.sizeDelta = new Vector3(ItemDataAudio.Width, ItemDataAudio.Height);
                    // 重置根实例物体碰撞体积
                    var boxCollider = Root.GetComponent<BoxCollider>();
                    if (boxCollider == null)
                    {
						boxCollider = Root.AddComponent<BoxCollider>();
                    }
                    // The collider matches the rect with zero depth. For example, a 200x80 item
                    // gets a box of 200x80x0.
                    boxCollider.size = new Vector3(trans.sizeDelta.x, trans.sizeDelta.y, 0);
                    // 音频实例初始化
                    Task.CreateTask(AudioInit(), true);
                    // Registering under Root lets GetAudio and the selection handling in
                    // MediaModule find this item from its GameObject.
                    ItemManager.Instance.AddItemAudio(Root, this);
                }
                else {
                    Debug.Log("## Uni Output ## cls:ItemAudio func:OnCreateModel info: obj audio null ");
                }
            }
            base.Create(parent);
        }
        #endregion

        #region  绑定该音频实例对象至其父容器Root内
        /// <summary>
        /// 绑定该音频实例对象至其父容器Root内
        /// </summary>
        /// <param name="parentGameObj">父容器</param>
        /// <returns>成功：返回绑定至父容器的实例音频对象；失败：null</returns>
        GameObject ParseToParent(GameObject parentGameObj)
        {
            // All three references must be non-null. Otherwise Root is returned unchanged and
            // unparented.
            if (Root != null && ItemDataAudio != null && parentGameObj != null)
            {
                Transform rootTransform = Root.transform;
                // Passing false to SetParent keeps local values, so the position, rotation and
                // scale stored in the data are applied as local values under the new parent.
                rootTransform.SetParent(parentGameObj.transform, false);
                rootTransform.localPosition = ItemDataAudio.LocalPosition;
                rootTransform.localRotation = Quaternion.Euler(ItemDataAudio.LocalRotation);
                rootTransform.localScale = ItemDataAudio.LocalScale;
                rootTransform.GetComponent<RectTransform>().sizeDelta = new Vector2(ItemDataAudio.Width, ItemDataAudio.Height);
            }
            return Root;
        }
        #endregion

        #region 重载BaseInstance音频实例实例销毁方法
        /// <summary>
        /// 重载BaseInstance音频实例实例销毁方法
        /// </summary>
        public override void Destroy()
        {
            // Stop runs first so the panel UI is reset and the state callback fires while the
            // player still exists.
            Stop();
            if (_audioPlayer != null && _playerObj != null)
                GameObject.Destroy(_playerObj);
            if (audioController != null)
            {
                // Unsubscribing before the panel is destroyed stops its events from still pointing
                // at this item.
                audioController.onChangeVolumeStart -= OnVolumeChangeStart;
                audioController.onChangeVolumeEnd -= OnVolumeChangeEnd;
                GameObject.Destroy(audioController.gameObject);
            }
            if (Root != null)
            {
                // ItemManager keys items by their GameObject, so the entry is removed before Root
                // is destroyed.
                ItemManager.Instance.RemoveItemAudio(Root);
                GameObject.Destroy(Root);
            }
            base.Destroy();
        }
        #endregion

        #region 音频实例初始化
        /// <summary>
        /// 音频实例初始化
        /// </summary>
        /// <returns></returns>
        public IEnumerator AudioInit()
        {

            #region Medialyer播放器
            // Yields one frame first, so the rest of this method runs after Create, including
            // base.Create, has returned.
            yield return null;
            // 音频播放器实例（预制）
            GameObject prefAudioPlayer = MediaResources.AUDIO_PLAYER;
            // 实例化音频播放器
            _playerObj = GameObject.Instantiate(prefAudioPlayer);
            _playerObj.name = "Audio=" + ItemDataAudio.Id;
            _audioPlayer = _playerObj.GetComponent<PPTMediaPlayer>();
            // Loop and volume are copied to the player only when the prefab actually has the
            // player component.
            if (_audioPlayer != null)
            {
                _audioPlayer.Isloop = IsLoop;
                _audioPlayer.Volume = Volume;
            }
            // 获取音频播放器的容器（检测是否存在）
            GameObject audioContainer = GameObject.Find("AudioPlayers");
            // The first audio item creates the container at the scene root. Later items find it by
            // name and reuse it, so all audio players gather under one object.
            if (audioContainer == null)
            {
                audioContainer = new GameObject();
                audioContainer.name = "AudioPlayers";
                audioContainer.transform.SetParent(null);
            }
            _playerObj.transform.SetParent(audioContainer.transform);
            #endregion

            #region UI控制面板
            // 实例化音频控制面板
            GameObject prebAudioPlayerCtrl = MediaResources.AUDIO_CONTROLPANEL;

            // The panel is created only once per item, and only if its prefab is available.
            if (audioController == null && prebAudioPlayerCtrl != null)
            {
                GameObject playerGobj = GameObject.Instantiate(prebAudioPlayerCtrl);
                AudioController = playerGobj.GetComponent<AudioPlayerView>();
                if (AudioController != null)
                {
                    // The panel lives under the shared UIFollow object rather than under Root. A
                    // UIStalkers component is added if missing so the panel can follow the item
                    // via StalkTo below.
                    AudioController.transform.SetParent(MediaResources.UIFollow.transform);
                    AudioController.transform.localScale = Vector3.one;
                    UIStalkers ctrler = AudioController.GetComponent<UIStalkers>();
                    if (ctrler == null)
                    {
                        ctrler = AudioController.gameObject.AddComponent<UIStalkers>();
                    }
                    AudioController.onChangeVolumeStart += OnVolumeChangeStart;
                    AudioController.onChangeVolumeEnd += OnVolumeChangeEnd;
                }
            }
            #endregion

            string filePath = ItemDataAudio.AbsolutePath;
            // A missing file is only logged. The player is then never loaded and none of the three
            // listeners are attached.
            if (System.IO.File.Exists(filePath))
            {
                _audioPlayer.OnMovieEnd.AddListener(OnAudioEnd);
                _audioPlayer.OnMovieReady.AddListener(OnAudioReady);
                _audioPlayer.Load(filePath);
                _audioPlayer.OnMovieErrorOccurred.AddListener(OnAudioError);
            }
            else
            {
                _Log.Error(this, "Invalid Audio filePath : " + ItemDataAudio.AbsolutePath);
            }

            if (AudioController != null)
            {
                // The panel is bound to this item first. Hover handlers go on Root only if Root
                // has a UIAudioItem.
                AudioController.Init(this);
                UIAudioItem uiAudio = Root.GetComponent<UIAudioItem>();
                if (uiAudio != null)
                {
                    uiAudio.ControlPanel = AudioController.gameObject;
                    UIEventListen.Get(Root).onEnter = OnMouseEnter;
                    UIEventListen.Get(Root).onExit = OnMouseExit;
                }
                RectTransform rt = Root.GetComponent<RectTransform>();
                if (rt != null)
                    AudioController.StalkTo(rt);
            }
            // The panel starts hidden; OnMouseEnter shows it on hover.
            SetMediaPlrCtrlsVisible(false);
            // 绑定播放委托
            if (OnAudioCreateCompletedCallback != null)
                OnAudioCreateCompletedCallback();
        }

        /// <summary>
        /// Hides the panel when the pointer leaves Root. The panel stays open if the pointer moved
        /// onto the panel itself, or if Root is in the current selection, which is what the empty
        /// branch below keeps.
        /// </summary>
        private void OnMouseExit(PointerEventData eventData)
        {
            // A null raycast target, meaning the pointer is over nothing, skips the check for
            // moving onto the panel.
            if (null != eventData.pointerCurrentRaycast.gameObject)
            {
                // 判断是否进入控制面板？
                if (AppUtility.IsParent(eventData.pointerCurrentRaycast.gameObject.transform, AudioController.transform))
                {
                    return;
                }
            }

            // 判断是否进入选择列表？
            if (MediaModule.Instance.CurrentSelectedObjList != null && MediaModule.Instance.CurrentSelectedObjList.Contains(Root))
            {
            }
            else if (AudioController != null)
                AudioController.ShowControlPanel(false);
        }
        
        private void OnMouseEnter(PointerEventData eventData)
        {
            if (AudioController != null)
                AudioController.ShowControlPanel(true);
        }
        void OnAudioError(System.Exception arg0)
        {
            _Log.Error(this, string.Format("AudioError : {0}", arg0.ToString()));
        }
        #endregion

        #region 更新数据至数据对象
        /// <summary>
        /// 更新数据至数据对象
        /// </summary>
        public override void SyncData()
        {
            // Writes the live transform back into the data, the inverse of ParseToParent. Width
            // and Height come from rect size, which equals sizeDelta only when the anchors meet at
            // one point.
            base.SyncData();
            if (Root != null)
            {
                Transform trans = Root.transform;
                ItemDataAudio.LocalPosition = trans.localPosition;
                ItemDataAudio.LocalRotation = trans.localRotation.eulerAngles;
                ItemDataAudio.LocalScale = trans.localScale;
                if (trans is RectTransform)
                {
                    ItemDataAudio.Width = (trans as RectTransform).rect.width;
                    ItemDataAudio.Height = (trans as RectTransform).rect.height;
                }
            }
        }
        #endregion

        #region 音频播放结束
        /// <summary>
        /// 音频播放结束
        /// </summary>
        public void OnAudioEnd()
        {
            // The panel is told first, then the state callback runs, and a looping item is
            // restarted by pressing the panel's own play button. All of this depends on
            // AudioController being set.
            AudioController.onPlayingFinished();
            if (stateChangeCallBack != null)
            {
                stateChangeCallBack(this);
            }
            if (IsLoop)
            {
                AudioController.OnBtnPlayClick();
            }
        }
        #endregion

        #region 音频播放准备好后
        /// <summary>
        /// 音频播放准备好后
        /// </summary>
        public void OnAudioReady()
        {
            string errorReason = string.Empty;
            // Success does nothing here; the only outcome is a log entry when the player reports
            // an error or the media has no audio track.
            if (!_audioPlayer.IsError(out errorReason) && _audioPlayer.mediaInfo.hasAudio)
            {

            }
            else
            {
                _Log.Error(this, "无效音频文件，错误信息：" + errorReason);
            }
        }

        #region 音频实例控制

        #region 播放
        /// <summary>
        /// 播放音频实例
        /// </summary>
        public void Play()
        {
            if (_audioPlayer == null)
                return;

            // The state callback runs after Play, so a listener sees the call already made on the
            // player.
            _audioPlayer.Play();
            if (stateChangeCallBack != null)
                stateChangeCallBack(this);
        }
        #endregion

        #region 暂停
        /// <summary>
        /// 暂停音频实例
        /// </summary>
        public void Pause()
        {
            if (_audioPlayer == null)
                return;
            _audioPlayer.Pause();
            if (stateChangeCallBack != null)
                stateChangeCallBack(this);
        }
        #endregion
        #region 停止
        /// <summary>
        /// 停止音频实例
        /// </summary>
        public void Stop()
        {
            if (_audioPlayer == null)
                return;
            // Unlike in Play and Pause, the callback here runs before the player is stopped, so
            // GetPlayState read inside it still reports the state from before the stop.
            if (audioController != null)
            {
                audioController.ResetUIState();
            }
            if (stateChangeCallBack != null)
                stateChangeCallBack(this);

            _audioPlayer.Stop();
        }
        #endregion
        #endregion

        /// <summary>
        /// 设置音频播放进度（进度条拖动）
        /// </summary>
        /// <param name="pos"></param>
        public void SetAudioPosition(float pos)
        {
            if (_audioPlayer != null)
            {
                // pos is in milliseconds, the same unit GetCurrentTimeString divides by 1000.
                _audioPlayer.SeekTimeMs = pos;
            }
        }


        /// <summary>
        /// 设置是否循环播放（循环按钮是否进入）
        /// </summary>
        /// <param name="value"></param>
        public void SetMediaPlrLoop(bool value)
        {
            IsLoop = value;
        }

        /// <summary>
        /// 设置控制面板可见性
        /// </summary>
        /// <param name="visible"></param>
        public void SetMediaPlrCtrlsVisible(bool visible)
        {
            if (AudioController != null)
            {
                AudioController.ShowControlPanel(visible);
            }
        }
        /// <summary>
        /// 设置音量
        /// </summary>
        /// <param name="vol"></param>
        public void SetMediaVolume(float vol)
        {
            // Scales a 0–10 style value down by ten. For example, 5 becomes 0.5 for the player,
            // the data and the slider. The data is updated only when the player exists.
            vol /= 10f;
            if (_audioPlayer != null)
            {
                _audioPlayer.Volume = vol;
                this.Volume = vol;
            }
            if (audioController != null)
            {
                //音量变化 这里不触发变更音量的回调
                audioController.SetVolumeSliderWithoutListener(vol);
            }
        }
        //恢复音量
        public void RecoverVolume()
        {
        }

        //音量变化开始
        public void OnVolumeChangeStart(float value)
        {
            this.oldvalue = value;
        }

        //音量变化结束
        public void OnVolumeChangeEnd(float value)
        {
        }

        public void AddMediaPlayEndEvent(UnityAction OnMediaPlayEnd)
        {
            if (_audioPlayer != null)
            {
                // Added beside the OnAudioEnd listener from AudioInit. If this is called before
                // AudioInit, the action is dropped.
                _audioPlayer.OnMovieEnd.AddListener(OnMediaPlayEnd);
            }
        }
        #endregion
        #region 获取属性&控制属性
        public float GetVolume()
        {
            // Reads the live player, not the stored Volume, so this returns 0 before AudioInit
            // even if the data holds a value.
            float vol = 0f;
            if (_audioPlayer != null)
            {
                vol = _audioPlayer.Volume;
            }
            return vol;
        }

        /// <summary>
        /// 获取当前播放时间
        /// </summary>
        /// <returns></returns>
        public string GetCurrentTimeString()
        {
            float currenttime = 0f;
            if (_audioPlayer != null)
            {
                currenttime = _audioPlayer.SeekTimeMs;
            }
            // Converts milliseconds to seconds for formatting. For example, 83500 becomes 83.5.
            currenttime /= 1000;
            return Helper.GetTimeString(currenttime);
        }

        /// <summary>
        /// 获取总时长
        /// </summary>
        /// <returns></returns>
        public string GetTotalTimeString()
        {
            float totalTime = 0f;
            if (_audioPlayer != null && _audioPlayer.mediaInfo != null)
            {
                totalTime = _audioPlayer.mediaInfo.duration;
            }
            // Duration is treated as milliseconds here, whereas GetAudioLength returns it without
            // conversion.
            totalTime /= 1000;
            return Helper.GetTimeString(totalTime);
        }

        /// <summary>
        /// 获取当前播放状态
        /// </summary>
        /// <returns></returns>
        public AudioPlayBackState GetPlayState()
        {
            if (_audioPlayer != null)
            {
                // A missing player, and any player state other than Playing or Paused, both map to
                // stoped.
                if (_audioPlayer.CurrentStates == MediaPlayStates.Playing)
                    return AudioPlayBackState.playing;
                else if (_audioPlayer.CurrentStates == MediaPlayStates.Paused)
                    return AudioPlayBackState.paused;
            }
            return AudioPlayBackState.stoped;
        }

        public string GetTimeString(float time)
        {
            return Helper.GetTimeString(time);
        }

        /// <summary>
        /// Returns the raw duration in milliseconds, or 0 with no player or media info.
        /// </summary>
        public float GetAudioLength()
        {
            float audiolength = 0f;
            if (_audioPlayer != null && _audioPlayer.mediaInfo != null)
            {
                audiolength = _audioPlayer.mediaInfo.duration;
            }
            return audiolength;
        }
        /// <summary>
        /// Returns the raw position in milliseconds, or 0 with no player.
        /// </summary>
        public float GetAudioPosition()
        {
            float position = 0f;
            if (_audioPlayer != null)
            {
                position = _audioPlayer.SeekTimeMs;
            }
            return position;
        }
        #endregion

        /// <summary>
        /// 刷新音频文件路径，重新载入
        /// </summary>
        public void Refresh()
        {
            // Reloads the path currently in the data. The listeners added in AudioInit stay
            // attached, and nothing happens if the player does not exist yet.
            if (_audioPlayer != null)
            {
                string tmpPath = ItemDataAudio.AbsolutePath;
                _audioPlayer.Load(tmpPath);
            }
        }
        /// <summary>
        /// 设置可见性
        /// </summary>
        /// <param name="active"></param>
        public void SetActive(bool active)
        {
            // Root must exist. Deactivating also hides the panel, but activating does not show it,
            // so the panel waits for a hover.
            Root.SetActive(active);
            if (!active && AudioController != null)
                audioController.ShowControlPanel(false);
        }
    }
}
