/*
 * Wraps a VideoPlayer component in a UI control. OnAwake flips the RawImage, adds the player and
 * routes its video into that RawImage, creates a control bar, and then looks up the bar's slider
 * and button images. Most playback members forward straight to the player, so they only work after
 * OnAwake has run. Skin properties store an asset path and bind it through AssetRegistHolder,
 * whose callback applies the resolved sprite; VideoPath binds a video asset and loads its file.
 * Full screen and restore are handed to the VideoHoverBehaviour on the same object.
 */
using Common._3dpControl;
using Common._3dpControl.Interface;
using Newtonsoft.Json;
using NAssetsDatabase.Assets;
using NAssetsDatabase.Common;
using NAssetsDatabase.Delayers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using VideoControl.Module;
using System;
using System.Collections.Generic;
using Common;
using MeldeLor.UI;
using Autofac;
using SmashPlayer.Src.UnityComponent;
using ResourceLoader = Common.ResourceLoader;

namespace VideoControl
{
/// <summary>
/// 视音频控件
/// </summary>
    public class VideoControl : Control, IVideoControl
    {
        /// <summary>
        /// Slider images on the control bar, found by path in InitProgressBarImage once the bar
        /// exists.
        /// </summary>
        private Image _background;
        private Image _foreground;
        private Image _handler;
        /// <summary>
        /// Button images looked up in InitPlayButtonImage; only _stopStatus is given a sprite by a
        /// skin property.
        /// </summary>
        private Image _playStatus;
        private Image _pauseStatus;
        private Image _stopStatus;
        private RawImage _rawImage;
        private Image _barImage;
        /// <summary>
        /// Added in OnAwake; every playback property and method dereferences it, so using one
        /// before OnAwake throws a NullReferenceException.
        /// </summary>
        private VideoPlayer _videoPlayer;
        private VideoHoverBehaviour _videoHover;
        //播放状态 图片
        private const int BUTTON_PLAY_STATUS = 0;
        //暂停状态 图片
        private const int BUTTON_PAUSE_STATUS = 1;
        //停止状态 图片
        private const int BUTTON_STOP_STATUS = 2;
        //视音频绑定路径
        private const int VIDEO_PATH = 3;

        /// <summary>
        /// 滚动条前景图
        /// </summary>
        private string _foreGroundImage;

        /// <summary>
        /// Asset paths last passed to the skin properties; the sprites they resolve to are applied
        /// in the bind callbacks, not stored here.
        /// </summary>
        private string _backGroundImage;
        private string _handerImage;
        private string _barImagePath;
        /// <summary>
        /// Created at construction because the player does not exist yet; OnAwake relays the
        /// player's failure event into it with the stored exception.
        /// </summary>
        public UnityEvent<Exception> OnInitializeFailed { get; } = new InitializeFailedEvent();
        /// <summary>
        /// Ends up holding the bound asset's Identifier rather than the path that was assigned.
        /// </summary>
        private string _videoPath;
        private string _playStatusImage;
        private string _pauseStatusImage;
        private string _stopStautsImage;
        /// <summary>
        /// 初始化完成时触发
        /// </summary>
        public UnityEvent OnInitialized => _videoPlayer.onInitialized;

        /// <summary>
        /// 播放结束时触发
        /// </summary>
        public UnityEvent OnPlayEnd { get { return _videoPlayer.onPlayEnd; } }

        /// <summary>
        /// 是否初始化完成
        /// </summary>
        public bool Initialized => _videoPlayer.Initialized;

        /// <summary>
        /// 多媒体播放URL
        /// </summary>
        public string Url
        {
            get => _videoPlayer.url; set => _videoPlayer.url = value;
        }

        /// <summary>
        /// 是否是流
        /// </summary>
        public bool Streaming { get; set; } = false;

        /// <summary>
        /// Backing field for StreamUrl.
        /// </summary>
        private string _steamUrl = string.Empty;

        /// <summary>
        /// 流地址
        /// </summary>
        public string StreamUrl
        {
            get => _steamUrl;
            set
            {
                _steamUrl = value;
                // A non-empty value loads at once through the player; null or empty only changes
                // the stored value and leaves current media as it is.
                if (!string.IsNullOrEmpty(_steamUrl)) _videoPlayer.Load(_steamUrl);
            }
        }

