/*
 * Describes the tab control for the catalog: the type and thumbnail key are the same string, the
 * thumbnail texture is loaded again on each read, and the tooltip and display name share one
 * label.
 */
using Common;
using UnityEngine;
using Autofac;
using UICommon.Inspector;
using ControlCatalogAttribute = Common.ControlCatalogAttribute;

namespace TabControl
{
    [ControlCatalogAttribute(Type = ControlCatalogAttribute.CatalogType.Composition, controlType = ControlCatalogAttribute.ControlType.Normal)]
    [Register(typeof(IControlInfo), "TabControlInfo")]
    public class TabControlInfo : IControlInfo
    {
        public string Type => ControlType;

        /// <summary>
        /// Matches the key used in the Register attributes on TabControl and TabControlFactory.
        /// </summary>
        public const string ControlType = "TabControl";

        public string Thumbnail => ControlType;

        public Texture2D ThumbnailTexture => ResourceLoader.GetThumbnail(this.Type);
        public string Tooltip => "选项卡";
        public string ControlName => "选项卡";

    }
}
