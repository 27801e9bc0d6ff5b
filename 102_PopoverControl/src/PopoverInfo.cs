/*
 * Describes the popover control to the catalog under the Effect category, with its display name,
 * tooltip and thumbnail.
 */
using Autofac;
using Common;

namespace PopoverControl
{
    [Register(typeof(IControlInfo), "PopoverControl")]
    [ControlCatalog(Type = ControlCatalogAttribute.CatalogType.Effect)]
    internal class PopoverInfo : IControlInfo
    {
        public const string ControlType = "PopoverControl";
        public string ControlName => "气泡提示";

        /// <summary>
        /// The thumbnail is looked up by the type string.
        /// </summary>
        public UnityEngine.Texture2D ThumbnailTexture => ResourceLoader.GetThumbnail(Type);

        public string Tooltip => "气泡提示";

        public string Type => ControlType;
    }
}
