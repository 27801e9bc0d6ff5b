/*
 * Wraps a MeldeLor.UI.VideoPlayer found on the same GameObject as an editor control. The public
 * fields hold sub-controls that VideoPlayerControlFactory.Mount creates over the player's child
 * objects, and most methods and properties forward straight to the player. OnAwake must run first:
 * it fetches the player and subscribes to runtime mode changes, and OnDestroy removes that
 * subscription. Setting VideoResource reports a status change and wires load and unload callbacks
 * that set or clear the player's file path. When the runtime reaches AfterConfig, playback may
 * start on its own, and OnStart hides inner properties from the inspector and applies the loading
 * animation skin.
 */
using System;

using Newtonsoft.Json;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using UICommon.Editor;
using Tomato;
using Tomato.Exceptions;

using Common;
using Common._3dpControl;

using ImageControl;
using PlayProgressControl;
using VolumeControl;

using Autofac;
using NAssetsDatabase;

using MeldeLor.UI;
using Inspector.UI;

using Assembly = System.Reflection.Assembly;

namespace VideoPlayerControl
{
    //! 控件类
    [Register(typeof(Common._3dpControl.IControl), "VideoPlayerControl")]
    public class VideoPlayerControl : Control
    {
        //控件渲染对象
        public UnityImage.UnityImage TopControl;
        public UnityImage.UnityImage BottomControl;
        public UnityText.UnityText TitleControl;
        /// <summary>
        /// Excluded from JSON and hidden from the inspector; the factory mounts it on the player's
        /// LoadingGif object and marks it internal.
        /// </summary>
        [JsonIgnore] [HideIn_Inspector] public ImageControl.ImageControl LoadingGif;
        public UnityText.UnityText CurrTimeControl;
        public UnityText.UnityText SepControl;
        public UnityText.UnityText TotalTimeControl;

        public UnityButton.UnityButton BtnCloseControl;
        public UnityButton.UnityButton BtnPlayMidControl;
        public UnityButton.UnityButton BtnPlayControl;
        public UnityButton.UnityButton BtnPauseControl;
        public UnityButton.UnityButton BtnNextControl;
        public UnityButton.UnityButton BtnFullScreenControl;
        public UnityButton.UnityButton BtnExitFullScreenControl;

        public PlayProgressControl.PlayProgressControl ProgressControl;
        public VolumeControl.VolumeControl VolumeControl;

        /// <summary>
        /// Not serialized because OnAwake fetches it from the same GameObject; every forwarding
        /// member below dereferences it, so none of them can be used before OnAwake.
        /// </summary>
        [JsonIgnore]
        //! 控件实现控制器对象
        public MeldeLor.UI.VideoPlayer UiVideoPlayer;

        private IRuntime _runtime;

        private AssetVedio _videoResource = null;
        public AssetVedio VideoResource
        {
            get { return _videoResource; }
            set 
            {
                // A null or invalid asset is ignored: the previous resource stays in place and no
                // status change is sent.
                if (value == null || !value.IsValid)
                {
                    return;
                }

                _videoResource = value;
                // The status is reported as Playing as soon as a valid asset is accepted, before
                // its file path has reached the player.
                UiVideoPlayer.PlayerProxy.OnPlayStausValueChanged?.Invoke(MeldeLor.UI.PlayStaus.Playing);

                // The first callback hands the asset's LocalPath to the player and turns any
                // exception from that assignment into an Error status plus a warning message; the
                // second clears the path and reports Unload. Both are registered before Apply is
                // called at the end.
                value.SetApplyCallback(gameObject,
                    () =>
                    {
                        try
                        {
                            UiVideoPlayer.FilePath = value.LocalPath;
                        }
                        catch (Exception e)
                        {
                            UiVideoPlayer.PlayerProxy.OnPlayStausValueChanged?.Invoke(MeldeLor.UI.PlayStaus.Error);
                            NotifyMessage.SendWarning(e.Message);
                        }
                    },
                      () =>
                      {
                          UiVideoPlayer.FilePath = string.Empty;
                          UiVideoPlayer.PlayerProxy.OnPlayStausValueChanged?.Invoke(MeldeLor.UI.PlayStaus.Unload);
                      }
                    );
                value.Apply();
            }
        }

        [HideIn_Inspector]
        [JsonIgnore]
        public string Path
        {
            get { return UiVideoPlayer.FilePath; }
            set { UiVideoPlayer.FilePath = value; }
        }