        /// <summary>
        /// 是否Awake时自动加载
        /// </summary>
        public bool LoadOnAwake { get => _videoPlayer.loadOnAwake; set => _videoPlayer.loadOnAwake = value; }

        /// <summary>
        /// 是否加载后自动播放
        /// </summary>
        public bool PlayOnLoaded { get => _videoPlayer.playOnLoaded; set => _videoPlayer.playOnLoaded = value; }

        /// <summary>
        /// 是否循环播放
        /// </summary>
        public bool Loop { get => _videoPlayer.loop; set => _videoPlayer.loop = value; }

        /// <summary>
        /// 播放速度倍率
        /// 1.0f=1倍播放速度(标准),0.0000001f~4f
        /// </summary>
        public float PlaybackSpeed { get => _videoPlayer.playbackSpeed; set => _videoPlayer.playbackSpeed = value; }

        /// <summary>
        /// 当前播放时间
        /// </summary>
        public float PlayTimeS => _videoPlayer.player.playTimeS;

        /// <summary>
        /// 总播放时间
        /// </summary>
        public float PlayDurationS => _videoPlayer.player.mediaInfo?.durationS ?? 0.0f;


        /// <summary>
        /// 音频音量
        /// </summary>
        public float Volume
        {
            get => _videoPlayer.master.volume;
            set => _videoPlayer.master.volume = value;
        }

        /// <summary>
        /// Tint of the RawImage the video is drawn into; the change callback writes the new color
        /// to it.
        /// </summary>
        public Color Color
        {
            get => _rawImage.color;
            set => SetProperty(Color, value, color =>
            {
                _rawImage.color = color;
            });

        }

        /// <summary>
        /// Order matters: the player must exist before listeners are attached, and the bar must
        /// exist before the two Init methods search for its children.
        /// </summary>
        protected override void OnAwake()
        {
            base.OnAwake();

            _rawImage = GetComponent<RawImage>();
            // A rect with y = 1 and height -1 samples the texture upside down, flipping it
            // vertically.
            _rawImage.uvRect = new Rect(0, 1, 1, -1);
            _videoHover = GetComponent<VideoHoverBehaviour>();
            // AddComponent on an active GameObject runs Awake and OnEnable at once, and
            // VideoPlayer.OnEnable adds the audio master and video slave, which is why slave can
            // already be checked here.
            _videoPlayer = gameObject.AddComponent<VideoPlayer>();
            if (_videoPlayer.slave != null)
            {
                // Makes the player render its video into this control's RawImage.
                _videoPlayer.slave.renderUGUIs = new System.Collections.Generic.List<RawImage> { _rawImage };
            }
            // The player's parameterless failure event is relayed to OnInitializeFailed with the
            // exception the player stored.
            _videoPlayer.onInitializeFailed
                .AddListener(() => { OnInitializeFailed.Invoke(_videoPlayer.exceptionInitializeFailed); });
            _videoPlayer.onPlayEnd.AddListener(OnEndPlay);
            CreateControlBar();
            InitProgressBarImage();
            InitPlayButtonImage();
        }

        /// <summary>
        /// Runs at every playback end. With Loop on it does nothing here; otherwise it seeks to 0
        /// ms and pauses, so a later Play starts from the beginning.
        /// </summary>
        private void OnEndPlay()
        {
            if (Loop) return;
            Seek(0);
            Pause();
        }
        /// <summary>
        /// 初始化滚动条图片
        /// </summary>
        private void InitProgressBarImage()
        {
            // These paths start at the VideoControlBar object made by CreateControlBar; if the
            // hierarchy differs, Find returns null and the GetComponent call throws.
            _background = transform.Find("VideoControlBar/Slider/Background").GetComponent<Image>();
            _foreground = transform.Find("VideoControlBar/Slider/Fill Area/Fill").GetComponent<Image>();
            _handler = transform.Find("VideoControlBar/Slider/Handle Slide Area/Handle").GetComponent<Image>();

            // Sliced mode draws the sprite with nine-slice borders, so it stretches to the
            // slider's size without distorting the corners.
            _background.type = Image.Type.Sliced;
            _foreground.type = Image.Type.Sliced;
            _handler.type = Image.Type.Sliced;
        }
        /// <summary>
        /// 初始化播放按钮图片
        /// </summary>
        private void InitPlayButtonImage()
        {
            // All three fields are read from the same VideoControlBar/Button object.
            _playStatus = transform.Find("VideoControlBar/Button").GetComponent<Image>();
            _pauseStatus = transform.Find("VideoControlBar/Button").GetComponent<Image>();
            _stopStatus = transform.Find("VideoControlBar/Button").GetComponent<Image>();

            _playStatus.type = Image.Type.Sliced;
            _pauseStatus.type= Image.Type.Sliced;
            _stopStatus.type = Image.Type.Sliced;
        }
        /// <summary>
        /// 滚动条前景图
        /// </summary>
        public string ForeGroundSouceImage
        {
            get => _foreGroundImage;

            set
            {
                // The field is passed by ref; the sprite itself is assigned only when the bind
                // callback runs with the resolved asset.
                SetProperty(ref _foreGroundImage, value, path =>
                {
                    AssetRegistHolder.Attach(gameObject).Bind(_foreground, path, sprite =>
                    {
                        _foreground.sprite = sprite;
                    });
                });
            }
        }

