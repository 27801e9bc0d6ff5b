/*
 * Supplies the default skin for image controls. When applied to a GameObject, it builds an
 * AssetSprite with DefaultIdentifier as the pack, ImageSkinDefine.AssetName as the asset and the
 * Images category. It registers that AssetSprite as the skin value of the object's
 * ImageControl.ImageSource property.
 */
using Autofac;
using NAssetsDatabase;
using MeldeLor.UI;
using MeldeLor.UI.Skin.Core;
using UICommon._3dpControl;
using UnityEngine;

namespace ImageControl
{
    [Register(typeof(SkinSuiteBase),typeof(ImageControl))]
    public class ImageSkinSuite : SkinSuiteBase
    {
        public override string DefaultIdentifier { get; set; } = "6b87b9f1-16ff-4080-8ca6-fd2246563e5c";
        public ImageSkinDefine ImageSkinDefine { get; set; } = new ImageSkinDefine();
        /// <summary>
        ///  OnApply is called when skin triggers
        /// </summary>
        /// <param name="target">script in GameObject</param>
        protected override void OnApply(GameObject target)
        {
            var imageProxy = target.GetComponent<ImageControl>();
            RegisterAsSkin(imageProxy, nameof(ImageControl.ImageSource), new AssetSprite
            {
                PackIdentifier = DefaultIdentifier,
                Asset = ImageSkinDefine.AssetName,
                Category = Category.Images
            });
        }
    }
}
