/*
 * Applies the container's default skin. It takes the ImageControl stored on the target's
 * ContainerControl and registers a sprite from the pack named by DefaultIdentifier as the skin for
 * that image's ImageSource property.
 */
using UICommon._3dpControl;
using UnityEngine;
using Autofac;

namespace ContainerControl
{
    [Register(typeof(SkinSuiteBase), typeof(ContainerControl))]
    public class ContainerSkinSuite : SkinSuiteBase
    {
        public override string DefaultIdentifier { get; set; } = "db9ab19e-9419-49e7-87de-eac8473db018";

        protected override void OnApply(GameObject target)
        {
            // The target must carry a ContainerControl whose UnityImage has already been set by
            // ContainerFactory.Mount.
            var container = target.GetComponent<ContainerControl>();
            var control = container.UnityImage;

            // The skin is bound to the image control's ImageSource property, not to the container
            // itself.
            var property = "ImageSource";
            NAssetsDatabase.AssetSprite sprite = new NAssetsDatabase.AssetSprite();
            sprite.Category = NAssetsDatabase.Category.Sprite;
            sprite.PackIdentifier = DefaultIdentifier;
            sprite.Asset = MeldeLor.UI.ContainerSkinDefine.AssetName;

            RegisterAsSkin(control, property, sprite);
        }
    }
}
