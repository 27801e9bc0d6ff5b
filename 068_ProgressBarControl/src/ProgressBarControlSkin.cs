/*
 * Applies the progress bar's default skin. For the target's ProgressBarControl, it registers the
 * ImageSource of the slider's Background and Fill images as skinnable. Each points at a texture
 * asset from ProgressSkinDefine, inside the pack named by DefaultIdentifier.
 */
using System;
using Autofac;
using Type = System.Type;
using Autofac;
using UICommon;
using UICommon._3dpControl;
using MeldeLor.UI;
using NAssetsDatabase;
using UnityEngine;
using Common._3dpControl;

namespace ProgressBarControl
{
    [RegisterAttribute(typeof(SkinSuiteBase), typeof(ProgressBarControl))]
    public class ProgressBarControlSkin : SkinSuiteBase
    {
        public override string DefaultIdentifier { get; set; } = "1ba321cc-6588-42d6-b1c4-4b06e642aee4";

        public ProgressSkinDefine ProgressSkinDefine = new ProgressSkinDefine();
        /// <summary>
        /// The target must already carry a ProgressBarControl with its UnitySlider mounted by the
        /// factory. Otherwise control or its slider is null and the first RegisterAsSkin call
        /// throws.
        /// </summary>
        protected override void OnApply(GameObject target)
        {
            if(target == null)
            {
                throw new ArgumentNullException("target");
            }
            var control = target.GetComponent<ProgressBarControl>();

            RegisterAsSkin(control.UnitySlider.Background, "ImageSource", new AssetSprite()
            {
                Category = Category.Texture,
                PackIdentifier = DefaultIdentifier,
                Asset = ProgressSkinDefine.Background
            });
            RegisterAsSkin(control.UnitySlider.Fill, "ImageSource", new AssetSprite()
            {
                Category = Category.Texture,
                PackIdentifier = DefaultIdentifier,
                Asset = ProgressSkinDefine.Fill
            });
        }
    }

}
