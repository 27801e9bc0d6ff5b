/*
 * Skins a mounted play progress control. OnApply looks up the background, fill and handle children
 * by path and registers an image skin on each. It also registers one on the control's cache image,
 * and each of these skins takes its asset name from PlayProgressSkinDefine. It then registers a
 * selectable skin on the slider for its highlight, pressed and disabled states. All sub-skins
 * share DefaultIdentifier. The target must already carry a PlayProgressControl whose CacheControl
 * and UnitySlider were set by the factory's Mount.
 */
using System;
using Autofac;
using MeldeLor.UI;
using UICommon._3dpControl;
using UICommon._3dpControl.ControlTransition;
using UnityEngine;
using UnityImage;

namespace PlayProgressControl
{
    [RegisterAttribute(typeof (SkinSuiteBase), typeof (PlayProgressControl))]
    public class PlayProgressSkin : SkinSuiteBase
    {
        /// <summary>
        /// Copied into every sub-skin registered in OnApply.
        /// </summary>
        public override string DefaultIdentifier { get; set; } = "f76f6fe2-c8e2-4c23-822b-891d8f94073f";

        /// <summary>
        /// Starts as a new instance so OnApply can read asset names without a null check.
        /// </summary>
        public PlayProgressSkinDefine PlayProgressSkinDefine { get; set; } = new PlayProgressSkinDefine();

        protected override void OnApply(GameObject target)
        {
            if (null == target)
            {
                throw new ArgumentException("target");
            }

            // Needed for the cache image and slider, which are reached through the control's
            // fields rather than by path.
            var playProgressControl = target.GetComponent<PlayProgressControl>();

            RegisterAsSkin(target.transform.Find("Background").gameObject,
                new UnityImageSkinSuite()
                {
                    DefaultIdentifier = DefaultIdentifier,
                    AssetName = PlayProgressSkinDefine.BackgroundNormal,
                });
            
            RegisterAsSkin(target.transform.Find("Fill Area/Fill").gameObject,
                 new UnityImageSkinSuite()
                 {
                     DefaultIdentifier = DefaultIdentifier,
                     AssetName = PlayProgressSkinDefine.FillNormal,
                 });

            RegisterAsSkin(target.transform.Find("Handle Slide Area/Handle").gameObject,
                 new UnityImageSkinSuite()
                 {
                     DefaultIdentifier = DefaultIdentifier,
                     AssetName = PlayProgressSkinDefine.HandleNormal,
                 });

            // Cache
            RegisterAsSkin(playProgressControl.CacheControl.gameObject,
                new UnityImageSkinSuite()
                {
                    DefaultIdentifier = DefaultIdentifier,
                    AssetName = PlayProgressSkinDefine.CacheNormal,
                });
            
            // Ply Progress
            RegisterAsSkin(playProgressControl.UnitySlider.gameObject,
                new SelectableSkinSuite(playProgressControl.UnitySlider.ControlSelectable)
                {
                    DefaultIdentifier = DefaultIdentifier,
                    Highlight = PlayProgressSkinDefine.HandlePressed,
                    Pressed = PlayProgressSkinDefine.HandlePressed,
                    Disable = PlayProgressSkinDefine.HandleDisabled,
                });
        }
    }
}
