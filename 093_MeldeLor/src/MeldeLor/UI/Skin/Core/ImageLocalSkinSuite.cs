using System;
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI.Skin.Core
{
    /// <summary>
    /// The sprite name an image skin applies; by default the image skin pack's sprite (the one 143's image skin names).
    /// </summary>
    public class ImageSkinDefine
    {
        public string AssetName { get; set; } = "图片_单选框_示例";
    }

    /// <summary>
    /// Gives the target's Image the sprite ImageSkinDefine.AssetName names in the DefaultIdentifier
    /// set. The define is read at each Apply, so callers may change AssetName between calls.
    /// </summary>
    public class ImageLocalSkinSuite : ISkinSuite
    {
        public string DefaultIdentifier { get; set; } = "Image_@1x";

        public ImageSkinDefine ImageSkinDefine { get; set; } = new ImageSkinDefine();

        public void Apply(GameObject target)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }
            var image = target.GetComponent<Image>();
            if (image == null)
            {
                throw new NotSupportedException("对象需要带有Image组件");
            }
            SkinSuiteUtility.Load(DefaultIdentifier, ImageSkinDefine.AssetName, sprite =>
            {
                image.sprite = sprite;
                // An ImageExtend keeps its own source sprite; it follows the skin.
                var extend = target.GetComponent<ImageExtend>();
                if (extend != null)
                {
                    extend.SourceImage = sprite;
                }
            });
        }
    }
}
