/*
 * Skins a popover GameObject by registering sub-skins on its background, arrow, icon and OK button
 * children, found by fixed paths under PopoverTip.
 */
using Autofac;
using MeldeLor.UI;
using UICommon._3dpControl;
using UnityButton;
using UnityEngine;
using UnityImage;

namespace PopoverControl
{
    [Register(typeof(SkinSuiteBase), typeof(PopoverControl))]
    public class PopoverSkinSuite : SkinSuiteBase
    {
        protected override void OnApply(GameObject target)
        {
            var backgroundObj = target.transform.Find("PopoverTip/Background").gameObject;
            // Each image sub-skin shares this suite's DefaultIdentifier and takes its asset name
            // from PopoverSkinDefine. If Find returns null, reading gameObject throws, so the
            // target must have this hierarchy.
            RegisterAsSkin(backgroundObj, new UnityImageSkinSuite {DefaultIdentifier = DefaultIdentifier, AssetName = PopoverSkinDefine.Background });

            var arrowImageObj =  target.transform.Find("PopoverTip/Arrow").gameObject;
            RegisterAsSkin(arrowImageObj, new UnityImageSkinSuite { DefaultIdentifier = DefaultIdentifier, AssetName = PopoverSkinDefine.Arrow });

            var iconObj = target.transform.Find("PopoverTip/Container/Icon").gameObject;
            RegisterAsSkin(iconObj, new UnityImageSkinSuite {DefaultIdentifier = DefaultIdentifier, AssetName = PopoverSkinDefine.Icon });

            var okButton = target.transform.Find("PopoverTip/Container/OkButton").gameObject;
            // The OK button gets a UnityButtonSkinSuite with its default settings rather than an
            // asset name from PopoverSkinDefine.
            RegisterAsSkin(okButton, new UnityButtonSkinSuite());
        }
        public PopoverSkinDefine PopoverSkinDefine { get; set; } = new PopoverSkinDefine();

        public override string DefaultIdentifier { get; set; } = "54aff00c-67d7-49de-8cc1-7596359d60ce";
    }
}