        /// <summary>
        /// Compares with the default equality comparer and, when the values differ, invokes change
        /// with the new value and returns true; it does not write newValue into currentValue, so
        /// the caller's callback decides what the field holds.
        /// </summary>
        protected bool SetVedioPathProperty<T>(ref T currentValue, T newValue, Action<T> change = null)
        {
            if (EqualityComparer<T>.Default.Equals(currentValue, newValue))
                return false;
            change?.Invoke(newValue);
            return true;
        }

        /// <summary>
        /// 视音频路径
        /// </summary>
        public string VideoPath
        {
            get => _videoPath;

            set
            {
                // The comparison is against _videoPath, which holds the last bound asset's
                // Identifier, not the last assigned path.
                SetVedioPathProperty(ref _videoPath, value, path =>
                 {
                     // VIDEO_PATH (3) goes in Bind's first argument, the slot that the sprite
                     // properties fill with their target Image.
                     AssetRegistHolder.Attach(gameObject).Bind<Vedio>(VIDEO_PATH, path, vedio =>
                     {
                         // A missing asset unloads whatever the player currently holds.
                         if (vedio == null)
                         {
                             UnLoad();
                             return;
                         }
                         // The Identifier replaces the stored value; an empty Identifier stops
                         // here without loading the file.
                         _videoPath = vedio.Identifier;
                         if (string.IsNullOrEmpty(_videoPath))
                             return;
                         Load(vedio.FilePath);
                     }, "SOURCE_FILE");
                 });
            }
        }
        /// <summary>
        /// 滚动条显示图片
        /// </summary>
        public string BarGroundSouceImage
        {
            get => _barImagePath;

            set
            {
                SetProperty(ref _barImagePath, value, path =>
                {
                    AssetRegistHolder.Attach(gameObject).Bind(_barImage, path, sprite =>
                    {
                        _barImage.sprite = sprite;
                        // White removes the dark grey tint set in CreateControlBar, so the sprite
                        // shows in its own colors.
                        _barImage.color = Color.white;
                    });
                });
            }
        }

        /// <summary>
        /// 滚动条背景图
        /// </summary>
        public string BackGroundSouceImage
        {
            get => _backGroundImage;

            set
            {
                SetProperty(ref _backGroundImage, value, path =>
                {
                    AssetRegistHolder.Attach(gameObject).Bind(_background, path, sprite =>
                    {
                        _background.sprite = sprite;
                    });
                });
            }
        }

        /// <summary>
        /// 滚动条位置所示图
        /// </summary>
        public string HandlerSouceImage
        {
            get => _handerImage;

            set
            {
                SetProperty(ref _handerImage, value, path =>
                {
                    AssetRegistHolder.Attach(gameObject).Bind(_handler, path, sprite =>
                    {
                        _handler.sprite = sprite;
                    });
                });
            }
        }

        /// <summary>
        /// 播放状态图片
        /// </summary>
        public string PlayStatusSouceImage
        {
            get => _playStatusImage;

            set
            {
                SetProperty(ref _playStatusImage, value, path =>
                {
                    // Only stores the sprite in SpriteStart; no Image is changed here.
                    AssetRegistHolder.Attach(gameObject).Bind(BUTTON_PLAY_STATUS, path, sprite =>
                    {
                        SpriteStart = sprite;
                    });
                });
            }
        }

