/*
 * Describes the slider for the control catalogue. Its Type string is the same key used by
 * SliderFactory's registration, and it also selects the thumbnail image.
 */
using Autofac.Features.AttributeFilters;

namespace SliderControl
{
    using Common;
    using UnityEngine;

    /// <summary>
    /// 滑动条
    /// </summary>
    [ControlCatalog(Type = ControlCatalogAttribute.CatalogType.Common)]
    [Autofac.Register(typeof(Common.IControlInfo), "SliderControl")]
    class SliderInfo : IControlInfo
    {
        public string ControlName => "滑动条";

        public Texture2D ThumbnailTexture => ResourceLoader.GetThumbnail(Type);

        public string Tooltip => "滑动条";

        public string Type
        {
            get => "SliderControl";
        }
    }
}
