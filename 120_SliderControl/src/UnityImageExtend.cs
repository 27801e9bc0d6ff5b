/*
 * An image control with extra sprites for the highlight, pressed and disabled states. The normal
 * sprite comes from ImageSource. Its apply callback copies the sprite into StaticImg and into the
 * sprite swap's Normal field. The other three states arrive through the AssetSpriteBlock's
 * path-changed event, which is routed into the matching swap field. Both paths write to the
 * ImageSpriteSwap found in OnAwake.
 */
using Common._3dpControl;
using NAssetsDatabase;
using MeldeLor.UI;
using UICommon._3dpControl;
using UICommon._3dpControl.ControlTransition;
using UICommon.Inspector;
using UnityEngine;
using UnityEngine.Events;
using UnityImage;

namespace SliderControl
{
    public class UnityImageExtend : UnityImage.UnityImage
    {
        /// <summary>
        /// Created in OnAwake. UnityImageExtendSkinSuite registers the highlight, pressed and
        /// disable assets on it.
        /// </summary>
        public AssetSpriteBlock AssetSpriteBlock;

        private ImageSpriteSwap _imageSpriteSwap = null;
        private AssetSprite _imageSource = null;

        [InspectorLabel("图片资源")]
        public AssetSprite ImageSource
        {
            get => _imageSource;
            // Null is stored without registering anything. Unlike the node icon setters, a
            // non-null asset is applied without checking whether it is valid.
            set
            {
                _imageSource = value;
                _imageSource?.SetApplyCallback(gameObject, () =>
                {
                    StaticImg = _imageSource.Sprite;
                    // Keeps the swap's normal sprite in step with the image, so returning from
                    // another state shows the new sprite.
                    _imageSpriteSwap.Normal = StaticImg;
                }, () => {/* 这里没有什么可以还原的*/});
                _imageSource?.Apply();
            }
        }

        protected override void OnAwake()
        {
            base.OnAwake();

            AssetSpriteBlock = new AssetSpriteBlock(gameObject);
            // The callbacks write into this, so the object needs an ImageSpriteSwap component.
            _imageSpriteSwap = GetComponent<ImageSpriteSwap>();
            AssetSpriteBlock.OnSpritePathChanged.AddListener(SpritePathChanged);
        }
        /// <summary>
        /// Maps each transition status to its swap field. A status not listed here is ignored.
        /// </summary>
        private void SpritePathChanged(Sprite sprite, TranstionStaus staus)
        {
            switch (staus)
            {
                case TranstionStaus.Highlight:
                    _imageSpriteSwap.HighLight = sprite;
                    break;
                case TranstionStaus.Pressed:
                    _imageSpriteSwap.Pressed = sprite;
                    break;
                case TranstionStaus.Disabled:
                    _imageSpriteSwap.Disabled = sprite;
                    break;
            }
        }
    }
}
