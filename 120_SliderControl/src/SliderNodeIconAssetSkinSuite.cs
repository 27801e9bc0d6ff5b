/*
 * Applies a skin's four node icon asset names to the NodeIconAsset of the SliderControl on the
 * target. If the control is missing or has no NodeIconAsset yet, it returns without doing
 * anything. Otherwise it registers one sprite per icon property. Each sprite uses the shared
 * DefaultIdentifier as its pack and the Common category. The property is named through nameof, so
 * a rename in SliderNodeIconAsset carries over here.
 */
using UICommon._3dpControl;
using UnityEngine;

namespace SliderControl
{
    class SliderNodeIconAssetSkinSuite : SkinSuiteBase
    {
        /// <summary>
        /// The pack identifier shared by all four sprites. SliderSkinSuite passes its own
        /// identifier in.
        /// </summary>
        public override string DefaultIdentifier { get; set; } = string.Empty;

        /// <summary>
        /// The asset names default to empty rather than null, so any slot the skin leaves unset is
        /// registered with an empty name.
        /// </summary>
        public string CircleNormal { get; set; } = string.Empty;

        public string CircleDisable { get; set; } = string.Empty;

        public string RectangleNormal { get; set; } = string.Empty;

        public string RectangleDisable { get; set; } = string.Empty;

        protected override void OnApply(GameObject target)
        {
            var slider = target.GetComponent<SliderControl>();
            // Not a slider: nothing to skin.
            if (!slider) return;

            var asset = slider.NodeIconAsset;
            if (asset == null) return;

            // Registering by property name routes the asset through that property's setter. That
            // setter only applies assets that are valid.
            RegisterAsSkin(asset, nameof(SliderNodeIconAsset.CircleNormal), new NAssetsDatabase.AssetSprite
            {
                PackIdentifier = DefaultIdentifier,
                Asset = CircleNormal,
                Category = NAssetsDatabase.Category.Common,
            });
            RegisterAsSkin(asset, nameof(SliderNodeIconAsset.CircleDisable), new NAssetsDatabase.AssetSprite
            {
                PackIdentifier = DefaultIdentifier,
                Asset = CircleDisable,
                Category = NAssetsDatabase.Category.Common,
            });
            RegisterAsSkin(asset, nameof(SliderNodeIconAsset.RectangleNormal), new NAssetsDatabase.AssetSprite
            {
                PackIdentifier = DefaultIdentifier,
                Asset = RectangleNormal,
                Category = NAssetsDatabase.Category.Common,
            });
            RegisterAsSkin(asset, nameof(SliderNodeIconAsset.RectangleDisable), new NAssetsDatabase.AssetSprite
            {
                PackIdentifier = DefaultIdentifier,
                Asset = RectangleDisable,
                Category = NAssetsDatabase.Category.Common,
            });
        }
    }
}
