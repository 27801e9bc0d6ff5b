/*
 * Supplies the catalog entry for the audio control, giving its type key, thumbnail, tooltip and
 * display name.
 */
using UnityEngine;
using Common;
using static Common.ControlCatalogAttribute;

namespace AudioPlayerControl
{
    [ControlCatalog(Type = CatalogType.UIModule, controlType = ControlCatalogAttribute.ControlType.UI)]
    [Autofac.Register(typeof(IControlInfo), "AudioPlayerControlInfo")]
    public class AudioPlayerControlInfo : IControlInfo
    {
        /// <summary>
        /// This is the same key under which AudioPlayerControl and its factory are registered.
        /// </summary>
        public const string ControlType = "AudioPlayerControl";

        public string Type => ControlType;

        public string Thumbnail => "AudioPlayer";

        public Texture2D ThumbnailTexture => ResourceLoader.GetThumbnail("AudioControl");

        public string Tooltip => "音频";

        public string ControlName => "音频";
    }
}
