/*
 * Applies four sprite asset names to the UnityImageExtend on the target, sharing one pack
 * identifier and the Common category. The normal sprite goes to the image's ImageSource. The
 * highlight, pressed and disabled sprites go to properties of its AssetSpriteBlock. It throws if
 * the target is null or lacks the component.
 */
using NAssetsDatabase;
using System;
using UICommon._3dpControl;
using UnityEngine;

namespace SliderControl
{
    class UnityImageExtendSkinSuite : SkinSuiteBase
    {
        public override string DefaultIdentifier { get; set; }

        public string Normal { get; set; }

        public string Highlight { get; set; }

        public string Pressed { get; set; }

        public string Disable { get; set; }

        protected override void OnApply(GameObject target)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }

            var unityImage = target.GetComponent<UnityImageExtend>();
            if (unityImage == null)
            {
                throw new ArgumentNullException(nameof(UnityImageExtend));
            }

            // Registering through ImageSource means the sprite is also copied into the sprite
            // swap's Normal field.
            RegisterAsSkin(unityImage, "ImageSource", new AssetSprite
            {
                PackIdentifier = DefaultIdentifier,
                Asset = Normal,
                Category = Category.Common
            });

            // The property names are plain strings, so they must match AssetSpriteBlock's property
            // names exactly. The compiler does not check them.
            RegisterAsSkin(unityImage.AssetSpriteBlock, "AssetHighlightSprite", new AssetSprite
            {
                PackIdentifier = DefaultIdentifier,
                Asset = Highlight,
                Category = Category.Common
            });
            RegisterAsSkin(unityImage.AssetSpriteBlock, "AssetPressedSprite", new AssetSprite
            {
                PackIdentifier = DefaultIdentifier,
                Asset = Pressed,
                Category = Category.Common
            });
            RegisterAsSkin(unityImage.AssetSpriteBlock, "AssetDisableSprite", new AssetSprite
            {
                PackIdentifier = DefaultIdentifier,
                Asset = Disable,
                Category = Category.Common
            });
        }
    }
}
