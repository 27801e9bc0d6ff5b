/*
 * Catalogs the thumbview as a container under the ThumbviewControl key, with its thumbnail loaded
 * by that name. Tooltip and ControlName return the same text.
 */
using UnityEngine;
using Common;

namespace BannerControl
{
    [ControlCatalogAttribute(Type = ControlCatalogAttribute.CatalogType.Container, controlType = ControlCatalogAttribute.ControlType.Normal)]
    public class ThumbviewInfo : IControlInfo
    {
        public const string ControlType = "ThumbviewControl";

        public string Type
        {
            get { return ControlType; }
        }

        public UnityEngine.Texture2D ThumbnailTexture
        {
            get { return ResourceLoader.GetThumbnail(Type); }
        }

        public string Tooltip
        {
            get { return "缩略图组件"; }
        }

        public string ControlName
        {
            get { return "缩略图组件"; }
        }
    }
}