        [HideIn_Inspector]
        [Obsolete("该接口已废弃")]
        public bool IsLoop
        {
            get { return UiVideoPlayer.IsLoop; }
            set { UiVideoPlayer.IsLoop = false; }
        }
        [HideIn_Inspector]
        [Obsolete("该接口已废弃")]
        public bool IsAutoPlay
        {
            get { return UiVideoPlayer.IsAutoPlay; }
            set { UiVideoPlayer.IsAutoPlay = false; }
        }

        /// <summary>
        /// Reads return null and writes are dropped; full-screen placement goes through
        /// AttachTargetInFullScreen.
        /// </summary>
        [JsonIgnore]
        [Obsolete("该接口已废弃，请使用AttachTargetInFullScreen代替")]
        public Canvas FullScreenCanvas
        {
            get { return null; }
            set
            {
            }
        }

        [JsonIgnore]
        public RectTransform AttachTargetInFullScreen
        {
            get { return UiVideoPlayer.AttachTargetInFullScreen; }
            set { UiVideoPlayer.AttachTargetInFullScreen = value; }
        }


        protected override void OnAwake()
        {
            base.OnAwake();
            UiVideoPlayer = GetComponent<MeldeLor.UI.VideoPlayer>();
            // The runtime comes from the shared container, and the subscription keeps a reference
            // to this control, which is why OnDestroy must remove it.
            _runtime = DependencyInjection.Container.Resolve<IRuntime>();
            _runtime.RuntimeContextChangedEvent += Runtime_RuntimeContextChangedEvent;
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (_videoResource == null)
            {
                _videoResource = new AssetVedio();
            }
            TitleControl.HideInspectorProperty("text");
            CurrTimeControl.HideInspectorProperty("text");
            SepControl.HideInspectorProperty("text");
            TotalTimeControl.HideInspectorProperty("text");
            VolumeControl.Icon.HideInspector();
            ProgressControl.HideInspector();
            ProgressControl.UnitySlider.HideInspectorProperty("ControlSelectable/Interactable");
            ApplyGifSkin(UiVideoPlayer);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _runtime.RuntimeContextChangedEvent -= Runtime_RuntimeContextChangedEvent;
        }

        private void Runtime_RuntimeContextChangedEvent(RuntimeMode mode)
        {
            switch (mode)
            {
                // Only AfterConfig is handled. Auto-play needs the auto-play flag and a valid,
                // flushed resource, and it is skipped when the player already reports Playing, so
                // ongoing playback is not restarted.
                case RuntimeMode.AfterConfig:
                    {
                        if (IsAutoPlay
                            && _videoResource != null
                            && _videoResource.IsValid
                            && _videoResource.IsFlushed
                            && UiVideoPlayer.PlayStaus != MeldeLor.UI.PlayStaus.Playing)
                        {
                            Play();
                        }
                        break;
                    }
            }
        }

        public void Play()
        {
            UiVideoPlayer.Play();
        }

        public void Pause()
        {
            UiVideoPlayer.Pause();
        }

        public void Stop()
        {
            UiVideoPlayer.Stop();
        }

        public void Seek(float value)
        {
            UiVideoPlayer.Seek(value);
        }

        public void EnterFullScreen()
        {
            UiVideoPlayer.EnterFullScreen();
        }

        public void ExitFullScreen()
        {
            UiVideoPlayer.ExitFullScreen();
        }

        public void CloseButtonSetActive(bool isShow)
        {
            // Toggles the player's own close button object, which is the same GameObject the
            // factory mounted BtnCloseControl on.
            UiVideoPlayer.BtnClose.gameObject.SetActive(isShow);
        }

        private void ApplyGifSkin(MeldeLor.UI.VideoPlayer player)
        {
            // LoadingGif is read from the player rather than from the LoadingGif field, and its
            // ImageControl gets a GIF sprite sequence chosen by a fixed pack identifier.
            var ctrl = player.LoadingGif.GetComponent<ImageControl.ImageControl>();
#pragma warning disable
            ctrl.SquenceSprites = new AssetGroupSprite { Category = Category.GIF, PackIdentifier = "afb14438-3f54-4fd5-8756-c0a439a0bfe8" };
#pragma warning restore
            UnityEngine.Debug.Log("开始执行loading皮肤应用");
        }
    }
}
