/*
 * Describes the input-field control for the catalog: its type key, which matches the key the
 * control and its factory are registered under, plus the thumbnail name and display texts.
 */
using Autofac;
using Common;
using UnityEngine;

namespace UnityInputField
{
    [ControlCatalog(Type = ControlCatalogAttribute.CatalogType.Input)]
    [Autofac.Register(typeof(IControlInfo), "UnityInputFieldInfo")]
    public class UnityInputFieldInfo : IControlInfo
    {
        public const string ControlType = "UnityInputField";
        public string Type => UnityInputFieldInfo.ControlType;
        public string Thumbnail => "InputField";
        /// <summary>
        /// Calls the loader on every read; the texture is not cached here.
        /// </summary>
        public UnityEngine.Texture2D ThumbnailTexture => ResourceLoader.GetThumbnail(this.Thumbnail);
        public string Tooltip => "输入框";
        public string ControlName => "输入框";
    }
}
