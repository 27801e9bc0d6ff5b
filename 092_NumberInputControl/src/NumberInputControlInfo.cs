/*
 * Catalogue metadata for the number-input control, listed in the text-input category as an Item,
 * with its type key, thumbnail, tooltip and display name.
 */
using UnityEngine;


namespace NumberInputControl
{
    [Common.ControlCatalog(Type = Common.ControlCatalogAttribute.CatalogType.文本输入, controlType = Common.ControlCatalogAttribute.ControlType.Item)]
    [Autofac.Register(typeof(Common.IControlInfo), "NumberInputControlInfo")]
    public class NumberInputControlInfo : Common.IControlInfo
    {
        public const string Key = "NumberInputControl";
        public string Type => Key;

        public Texture2D ThumbnailTexture => Common.ResourceLoader.GetThumbnail("ImageControl");

        public string Tooltip => "数值输入控件";

        public string ControlName => "数值输入";
    }
}
