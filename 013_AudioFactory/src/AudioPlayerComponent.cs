/*
 * MonoBehaviour front for one player object. Most properties and playback calls forward to the
 * proxy held by its presenter, while Style picks, builds and swaps the visual view. Awake creates
 * the presenter, with a proxy on this same object, and a view creator. Setting Style releases the
 * old view, instantiates the new style's prefab under the StyleLoader child, sets it up and hands
 * it to the presenter, which rewires the events. Update drives the view every frame, and OnDestroy
 * releases the view and the presenter.
 */
using System;
using UnityEngine;

namespace AudioFactory
{
    /// <summary>
    /// 播放器组件
    /// </summary>
    public class AudioPlayerComponent : MonoBehaviour, IPlayer
    {
        #region Presenter

        /// <summary>
        /// Created in Awake and cleared in OnDestroy. Every forwarding property reads it, so these
        /// properties work only between those two calls.
        /// </summary>
        private IAudioPlayerPresenter _presenter;

        /// <summary>
        /// 代理
        /// </summary>
        public IAudioPlayerProxy Proxy
        {
            get { return _presenter.Proxy; }
            // Assigning a new proxy leaves the event subscriptions made for the current view on
            // the previous proxy. They move only when the view is set again.
            set { _presenter.Proxy = value; }
        }

        /// <summary>
        /// 音频文件的文件路径
        /// </summary>
        public string FilePath
        {
            get { return Proxy.FilePath; }
            set { Proxy.FilePath = value; }
        }

        /// <summary>
        /// 网络请求的ID
        /// </summary>
        public string NdrGuid
        {
            get { return Proxy.NdrGuid; }
            set { Proxy.NdrGuid = value; }
        }

        /// <summary>
        /// 是否循环
        /// </summary>
        public bool IsLoop
        {
            get { return Proxy.IsLoop; }
            set { Proxy.IsLoop = value; }
        }

        /// <summary>
        /// 是否自动播放
        /// </summary>
        public bool IsAutoPlay
        {
            get { return Proxy.IsAutoPlay; }
            set { Proxy.IsAutoPlay = value; }
        }
        
        /// <summary>
        /// 是否在播放
        /// </summary>
        public bool IsPlaying => Proxy.IsPlaying;

        /// <summary>
        /// 声量
        /// </summary>
        public float Volume
        {
            get { return Proxy.Volume; }
            set { Proxy.Volume = value; }
        }

        /// <summary>
        /// 进度
        /// [0F,1F]
        /// </summary>
        public float Progress
        {
            get { return Proxy.Progress; }
            set { Proxy.Progress = value; }
        }

        /// <summary>
        /// 进度条持续时间
        /// </summary>
        public float Duration
        {
            get { return Proxy.Duration; }
            set { Proxy.Duration = value; }
        }

        /// <summary>
        /// 音频播放时间（单位s）
        /// </summary>
        public float Time
        {
            get { return Proxy.Time; }
            set { Proxy.Time = value; }
        }

        /// <summary>
        /// 音频总时长（单位s）
        /// </summary>
        public float Length => Proxy.Length;

        /// <summary>
        /// 播放速度
        /// </summary>
        public float Speed
        {
            get { return Proxy.Speed; }
            set { Proxy.Speed = value; }
        }

        /// <summary>
        /// 音调
        /// </summary>
        public float Pitch
        {
            get { return Proxy.Pitch; }
            set { Proxy.Pitch = value; }
        }

        /// <summary>
        /// 是否开启3D音效
        /// </summary>
        public bool Audio3D
        {
            get { return Proxy.Audio3D; }
            set { Proxy.Audio3D = value; }
        }

        /// <summary>
        /// 设置多普勒级别
        /// </summary>
        public float DopplerLevel
        {
            get { return Proxy.DopplerLevel; }
            set { Proxy.DopplerLevel = value; }
        }

        /// <summary>
        /// 设置源的扬声器扩展角度
        /// </summary>
        public float Spread
        {
            get { return Proxy.Spread; }
            set { Proxy.Spread = value; }
        }

        /// <summary>
        /// 设置音频衰减模式
        /// </summary>
        public AudioRolloffMode RolloffMode
        {
            get { return Proxy.RolloffMode; }
            set { Proxy.RolloffMode = value; }
        }

        /// <summary>
        /// 设置最近距离
        /// </summary>
        public float MinDistance
        {
            get { return Proxy.MinDistance; }
            set { Proxy.MinDistance = value; }
        }

        /// <summary>
        /// 设置最大距离
        /// </summary>
        public float MaxDistance
        {
            get { return Proxy.MaxDistance; }
            set { Proxy.MaxDistance = value; }
        }
        #endregion

        #region Style
        
        private IAudioPlayerView _view;

        private IAudioPlayerViewCreator _viewCreator;
        
        private AudioPlayerStyle _style;
        /// <summary>
        /// 设置样式
        /// </summary>
        public AudioPlayerStyle Style
        {
            get { return _style; }
            set
            {
                // Equal values are ignored, so assigning the style the component already has does
                // not rebuild the view. This includes the enum's default value on a new component.
                if (_style == value) return;
                SetStyle(value);
            }
        }
        
        private Transform _styleLoader;
        
        private void SetStyle(AudioPlayerStyle value)
        {
            // The old view's Release destroys its UI root, clears its actions and drops its
            // presenter.
            _view?.Release();

            _style = value;
            // None yields null, which skips building any UI and detaches the presenter's view.
            _view = AudioPlayerView.GetView(_style);

            if (_view != null)
            {
                var go = _viewCreator.Create(_style);
                // Passing false keeps the prefab's local layout under StyleLoader instead of
                // keeping its world position.
                go.transform.SetParent(_styleLoader,false);
                _view.SetUp(go);
            }

            // Assigned last, so the presenter's rebinding and the view's PresenterChanged both see
            // a view that is already set up.
            _presenter.View = _view;
        }
        
        #endregion

        #region Interface

        /// <summary>
        /// 播放
        /// </summary>
        public void Play()
        {
            Proxy.Play();
        }
        
        /// <summary>
        /// 暂停
        /// </summary>
        public void Pause()
        {
            Proxy.Pause();
        }
        
        /// <summary>
        /// 停止
        /// </summary>
        public void Stop()
        {
            Proxy.Stop();
        }
        
        /// <summary>
        /// 设置播放器参数
        /// </summary>
        public void SetPlayerParams(PlayParams @params)
        {
            Proxy.SetPlayerParams(@params);
        }

        #endregion

        #region Component Lifecycle
        private void Awake()
        {
            // StyleLoader is found by name and becomes the parent of every style prefab. The proxy
            // wraps this component's own GameObject.
            _styleLoader = transform.Find("StyleLoader");
            _presenter = new AudioPlayerPresenter
            {
                Proxy = new AudioPlayerProxy(gameObject)
            };
            _viewCreator = new AudioPlayerViewCreator();
        }

        private void Update()
        {
            _view?.Update();
        }

        private void OnDestroy()
        {
            // The presenter still holds the view, so its Release also calls Release on that view
            // and detaches it before releasing the proxy.
            _view?.Release();
            _view = null;
            _presenter?.Release();
            _presenter = null;
            _viewCreator = null;
        }
        
        #endregion
    }
}
