/*
 * Registers the catalog entry for the card control under the "CardControl" type key, using the
 * image control's thumbnail and fixed tooltip and display names.
 */
using Autofac;
using Common;
using UnityEngine;

namespace CardControl
{
    [ControlCatalog(Type = ControlCatalogAttribute.CatalogType.Double)]
    [RegisterAttribute(typeof(IControlInfo), "CardControlInfo")]
    public class CardControlInfo : IControlInfo
    {
        public const string ControlType = "CardControl";
        public string Type => ControlType;
        public Texture2D ThumbnailTexture => ResourceLoader.GetThumbnail("ImageControl");
        public string Tooltip => "卡片控件";
        public string ControlName => "卡片";
    }
}
