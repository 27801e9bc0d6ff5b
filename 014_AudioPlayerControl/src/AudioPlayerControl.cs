/*
 * Wraps the MeldeLor.UI.AudioPlayer on the same GameObject as an editable control. Most properties
 * forward straight to that player, while Audio, IsAutoPlay and Play add loading and edit-mode
 * handling on top. Assigning Audio unloads the previous asset and starts an apply whose two
 * callbacks clear _audioFlushing, and Play waits on that flag in a coroutine. The runtime's mode
 * is tracked in _inEditMode, and during edit mode the auto-play wish is parked in _autoPlay
 * instead of reaching the player. _player is assigned only in OnAwake, so every forwarding member
 * throws NullReferenceException if used earlier.
 */
using Autofac;
using Common;
using Common._3dpControl;
using Newtonsoft.Json;
using NAssetsDatabase;
using PlayProgressControl;
using System;
using System.Collections;
using Tomato;
using UnityEngine;
using UnityEngine.Events;
using UnityImage;
using UnityButton;
using UnityText;
using UICommon._3dpControl;
using MeldeLor.UI;
using UICommon;
using VolumeControl;

namespace AudioPlayerControl
{
    /// <summary>
    /// 外接式控件的描述文件
    /// 属性是需要编辑的属性，作为模版文档存储
    /// 方法是实现功能的方法
    /// 事件是需要通知读取者文档信息
    /// </summary>
    [Autofac.Register(typeof(IControl), "AudioPlayerControl")]
    public class AudioPlayerControl : Control
    {
        /// <summary>
        /// These part references are filled in by AudioPlayerControlFactory.Mount, one per child of
        /// the AudioPlayer hierarchy; nothing in this class reads them.
        /// </summary>
        [HideInInspector]
        public UnityImage.UnityImage LeftControl;
        [HideInInspector]
        public UnityImage.UnityImage MidControl;
        public UnityImage.UnityImage RightControl;
        [HideInInspector]
        public UnityText.UnityText TitleControl;
        [HideInInspector]
        public UnityText.UnityText CurrTimeControl;
        [HideInInspector]
        public UnityText.UnityText SepControl;
        [HideInInspector]
        public UnityText.UnityText TotalTimeControl;
        [HideInInspector]
        public UnityButton.UnityButton BtnPlayControl;
        [HideInInspector]
        public UnityButton.UnityButton BtnPauseControl;
        [HideInInspector]
        public UnityButton.UnityButton BtnVolumeControl;

        [HideInInspector]
        public UnityImage.UnityImage LiteLeftControl;
        [HideInInspector]
        public UnityImage.UnityImage LiteRightControl;
        [HideInInspector]
        public UnityButton.UnityButton BtnLitePlayControl;
        [HideInInspector]
        public UnityText.UnityText LiteTitleControl;
        [HideInInspector]
        public UnityText.UnityText LiteTimeControl;

        [HideInInspector]
        public UnityImage.UnityImage SimpleBackgroundControl;
        [HideInInspector]
        public UnityButton.UnityButton SimpleVolumeControl;

        [HideInInspector]
        public PlayProgressControl.PlayProgressControl ProgressControl;

        [HideInInspector]
        public VolumeControl.VolumeControl VolumeControl;

        /// <summary>
        /// The current asset is replaced only through the Audio setter, which unloads the old one
        /// first; OnStart sets it to an empty AssetAudio if it is still null.
        /// </summary>
        private AssetAudio _mAudio;

        private MeldeLor.UI.AudioPlayer _player;

        /// <summary>
        /// Holds the wanted auto-play setting apart from the player's flag, because that flag is
        /// forced to false while in edit mode and would otherwise lose the value.
        /// </summary>
        private bool _autoPlay = false;

        /// <summary>
        /// Created and wired to the player's status event in OnAwake, so it is null before then.
        /// </summary>
        [JsonIgnore]
        public PlayStausEvent OnPlayStausValueChanged { get; set; }

        public AudioPlayerStyleMode AudioPlayerStyleMode { get { return _player.AudioPlayerStyle; } set { _player.AudioPlayerStyle = value; } }

        public AssetAudio Audio
        {
            get { return _mAudio; }
            set
            {
                // The old asset is stopped, cleared from the player and unloaded before the new
                // one is stored, so assigning null just unloads the current audio.
                if(_mAudio != null)
                {
                    _player.Stop();
                    _player.Clear();
                    _mAudio.Unload();
                }

                _mAudio = value;

                // A null or invalid value loads nothing and leaves _audioFlushing unchanged.
                if(_mAudio != null && _mAudio.IsValid)
                {
                    // This is set before Apply so that a Play call made during loading waits in
                    // CheckPlay until one of the callbacks below clears it.
                    _audioFlushing = true;
                    _player.GetPlayerProxy().OnPlayStausValueChanged?.Invoke(PlayStaus.LoadingResource);
                    _mAudio?.SetApplyCallback(gameObject, () =>
                    {
                        _player.FilePath = value.LocalPath;
                        _audioFlushing = false;
                    }, () =>
                    {
                        // On failure the flag is still cleared, so a waiting Play goes ahead, and
                        // listeners get LoadResourceFailed through the player proxy.
                        _audioFlushing = false;
                        _player.GetPlayerProxy().OnPlayStausValueChanged?.Invoke(PlayStaus.LoadResourceFailed);
                    });
                    _mAudio?.Apply();
                }
            }
        }

