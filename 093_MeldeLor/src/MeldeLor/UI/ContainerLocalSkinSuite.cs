/*
 * Applies an image skin by handing its identifier and asset name to a fresh ImageLocalSkinSuite,
 * so a container is skinned exactly as an image with this AssetName would be.
 */
using MeldeLor.UI.Skin.Core;
using UnityEngine;

namespace MeldeLor.UI
{
    /// <summary>
    /// Gives a container's Image its panel sprite.
    /// </summary>
    public class ContainerLocalSkinSuite : ISkinSuite
    {
        public string DefaultIdentifier { get; set; } = "Container_@1x";

        /// <summary>
        /// Both defaults can be replaced before Apply; each call reads the current values.
        /// </summary>
        public string AssetName { get; set; } = "容器_面板_normal";

        public void Apply(GameObject target)
        {
            new ImageLocalSkinSuite
            {
                DefaultIdentifier = DefaultIdentifier,
                ImageSkinDefine = new ImageSkinDefine { AssetName = AssetName }
            }.Apply(target);
        }
    }
}