        /// <summary>
        /// 暂停状态图片
        /// </summary>
        public string PauseStatusSouceImage
        {
            get => _pauseStatusImage;

            set
            {
                SetProperty(ref _pauseStatusImage, value, path =>
                {
                    AssetRegistHolder.Attach(gameObject).Bind(BUTTON_PAUSE_STATUS, path, sprite =>
                    {
                        SpritePause = sprite;
                    });
                });
            }
        }

        /// <summary>
        /// 停止状态图片
        /// </summary>
        public string StopStatusSouceImage
        {
            get => _stopStautsImage;

            set
            {
                SetProperty(ref _stopStautsImage, value, path =>
                {
                    AssetRegistHolder.Attach(gameObject).Bind(BUTTON_STOP_STATUS, path, sprite =>
                    {
                        // Unlike the play and pause images, the stop image is also put on the
                        // button at once.
                        SpriteStop = sprite;
                        _stopStatus.sprite = sprite;
                    });
                });
            }
        }
        /// <summary>
        /// Sprites for the button states, filled by the status image properties; JsonIgnore keeps
        /// them out of Newtonsoft serialization.
        /// </summary>
        private Sprite _spriteStart = null;
        [JsonIgnore]
        public Sprite SpriteStart
        {
            get => _spriteStart;
            set => _spriteStart = value;
        }
        private Sprite _spritePause = null;

        [JsonIgnore]
        public Sprite SpritePause
        {
            get => _spritePause;
            set => _spritePause = value;
        }
        private Sprite _spriteStop = null;

        [JsonIgnore]
        public Sprite SpriteStop
        {
            get => _spriteStop;
            set => _spriteStop = value;
        }



        /// <summary>
        /// 生成控制条
        /// </summary>
        private void CreateControlBar()
        {
            // Resolves the UI creator from the container and makes the VideoControlBar object,
            // passing this control's GameObject as its parent.
            var componentCreator = DependencyInjection.Container.Resolve<ICreator>();
            var barGameObject = componentCreator.CreateUIObject("VideoControlBar", gameObject);
            barGameObject.AddComponent<VideoControlBar>();
            _barImage = barGameObject.AddComponent<Image>();
            _barImage.type = Image.Type.Sliced;
            // This is the Image added just above, so the grey color stays as the bar's look until
            // BarGroundSouceImage supplies a sprite.
            var barImage = barGameObject.GetComponent<Image>();
            barImage.color = new Color(0.22f, 0.22f, 0.22f);
            var rect = barGameObject.GetComponent<RectTransform>();
            // Anchors (0,0) to (1,0) stretch the bar along the bottom edge. With a zero width
            // delta it spans the full width and is 40 units tall, and it is pivoted at its
            // top-left corner.
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.right;
            rect.pivot = Vector2.up;
            rect.sizeDelta = new Vector2(0, 40);
        }

        /// <summary>
        /// VideoPath loads through this method; StreamUrl calls the player directly.
        /// </summary>
        public void Load(string filePath)
        {
            _videoPlayer.Load(filePath);
        }

        public void UnLoad()
        {
            _videoPlayer.UnLoad();
        }

        public void Play()
        {
            _videoPlayer.Play();
        }

        public void Pause()
        {
            _videoPlayer.Pause();
        }

        /// <summary>
        /// timeMs is in milliseconds and is passed on unchanged; the progress bar converts seconds
        /// by multiplying by 1000.
        /// </summary>
        public void Seek(float timeMs)
        {
            _videoPlayer.Seek(timeMs);
        }

        public void Stop()
        {
            _videoPlayer.Stop();
        }
        /// <summary>
        /// Concrete subclass of the generic UnityEvent, used to create OnInitializeFailed.
        /// </summary>
        private class InitializeFailedEvent : UnityEvent<Exception>
        {
        }

        /// <summary>
        /// VideoHoverBehaviour must already be on this GameObject, because OnAwake only fetches it
        /// with GetComponent.
        /// </summary>
        public void SetMaxWindow()
        {
            _videoHover.SetWindowMax();
        }

        public void SetOriginWindow()
        {
            _videoHover.SetOriginWindow();
        }
    }
}
