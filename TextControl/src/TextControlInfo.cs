/*
 * Describes the text control for the control catalogue (its type key, thumbnail, tooltip and
 * name), registered as IControlInfo under the name TextControlInfo.
 */
using Autofac;
using Common;
using UnityEngine;

namespace TextControl
{
    [ControlCatalog(Type = ControlCatalogAttribute.CatalogType.Liquid)]
    [Register(typeof(IControlInfo), "TextControlInfo")]
    public class TextControlInfo : IControlInfo
    {
        /// <summary>
        /// The key of the factory and the catalogue entry.
        /// </summary>
        public const string ControlType = "TextControl";
        public string Type => ControlType;
        /// <summary>
        /// The thumbnail is fetched again on every read of this property.
        /// </summary>
        public Texture2D ThumbnailTexture => ResourceLoader.GetThumbnail("Text");
        public string Tooltip => "文本";
        public string ControlName => "文本";
    }
}