        [JsonIgnore]
        public string FilePath { get { return _player.FilePath; } set { _player.FilePath = value; } }

        public bool IsLoop { get { return _player.IsLoop; } set { _player.IsLoop = value; } }
        public bool IsAutoPlay
        {
            get
            {
                return _autoPlay;
            }
            set
            {
                // In edit mode the value is only remembered; Runtime_RuntimeContextChangedEvent
                // pushes it to the player when the runtime leaves edit mode.
                _autoPlay = value;
                if (!_inEditMode)
                    _player.IsAutoPlay = value;
            }
        }
        public bool IsPlaying { get => _player.IsPlaying; }
        public int Volume { get { return _player.Volume; } set { _player.Volume = value; } }

        public float Progress
        {
            get
            {
                return _player.Progress;
            }
            set
            {
                _player.Progress = value;
            }
        }

        /// <summary>
        /// 播完后事件
        /// </summary>
        [JsonIgnore]
        public UnityEvent PlayEndEvent { get => _player.PlayEndEvent; }

        /// <summary>
        /// 音频播放速度
        /// </summary>
        public float Speed
        {
            get
            {
                return _player.Speed;
            }
            set
            {
                _player.Speed = value;
            }
        }

        /// <summary>
        /// 音频时长
        /// </summary>
        [JsonIgnore]
        public float Length { get => _player.Length; }

        bool _audioFlushing = false;

        protected override void OnAwake()
        {
            base.OnAwake();
            // Init runs before the status listener is added, and the AudioPlayer must already be
            // on this GameObject.
            _player = GetComponent<AudioPlayer>();
            _player.Init();
            OnPlayStausValueChanged = new PlayStausEvent();
            _player.OnPlayStausValueChanged.AddListener((PlayStaus s) =>
            {
                OnPlayStausValueChanged?.Invoke(s);
            });
            // The starting mode is read here, later changes arrive through the subscribed event,
            // and OnDestroy removes that subscription.
            var container = Autofac.DependencyInjection.Container;
            var runtime = container.Resolve<IRuntime>();
            if (runtime.Mode == RuntimeMode.Edit)
            {
                _inEditMode = true;
            }
            else
            {
                _inEditMode = false;
            }
            runtime.RuntimeContextChangedEvent += Runtime_RuntimeContextChangedEvent;
        }

        
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Removes the handler added in OnAwake so the runtime keeps no reference to this
            // destroyed component.
            var runtime = Autofac.DependencyInjection.Container.Resolve<IRuntime>();
            runtime.RuntimeContextChangedEvent -= Runtime_RuntimeContextChangedEvent;

        }

        bool _inEditMode = true;
        protected override void OnStart()
        {
            base.OnStart();
            // After start _mAudio is non-null, so a later Audio assignment goes through the stop,
            // clear and unload branch.
            if (_mAudio == null)
                _mAudio = new AssetAudio();

            // Load failures become editor warnings only in edit mode, and at run time they are
            // dropped here.
            _player.GetPlayerProxy().OnLoadFailed.AddListener((string str) =>
            {
                if(_inEditMode)
                    UICommon.Editor.NotifyMessage.SendWarning(str);
            });

        }

        public void Seek(float progress)
        {
            _player?.Seek(progress);
        }

        public void Play()
        {
            StopCoroutine(CheckPlay());
            StartCoroutine(CheckPlay());
        }

        /// <summary>
        /// Yields one frame at a time while an Audio load is pending, then plays; with no load
        /// pending it plays at once when started.
        /// </summary>
        IEnumerator CheckPlay()
        {
            while(_audioFlushing)
            {
                yield return null;
            }
            _player?.Play();
        }

        public void Pause()
        {
            _player?.Pause();
        }

        public void Stop()
        {
            _player?.Stop();
        }

        void Runtime_RuntimeContextChangedEvent(RuntimeMode mode)
        {
            // Entering edit mode saves the player's auto-play flag and switches it off so that
            // nothing starts while editing.
            if (mode == RuntimeMode.Edit)
            {
                _inEditMode = true;
                _autoPlay = _player.IsAutoPlay;
                _player.IsAutoPlay = false;
            }
            else
            {
                _inEditMode = false;
                // Leaving edit mode restores the saved flag, and with auto-play on it plays only
                // an asset that is valid and already flushed; an asset still loading is not
                // started here.
                _player.IsAutoPlay = _autoPlay;
                if (_autoPlay )
                {
                    if(_mAudio != null && _mAudio.IsValid && _mAudio.IsFlushed)
                    {
                        _player.Play();
                    }
                }
                
            }
        }

    }
}
