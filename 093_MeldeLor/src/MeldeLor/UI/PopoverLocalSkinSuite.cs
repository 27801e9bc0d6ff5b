/*
 * Skins a popover by looking up its background, arrow and icon by path and giving each an image
 * asset name from PopoverSkinDefine. The OK button is then skinned as a regular button. The paths
 * match the hierarchy that PopoverCreator builds.
 */
using MeldeLor.UI.Skin.Core;
using UnityEngine;
namespace MeldeLor.UI
{
    public class PopoverLocalSkinSuite : ISkinSuite
    {

        public PopoverSkinDefine PopoverSkinDefine { get; set; } = new PopoverSkinDefine();
        public string DefaultIdentifier { get; set; } = "Popover_@1x";
        public void Apply(GameObject target)
        {
            // One image suite is reused for the three images, with its AssetName changed before
            // each Apply; reordering the assignments would swap the skins.
            ImageLocalSkinSuite imageLocalSkinSuite = new ImageLocalSkinSuite();
            imageLocalSkinSuite.DefaultIdentifier = DefaultIdentifier;
            Transform background = target.transform.Find("PopoverTip/Background");
            imageLocalSkinSuite.ImageSkinDefine.AssetName = PopoverSkinDefine.Background;
            imageLocalSkinSuite.Apply(background.gameObject);

            Transform arrow = target.transform.Find("PopoverTip/Arrow");
            imageLocalSkinSuite.ImageSkinDefine.AssetName = PopoverSkinDefine.Arrow;
            imageLocalSkinSuite.Apply(arrow.gameObject);

            Transform icon = target.transform.Find("PopoverTip/Container/Icon");
            imageLocalSkinSuite.ImageSkinDefine.AssetName = PopoverSkinDefine.Icon;
            imageLocalSkinSuite.Apply(icon.gameObject);

            Transform okButton = target.transform.Find("PopoverTip/Container/OkButton");
            ButtonLocalSkinSuite localSkinSuite = new ButtonLocalSkinSuite();
            localSkinSuite.Apply(okButton.gameObject);
        }
    }
}
