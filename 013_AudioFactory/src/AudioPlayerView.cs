/*
 * Base class for the style views. It holds the UI root and a loading animation, exposes the
 * actions the presenter subscribes to, and supplies shared helpers for titles, time text and the
 * loading overlay. SetUp must run before SetLoadingBlock, because SetUp finds the LoadingBlock
 * child and builds the animation from that child's first child. Release destroys the UI, clears
 * every action and drops the presenter. GetView maps a style to a new concrete view, or to null
 * for None.
 */
using System;
using System.IO;

using UnityEngine;
using UnityEngine.UI;

namespace AudioFactory
{
    /// <summary>
    /// 音频播放器样式 --  视图
    /// </summary>
    internal abstract class AudioPlayerView : IAudioPlayerView, IRelease
    {
        protected const string NoMedia    = "无媒体";
        protected const string Waiting    = "请稍候......";
        protected const string NoTime     = "--:--";
        protected const string PlayFail   = "播放失败...";
        
        protected GameObject Root;
        protected Transform LoadingBlock;

        private LoadingAnimation _loading;
        
        private IAudioPlayerPresenter _presenter;

        protected abstract GameObject GetLoadingTarget();

        public IAudioPlayerPresenter Presenter
        {
            get { return _presenter; }
            set
            {
                _presenter = value;
                PresenterChanged(_presenter);
            }
        }

        public virtual void SetUp(GameObject root)
        {
            Root = root;
            
            LoadingBlock = Root.transform.Find("LoadingBlock");
            // Makes the overlay image fully transparent, so only the animation inside it is
            // visible.
            LoadingBlock.GetComponent<Image>().color = Color.clear;
            _loading = new LoadingAnimation(LoadingBlock.GetChild(0).gameObject);
        }

        public virtual void Release()
        {
            _loading.Release();
            UnityEngine.Object.Destroy(Root);
            Root = null;
            PlayEvent = null;
            PauseEvent = null;
            StopEvent = null;
            ProgressChangedEvent = null;
            VolumeChangedEvent = null;
            // Setting Presenter to null calls PresenterChanged(null), which the subclasses ignore.
            Presenter = null;
        }

        public Action PlayEvent { get; set; }
        protected void OnPlay()
        {
            // Play is requested only when a presenter exists and its proxy has a non-empty path.
            // With no presenter, the null-conditional yields null and nothing happens.
            if (!string.IsNullOrEmpty(_presenter?.Proxy.FilePath))
            {
                PlayEvent?.Invoke();
            }
        }
        
        public Action PauseEvent { get; set; }
        public Action StopEvent { get; set; }
        public Action<float> ProgressChangedEvent { get; set; }
        public Action<float> VolumeChangedEvent { get; set; }
        public virtual void OnPlayStausChanged(PlayStatus status)
        {
        }

        public virtual void OnFilePathChanged(string path)
        {
        }

        public virtual void OnProgressChanged(float progress)
        {
        }

        public virtual void Update()
        {

        }
        
        #region Help method

        /// <summary>
        /// 设置LoadingBlock是否显示
        /// </summary>
        /// <param name="loadingBlock">是否显示</param>
        protected void SetLoadingBlock(bool loadingBlock)
        {
            LoadingBlock.gameObject.SetActive(loadingBlock);

            var target = GetLoadingTarget();
            target.gameObject.SetActive(!loadingBlock);

            // The overlay and the target swap visibility. The animation is moved to the target's
            // position and given its size, so it takes the target's place on screen.
            _loading.Target.transform.position = target.transform.position;
            ((RectTransform) _loading.Target.transform).sizeDelta = ((RectTransform) target.transform).sizeDelta;
            
            if (loadingBlock)
            {
                _loading.Play();
            }
            else
            {
                _loading.Pause();
            }
        }

        /// <summary>
        /// 代理改变置方法
        /// </summary>
        protected virtual void PresenterChanged(IAudioPlayerPresenter presenter)
        {
            
        }

        /// <summary>
        /// 获取标题方法
        /// </summary>
        /// <returns></returns>
        protected string GetTitle()
        {
            // Returns an empty string when no presenter is attached. Otherwise it returns the file
            // name without extension (for example, "music/intro.mp3" gives "intro"), or NoMedia
            // when the path is empty.
            if (Presenter == null)
            {
                return string.Empty;
            }
            var path = Presenter.Proxy.FilePath;
            if (!string.IsNullOrEmpty(path))
            {
                return Path.GetFileNameWithoutExtension(path);
            }
            return NoMedia;
        }

        /// <summary>
        /// 进度格式化方法
        /// </summary>
        protected string TimeFormat(float time)
        {
            // Zero or negative times show "00:00". Fractions are truncated and minutes are not
            // capped: 125.7 s gives 02:05, and 3725 s gives 62:05.
            if (time <= 0)
            {
                return "00:00";
            }

            var s = (int)time;
            var m = 0;
            if (s >= 60)
            {
                m = s / 60;
                s = s % 60;
            }
            return string.Format("{0:D2}:{1:D2}", m, s);
        }
        
        public static IAudioPlayerView GetView(AudioPlayerStyle style)
        {
            IAudioPlayerView view = null;
            switch (style)
            {
                case AudioPlayerStyle.Complex:
                    view = new AudioPlayerComplexView();
                    break;
                case AudioPlayerStyle.Lite:
                    view = new AudioPlayerLiteView();
                    break;
                case AudioPlayerStyle.Simple:
                    view = new AudioPlayerSimpleView();
                    break;
                // None returns null, and values outside the enum throw.
                case AudioPlayerStyle.None:
                    break;
                default:
                    throw new ArgumentOutOfRangeException("style", style, null);
            }

            return view;
        }
        #endregion
    }
}
