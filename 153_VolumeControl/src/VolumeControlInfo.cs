/*
 * Describes the volume control for the control catalog. The type key "VolumeControl" also serves
 * as the thumbnail name, the thumbnail texture is loaded by that key, and both the display name
 * and the tooltip read 音量.
 */
using System;
using Common;
using Autofac;
using Common._3dpControl;
using UnityEngine;


namespace VolumeControl
{
    [ControlCatalog(Type = ControlCatalogAttribute.CatalogType.OtherCatalog,
                    controlType = ControlCatalogAttribute.ControlType.Advanced)]
    [Register(typeof(IControlInfo), "VolumeControlInfo")]
    public class VolumeControlInfo : IControlInfo
    {
        public const string ControlType = "VolumeControl";

        public string Type => ControlType;

        public string Thumbnail => ControlType;

        public Texture2D ThumbnailTexture => ResourceLoader.GetThumbnail(Type);

        public string Tooltip => "音量";

        public string ControlName => "音量";

    }
}
