/*
 * Describes the scrollbar control for the control catalogue: its type key, thumbnail name, loaded
 * thumbnail texture, tooltip and display name.
 */
using Autofac;
using Common;
using UnityEngine;

namespace ScrollBarControl
{
    [ControlCatalog(Type = ControlCatalogAttribute.CatalogType.CatalogType3)]
    [Register(typeof(IControlInfo), "ScrollBarInfo")]
    public class ScrollBarInfo : IControlInfo
    {
        /// <summary>
        /// Matches the key under which ScrollBarControl and ScrollBarFactory are registered.
        /// </summary>
        public const string ControlType = "ScrollBarControl";

        public string Type => ControlType;
        public string Thumbnail => "scrollbarcontrol";

        /// <summary>
        /// The texture is requested from ResourceLoader on every read, using Type.
        /// </summary>
        public Texture2D ThumbnailTexture => ResourceLoader.GetThumbnail(Type);

        public string Tooltip => "滚动条控件";

        public string ControlName => "滚动条";
    }
}
