/*
 * Skins a volume control. OnApply finds the VolumeControl on the target and registers a sprite
 * from VolumeSkinDefine as the ImageSource of five images: the slider's background, fill and
 * handle, and the toggle's background and checkmark. Each sprite is tagged with this suite's
 * DefaultIdentifier and the Skin category. It then registers a selectable skin suite on the
 * slider's GameObject that carries the disabled-state handle sprite. The target must carry the
 * VolumeControl component with UnitySlider and Icon already assigned, as the factory's Mount
 * leaves it.
 */
using System;
using Autofac;
using NAssetsDatabase;
using UICommon._3dpControl;
using UICommon._3dpControl.ControlTransition;
using UnityEngine;
using static UICommon._3dpControl.GameObjectExtension;

namespace VolumeControl
{
    /// <summary>
    /// 控件皮肤实现
    /// </summary>
    [Register(typeof(SkinSuiteBase), typeof(global::VolumeControl.VolumeControl))]
    public class VolumeControlSkin : SkinSuiteBase
    {
        /// <summary>
        /// 默认身份标识
        /// </summary>
        public override string DefaultIdentifier { get; set; } = "86590c07-db28-4c43-9cf7-bb50f378b2b5";

        /// <summary>
        /// 皮肤定义
        /// </summary>
        public MeldeLor.UI.VolumeSkinDefine VolumeSkinDefine = new MeldeLor.UI.VolumeSkinDefine();

        /// <summary>
        /// 当资源被设置组件时
        /// </summary>
        protected override void OnApply(GameObject target)
        {
            if (target == null)
                throw new ArgumentNullException(nameof(target));

            // The lookup covers only the target itself, and every step below dereferences the
            // result and its two sub-controls.
            var volume = target.GetComponent<global::VolumeControl.VolumeControl>();

            // The three slider images take the normal-state sprites for background, fill and
            // handle, in that order.
            RegisterAsSkin(volume.UnitySlider.Background, "ImageSource", new AssetSprite()
            {
                PackIdentifier = DefaultIdentifier,
                Asset = VolumeSkinDefine.BackgroundNormal,
                Category = Category.Skin
            });

            RegisterAsSkin(volume.UnitySlider.Fill, "ImageSource", new AssetSprite()
            {
                PackIdentifier = DefaultIdentifier,
                Asset = VolumeSkinDefine.FillNormal,
                Category = Category.Skin
            });

            RegisterAsSkin(volume.UnitySlider.Handle, "ImageSource", new AssetSprite()
            {
                PackIdentifier = DefaultIdentifier,
                Asset = VolumeSkinDefine.HandleNormal,
                Category = Category.Skin
            });

            // The mute sprite goes to the toggle's background image and the play sprite to its
            // checkmark image.
            RegisterAsSkin(volume.Icon.BackgroundImageControl, "ImageSource", new AssetSprite()
            {
                PackIdentifier = DefaultIdentifier,
                Asset = VolumeSkinDefine.MuteNormal,
                Category = Category.Skin
            });

            RegisterAsSkin(volume.Icon.CheckmarkImageControl, "ImageSource", new AssetSprite()
            {
                PackIdentifier = DefaultIdentifier,
                Asset = VolumeSkinDefine.PlayNormal,
                Category = Category.Skin
            });

            // The cast to Component reaches the slider's GameObject. The nested suite reuses this
            // suite's identifier and sets only the disabled sprite for the slider's selectable.
            RegisterAsSkin(((Component)volume.UnitySlider).gameObject, new SelectableSkinSuite(volume.UnitySlider.ControlSelectable)
            {
                DefaultIdentifier = DefaultIdentifier,
                Disable = VolumeSkinDefine.HandleDisabled
            });


        }
    }
}
