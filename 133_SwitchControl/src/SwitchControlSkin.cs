/*
 * Applies the switch's default skin to a game object that carries a SwitchControl. The toggle's
 * selectable gets a skin suite whose highlight, pressed and disabled states are empty strings. The
 * background and checkmark images get sprites for the unselected and selected states. All three
 * registrations use DefaultIdentifier as their pack, so changing it moves the whole skin to
 * another pack.
 */
using Autofac;
using MeldeLor.UI;
using UICommon._3dpControl;
using UICommon._3dpControl.ControlTransition;
using UnityEngine;
using UnityImage;

namespace SwitchControl
{
    #region RegisterAttribute
    [Register(typeof(SkinSuiteBase), typeof(SwitchControl))]
    #endregion
    public class SwitchControlSkin : SkinSuiteBase
    {
        public override string DefaultIdentifier { get; set; } = "de056cd4-c6a7-4f4b-9839-7668b01ed253";

        protected override void OnApply(GameObject target)
        {
            if (target == null)
            {
                throw new System.ArgumentNullException("target");
            }

            // GetComponent yields null if the target lacks SwitchControl, and the next statement
            // then fails; UnityToggle must also already be set by the factory.
            SwitchControl toggleControl = target.GetComponent<SwitchControl>();

            //开关切换器皮肤
            RegisterAsSkin(toggleControl.UnityToggle.gameObject, new SelectableSkinSuite(toggleControl.UnityToggle.ControlSelectable)
            {
                DefaultIdentifier = this.DefaultIdentifier,
                Highlight = string.Empty,
                Pressed = string.Empty,
                Disable = string.Empty
            });

            //背景图片
            UnityImage.UnityImage backgroundImageControl = toggleControl.UnityToggle.BackgroundImageControl;
            string propertyName = "ImageSource";
            NAssetsDatabase.AssetSprite assetSprite = new NAssetsDatabase.AssetSprite
            {
                Category = NAssetsDatabase.Category.Common,
                PackIdentifier = DefaultIdentifier,
                Asset = SwitchSkinDefine.UnSelected
            };
            // Binds the sprite to the image control's ImageSource property, so the background
            // shows the unselected art.
            RegisterAsSkin(backgroundImageControl, propertyName, assetSprite);

            //选中标记
            UnityImage.UnityImage checkmarkImageControl = toggleControl.UnityToggle.CheckmarkImageControl;
            string CheckmarkImageControlpropertyName = "ImageSource";
            NAssetsDatabase.AssetSprite checkmarkImageControlassetSprite = new NAssetsDatabase.AssetSprite
            {
                Category = NAssetsDatabase.Category.Common,
                PackIdentifier = DefaultIdentifier,
                Asset = SwitchSkinDefine.Selected
            };
            // The checkmark image gets the selected art, pairing with the unselected background.
            RegisterAsSkin(checkmarkImageControl, CheckmarkImageControlpropertyName, checkmarkImageControlassetSprite);

        }
    }
}
