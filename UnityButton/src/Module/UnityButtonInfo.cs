using Autofac;
using Common;
using UnityEngine;

namespace UnityButton.Module
{
    /// <summary>
    /// The button's entry in the designer's control list, named by its sign as 143's and 056's are; the sign is the
    /// key UnityButtonFactory is registered under.
    /// </summary>
    [ControlCatalog(Type = ControlCatalogAttribute.CatalogType.BasicCompoent)]
    [Register(typeof(IControlInfo), "UnityButtonInfo")]
    internal class UnityButtonInfo : IControlInfo
    {
        public const string ControlSign = "UnityButton";

        public string Type => ControlSign;

        public Texture2D ThumbnailTexture => ResourceLoader.GetThumbnail(Type);

        public string Tooltip => ControlSign;

        public string ControlName => ControlSign;
    }
}
