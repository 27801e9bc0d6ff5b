/*
 * A singleton, created on first access, that holds the media layer's shared events and host hooks
 * and offers factories for video and audio items. The host supplies
 * GetCurrentSelectedObjListAction and GetMainCamFullRectAction. Without them, the selection reads
 * as null and the camera rect falls back to Camera.main. The constructor subscribes to
 * OnSelectedObjListChangeEvent, so each selection change hides the control panels of registered
 * items that are not selected. CreateVideo and CreateAudio copy interface data into a new item,
 * create it under the given parent, rename its Root and return it. GetVideo and GetAudio then look
 * the item up in ItemManager by that Root.
 */
using PriviZo.Common;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace PriviZo.MediaComponent
{
    public class MediaModule
    {
        public static MediaModule Instance
        {
            get {
                // The constructor is private, so this getter is the only way to obtain the
                // instance, and it is created on the first read.
                if (instance == null)
                {
                    instance = new MediaModule();
                }
                return instance;
            }
        }


        public OnCustomGizmoOprateStartUnityEvent OnCustomGizmoOprateStartEvent;
        public OnCustomGizmoOprateEndUnityEvent OnCustomGizmoOprateEndEvent;

        public UnityEvent OnEnterEditEvent = new UnityEvent();
        public UnityEvent OnExitEditEvent = new UnityEvent();
        public UnityEvent OnEnterPlayEvent = new UnityEvent();
        public UnityEvent OnExitPlayEvent = new UnityEvent();

		public UnityEvent OnFileSwitchCurrentPage = new UnityEvent();

		public UnityEvent OnPlayModelChangePage = new UnityEvent();

		public UnityEvent OnApplicationFreeze = new UnityEvent();

		public UnityEvent OnWinWindowBeginDragHandler = new UnityEvent ();

		public UnityEvent OnWinWindowEndDragHandler = new UnityEvent ();

		public OnSelectedObjListChangeUnityEvent OnSelectedObjListChangeEvent;

        /// <summary>
        /// Null when no provider is set, so readers such as ItemAudio.OnMouseExit check for null
        /// first.
        /// </summary>
        public List<GameObject> CurrentSelectedObjList {
            get {
                if (GetCurrentSelectedObjListAction != null)
                {
                    return GetCurrentSelectedObjListAction();
                }
                return null;
            }
        }

        private void OnSelectedObjListChange(List<GameObject> objList)
        {
            // A null or empty list hides every audio and video control panel.
            if(objList == null || objList.Count == 0)
            {
                //隐藏所有音频控制面板
                foreach (var gobj in ItemManager.Instance.DicItemAudio.Keys)
                {
                    ItemManager.Instance.DicItemAudio[gobj].SetMediaPlrCtrlsVisible(false);
                }
                //隐藏所有视频控制面板
                foreach (var gobj in ItemManager.Instance.DicItemVideo.Keys)
                {
                    ItemManager.Instance.DicItemVideo[gobj].SetMediaPlrCtrlsVisible(false);
                }
            }
            else
            {
                //隐藏没选中项音频控制面板
                foreach (var gobj in ItemManager.Instance.DicItemAudio.Keys)
                {
                    // The empty branch means selected items keep their current panel visibility;
                    // panels are only ever hidden here, never shown.
                    if (objList.Contains(gobj)) { }
                    else ItemManager.Instance.DicItemAudio[gobj].SetMediaPlrCtrlsVisible(false);
                }
                //隐藏没选中项视频控制面板
                foreach (var gobj in ItemManager.Instance.DicItemVideo.Keys)
                {
                    if (objList.Contains(gobj)) { }
                    else ItemManager.Instance.DicItemVideo[gobj].SetMediaPlrCtrlsVisible(false);
                }
            }
        }

        public OnKeyBoardUnityEvent OnKeyBoardEvent;
        public OnMouseUnityEvent OnMouseEvent;
        public OnItemEnterExitFullScreenPlayUnityEvent OnItemExitFullScreenPlayEvent;
        public OnItemEnterExitFullScreenPlayUnityEvent OnItemEnterFullScreenPlayEvent;

        public OnSnapShoterUnityEvent OnSnapShotEvent = new OnSnapShoterUnityEvent();

        public Func<List<GameObject>> GetCurrentSelectedObjListAction;
        public Func<Rect> GetMainCamFullRectAction;

        public Rect MainCamFullRect
        {
            get {
                // The rect is a normalized viewport rect, which is why AreaWidth and AreaHeight
                // multiply it by screen size.
                if (GetMainCamFullRectAction == null)
                    return Camera.main.rect;
                else
                    return GetMainCamFullRectAction();
            }
        }
        public float AreaWidth
        {
            // For example, a rect width of 0.5 on a 1920-pixel-wide screen gives 960.
            get { return MainCamFullRect.width * Screen.width; }
        }
        public float AreaHeight
        {
            get { return MainCamFullRect.height * Screen.height; }
        }
        private MediaModule()
        {
            OnCustomGizmoOprateStartEvent = new OnCustomGizmoOprateStartUnityEvent();
            OnCustomGizmoOprateEndEvent = new OnCustomGizmoOprateEndUnityEvent();
            OnSelectedObjListChangeEvent = new OnSelectedObjListChangeUnityEvent();
            // Subscribing here ties panel hiding to selection changes from the moment the
            // singleton exists.
            OnSelectedObjListChangeEvent.AddListener(OnSelectedObjListChange);
            OnItemEnterFullScreenPlayEvent = new OnItemEnterExitFullScreenPlayUnityEvent();
            OnItemExitFullScreenPlayEvent = new OnItemEnterExitFullScreenPlayUnityEvent();
            OnKeyBoardEvent = new OnKeyBoardUnityEvent();
            OnMouseEvent = new OnMouseUnityEvent();
        }

        #region Load & Unload
        /// <summary>
        /// 初始化媒体模块
        /// </summary>
        /// <param name="abPath"></param>
        public void Initialize(string abPath)
        {
            // Only the bundle path is stored; nothing is loaded here.
            EnvironmentConfig.ABBundlePath = abPath;
        }
        /// <summary>
        /// 自动加载资源和事件监听
        /// </summary>
        public void Load()
        {
        }

        /// <summary>
        /// 自动卸载资源和事件监听
        /// </summary>
        public void UnLoad()
        {
            // Destroys the shared objects held by MediaResources. Items created through this
            // module are not destroyed here.
            UnityEngine.Object.Destroy(MediaResources.UIFollow);
            UnityEngine.Object.Destroy(MediaResources.MediaCamera);
			UnityEngine.Object.Destroy (MediaResources.FullScreenCanvas);
		}
        #endregion

        #region Create & Get
        public GameObject CreateVideo(IItemVideoData itemVideoData, GameObject objVideoParent = null, UnityAction onVideoCreateCompletedCallback = null, string name = "default_video")
        {
            // Copies every playback setting plus size and transform from the interface into fresh
            // item data.
            var item = new ItemDataVideo
            {
                AbsolutePath = itemVideoData.VideoPath,
                StartSetting = itemVideoData.StartSetting,
                MediaMode = itemVideoData.MediaMode,
                FullScreenMode = itemVideoData.FullScreenMode,
                bLoop = itemVideoData.BLoop,
                IsSwitchEffect = itemVideoData.IsSwitchEffect,
                bCtrlsHide = itemVideoData.BCtrlsHide,
                bRewindAfterEnding = itemVideoData.BRewindAfterEnding,
                volumn = itemVideoData.Volumn,
                Height = itemVideoData.Height,
                Width = itemVideoData.Width,

                LocalPosition = itemVideoData.LocalPosition,
                LocalRotation = itemVideoData.LocalRotation,
                LocalScale = itemVideoData.LocalScale
            };
            ItemVideo video = new ItemVideo(item, onVideoCreateCompletedCallback);
            video.Create(objVideoParent);
            // Create names Root "Video=" plus the Id, and this overwrites that with the given
            // name.
            video.Root.name = name;

            return video.Root;
        }

        public ItemVideo GetVideo(GameObject objVideo)
        {
            return ItemManager.Instance.GetItemVideo(objVideo);
        }

        public GameObject CreateAudio(IItemAudioData itemAudioData, GameObject objAudioParent = null, UnityAction OnAudioCreateCompleted = null, string name = "default_audio")
        {
            // Width and Height are not copied here, so the audio root is sized from the defaults
            // of a new ItemDataAudio.
            var item = new ItemDataAudio
            {
                AbsolutePath = itemAudioData.AudioFile,
                isCrossPPTPlay = itemAudioData.IsCrossPPTPlay,
                isHideWhenPlay = itemAudioData.IsHideWhenPlay,
                isLoop = itemAudioData.IsLoop,
                startType = itemAudioData.StartType,
                volume = itemAudioData.Volume,
                controlTimer = itemAudioData.ControlTimer,

                LocalPosition = itemAudioData.LocalPosition,
                LocalRotation = itemAudioData.LocalRotation,
                LocalScale = itemAudioData.LocalScale,
                fileTitle = itemAudioData.FileTitle

            } ;

            ItemAudio audio = new ItemAudio(item, OnAudioCreateCompleted);
            audio.Create(objAudioParent);
            // As with video, this replaces the "Audio=" plus Id name set during Create.
            audio.Root.name = name;
            return audio.Root;
        }

        public ItemAudio GetAudio(GameObject objAudio)
        {
            return ItemManager.Instance.GetItemAudio(objAudio);
        }
		#endregion


		#region  Media & PPT
		/// <summary>
		/// 全屏画布显示距离
		/// </summary>
		/// <param name="distance">范围0-1</param>
		public void SetFullScreenCanvasPlaneDistance(float distance)
        {
            // Forwards the distance unchanged to MediaResources.
            MediaResources.SetFullScreenCanvasPlaneDistance(distance);
        }
        #endregion


        /// <summary>
        /// 设置媒体模块日志文件夹绝对路径,默认路径为null
        /// </summary>
        /// <param name="path"></param>
        public void SetMediaModuleLogDirPath(string path)
        {
            // Only the folder used for logging is set here.
            _Log.FileFolderPath = path;
        }

        static MediaModule instance = null;
    }

    /// <summary>
    /// Concrete subclasses of the generic UnityEvent, giving each event signature a named,
    /// non-generic type for the fields above.
    /// </summary>
    public class OnSelectedObjListChangeUnityEvent : UnityEvent<List<GameObject>> { }
    public class OnCustomGizmoOprateStartUnityEvent : UnityEvent<IEnumerable<GameObject>> { }
    public class OnCustomGizmoOprateEndUnityEvent : UnityEvent<IEnumerable<GameObject>> { }
    public class OnKeyBoardUnityEvent : UnityEvent<KeyBoardResonseInfo> { }
    public class OnMouseUnityEvent : UnityEvent<EMouseEvent, EMouseKey, MouseResonseInfo> { }
    public class OnItemEnterExitFullScreenPlayUnityEvent : UnityEvent<ItemVideo> { }
    public class OnSnapShoterUnityEvent : UnityEvent<GameObject> { }
}
