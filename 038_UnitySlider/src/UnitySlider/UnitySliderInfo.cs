/*
 * Catalog entry for the slider under Other: name, tooltip and type are all "UnitySlider", and the
 * thumbnail is loaded by that type.
 */
using Autofac;
using Common;
using Common._3dpControl;
using UnityEngine;

namespace UnitySlider
{
    [ControlCatalog(Type = ControlCatalogAttribute.CatalogType.Other)]
    [Register(typeof(IControlInfo), nameof(UnitySliderInfo))]
    class UnitySliderInfo : IControlInfo
    {
        public string ControlName => nameof(UnitySlider);
        public Texture2D ThumbnailTexture => ResourceLoader.GetThumbnail(Type);
        public string Tooltip => nameof(UnitySlider);
        public string Type => nameof(UnitySlider);
    }
}
