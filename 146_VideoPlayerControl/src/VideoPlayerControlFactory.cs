/*
 * Builds video player controls. Create lets MeldeLor.UI.VideoPlayerCreator produce the GameObject
 * hierarchy and passes it to Mount. Mount adds a VideoPlayerControl to the root and then mounts
 * one sub-control on each of the player's child objects. Each sub-control comes from the
 * IControlFactory registered in the container under the given name, so names such as "UnityButton"
 * or "PlayProgressControl" must match those registrations. The results are stored in the control's
 * fields, and nested parts are flagged IsInternalControl.
 */
using System;
using Tomato.Exceptions;

using UnityEngine;
using Autofac;
using Common;
using Common._3dpControl;
using UICommon._3dpControl;

using ImageControl;
using PlayProgressControl;
using VolumeControl;

namespace VideoPlayerControl
{
    [Register(typeof(IControlFactory), "VideoPlayerControl")]
    public class VideoPlayerControlFactory : IControlFactory
    {
        public IControl Create()
        {
            MeldeLor.UI.VideoPlayerCreator creator = new MeldeLor.UI.VideoPlayerCreator();
            GameObject obj = creator.Create();
            return Mount(obj);
        }

        public IControl Mount(GameObject root)
        {
            if(root == null)
            {
                // Mount requires a root holding an MeldeLor.UI.VideoPlayer whose child references
                // are all set; a missing one fails with a null reference below.
                throw new System.ArgumentNullException("root");
            }

            // The VideoPlayer component must already be on root, because both the control's
            // OnAwake and the next line look it up on this object.
            VideoPlayerControl control = root.AddComponentAndInitialize<VideoPlayerControl>();

            MeldeLor.UI.VideoPlayer player = root.GetComponent<MeldeLor.UI.VideoPlayer>();

            // Each as cast relies on the keyed factory returning the matching type, and the
            // IsInternalControl lines that follow reach into that result.
            control.TopControl = Mount(player.TopArea.gameObject, "UnityImage") as UnityImage.UnityImage;
            control.TitleControl = Mount(player.Title.gameObject, "UnityText") as UnityText.UnityText;
            control.BtnCloseControl = Mount(player.BtnClose.gameObject, "UnityButton") as UnityButton.UnityButton;
            // For buttons only the inner text control is flagged internal, while the loading
            // image, progress and volume controls are flagged as a whole; the top, bottom and
            // label wrappers stay unflagged.
            control.BtnCloseControl.TextControl.IsInternalControl = true;
            control.LoadingGif = Mount(player.LoadingGif.gameObject, "ImageControl") as ImageControl.ImageControl;
            control.LoadingGif.IsInternalControl = true;
            control.BtnPlayMidControl = Mount(player.BtnPlayMid.gameObject, "UnityButton") as UnityButton.UnityButton;
            control.BtnPlayMidControl.TextControl.IsInternalControl = true;
            control.ProgressControl = Mount(player.PlayProgress.gameObject, "PlayProgressControl") as PlayProgressControl.PlayProgressControl;
            control.ProgressControl.IsInternalControl = true;
            control.BottomControl = Mount(player.BottomArea.gameObject, "UnityImage") as UnityImage.UnityImage;
            control.BtnPlayControl = Mount(player.BtnPlay.gameObject, "UnityButton") as UnityButton.UnityButton;
            control.BtnPlayControl.TextControl.IsInternalControl = true;
            control.BtnPauseControl = Mount(player.BtnPause.gameObject, "UnityButton") as UnityButton.UnityButton;
            control.BtnPauseControl.TextControl.IsInternalControl = true;
            control.BtnNextControl = Mount(player.BtnNext.gameObject, "UnityButton") as UnityButton.UnityButton;
            control.BtnNextControl.TextControl.IsInternalControl = true;
            control.CurrTimeControl = Mount(player.CurrTime.gameObject, "UnityText") as UnityText.UnityText;
            control.SepControl = Mount(player.Sep.gameObject, "UnityText") as UnityText.UnityText;
            control.TotalTimeControl = Mount(player.TotalTime.gameObject, "UnityText") as UnityText.UnityText;
            control.VolumeControl = Mount(player.VolumeComponent.gameObject, "VolumeControl") as VolumeControl.VolumeControl;
            control.VolumeControl.IsInternalControl = true;
            control.BtnFullScreenControl = Mount(player.BtnFullScreen.gameObject, "UnityButton") as UnityButton.UnityButton;
            control.BtnFullScreenControl.TextControl.IsInternalControl = true;
            control.BtnExitFullScreenControl = Mount(player.BtnExitFullScreen.gameObject, "UnityButton") as UnityButton.UnityButton;
            control.BtnExitFullScreenControl.TextControl.IsInternalControl = true;
            return control;
        }

        /// <summary>
        /// Resolves the factory registered under controlName and lets it mount onto the existing
        /// child object; a null factory ends in NotFoundComponentException.
        /// </summary>
        private IControl Mount(GameObject controlTemplate, string controlName)
        {
            IControlFactory factory = DependencyInjection.Container.ResolveKeyed<IControlFactory>(controlName);
            if (factory == null)
            {
                throw new NotFoundComponentException("controlFactory");
            }
            return factory.Mount(controlTemplate);
        }
    }
}
