/*
 * Builds or adopts an AudioPlayer hierarchy and turns it into an AudioPlayerControl. Create makes
 * a fresh hierarchy with AudioPlayerCreator and hands it to Mount. Mount adds the control to the
 * root and fills each part field by mounting that child through the factory registered under the
 * part's control key. The private two-argument Mount does the keyed lookup for each part.
 */
using Autofac;
using Common;
using Common._3dpControl;
using NAssetsDatabase;
using PlayProgressControl;
using Tomato.Exceptions;
using UICommon._3dpControl;
using UnityButton;
using UnityEngine;
using UnityImage;
using UnityText;
using VolumeControl;

namespace AudioPlayerControl
{
    [Autofac.Register(typeof(IControlFactory), "AudioPlayerControl")]
    public class AudioPlayerControlFactory : IControlFactory
    {

        public IControl Create()
        {
            var creator = new MeldeLor.UI.AudioPlayerCreator();
            var go = creator.Create();
            return Mount(go);
        }

        /// <summary>
        /// root must carry a MeldeLor.UI.AudioPlayer whose child parts are all assigned. Any
        /// missing part throws a NullReferenceException while mounting.
        /// </summary>
        public IControl Mount(GameObject root)
        {
            if (root == null)
            {
                throw new System.ArgumentNullException("root");
            }

            var ap = root.GetComponent<MeldeLor.UI.AudioPlayer>();

            // The control's OnAwake fetches the AudioPlayer on this same object, so root must
            // already carry one.
            var control = root.AddComponentAndInitialize<AudioPlayerControl>();

            // Each result is cast with as, so a factory that returns another type leaves the field
            // null instead of throwing.
            control.LeftControl = Mount(ap.Left.gameObject, "UnityImage") as UnityImage.UnityImage;

            control.MidControl = Mount(ap.Mid.gameObject, "UnityImage") as UnityImage.UnityImage;

            control.RightControl = Mount(ap.Right.gameObject, "UnityImage") as UnityImage.UnityImage;

            control.TitleControl = Mount(ap.Title.gameObject, "UnityText") as UnityText.UnityText;
            // For the text parts the fontSize line dereferences the mount result, so a null there
            // throws NullReferenceException; all six text parts get size 14.
            control.TitleControl.fontSize = 14;

            control.SepControl = Mount(ap.Sep.gameObject, "UnityText") as UnityText.UnityText;
            control.SepControl.fontSize = 14;

            control.CurrTimeControl = Mount(ap.CurrTime.gameObject, "UnityText") as UnityText.UnityText;
            control.CurrTimeControl.fontSize = 14;

            control.TotalTimeControl = Mount(ap.TotalTime.gameObject, "UnityText") as UnityText.UnityText;
            control.TotalTimeControl.fontSize = 14;

            control.LiteTitleControl = Mount(ap.LiteTitle.gameObject, "UnityText") as UnityText.UnityText;
            control.LiteTitleControl.fontSize = 14;

            control.LiteTimeControl = Mount(ap.LiteTime.gameObject, "UnityText") as UnityText.UnityText;
            control.LiteTimeControl.fontSize = 14;

            control.BtnPlayControl = Mount(ap.BtnPlay.gameObject, "UnityButton") as UnityButton.UnityButton;

            control.BtnPauseControl = Mount(ap.BtnPause.gameObject, "UnityButton") as UnityButton.UnityButton;

            control.BtnVolumeControl = Mount(ap.VolumeBtn.gameObject, "UnityButton") as UnityButton.UnityButton;

            control.BtnLitePlayControl = Mount(ap.LitePlay.gameObject, "UnityButton") as UnityButton.UnityButton;

            control.LiteLeftControl = Mount(ap.LiteLeft.gameObject, "UnityImage") as UnityImage.UnityImage;

            control.LiteRightControl = Mount(ap.LiteRight.gameObject, "UnityImage") as UnityImage.UnityImage;

            control.SimpleBackgroundControl = Mount(ap.SimpleBackground.gameObject, "UnityImage") as UnityImage.UnityImage;

            control.SimpleVolumeControl = Mount(ap.SimpleVolumeBtn.gameObject, "UnityButton") as UnityButton.UnityButton;

            // The progress bar and the volume panel are composite controls, each mounted by its
            // own keyed factory.
            control.ProgressControl = Mount(ap.PlayProgress.gameObject, "PlayProgressControl") as PlayProgressControl.PlayProgressControl;

            control.VolumeControl = Mount(ap.VolumeComponent.gameObject, "VolumeControl") as VolumeControl.VolumeControl;

            return control;
        }

        IControl Mount(GameObject controlTemplate, string controlName)
        {
            // A null lookup result is reported as NotFoundComponentException instead of being
            // passed back to the caller.
            var controlFactory = Autofac.DependencyInjection.Container.ResolveKeyed<IControlFactory>(controlName);
            if (controlFactory == null)
            {
                throw new NotFoundComponentException("controlFactory");
            }
            return controlFactory.Mount(controlTemplate);
        }
    }
}
