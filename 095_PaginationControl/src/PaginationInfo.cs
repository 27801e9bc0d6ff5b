/*
 * Catalog entry for the pagination control, giving its type key, thumbnail, tooltip and display
 * name as a single UI control.
 */
using Autofac;
using Common;
using Common._3dpControl;
using UnityEngine;

namespace PaginationControl {
    [ControlCatalog(Type = ControlCatalogAttribute.CatalogType.UI,
        controlType = ControlCatalogAttribute.ControlType.Single)]
    [Register(typeof(IControlInfo), "PaginationInfo")]
    class PaginationInfo : IControlInfo {
        /// <summary>
        /// Matches the key PaginationControlFactory is registered under.
        /// </summary>
        public const string ControlSign = "PaginationControl";
        public string Type => ControlSign;
        public Texture2D ThumbnailTexture => ResourceLoader.GetThumbnail("PageSelector");
        public string Tooltip => "页选择器";
        public string ControlName => "页选择";
    }
}
