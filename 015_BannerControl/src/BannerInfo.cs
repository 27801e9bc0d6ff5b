/*
 * Catalogs the banner control as a container. Its Type is the BannerControl key that the control
 * and its factory are registered under, and its thumbnail is loaded by that same key.
 */
using UnityEngine;
using Autofac;
using Common;

namespace BannerControl
{
    [RegisterAttribute(typeof(IControlInfo), "BannerInfo")]
    [ControlCatalogAttribute(Type = ControlCatalogAttribute.CatalogType.Container,controlType = ControlCatalogAttribute.ControlType.Normal)]
    public class BannerInfo : IControlInfo
    {
        public const string ControlType = "BannerControl";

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
            // Tooltip and ControlName return fixed display text.
            get { return "轮播控件"; }
        }

        public string ControlName
        {
            get { return "轮播"; }
        }
    }
}
