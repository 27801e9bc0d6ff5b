/*
 * Describes the radio control to the control catalog, which lists it as a feedback control of the
 * limit type. It is registered under the key "RadioControlInfo" and gives the catalog its type
 * key, thumbnail, tooltip and display name.
 */
using Autofac;
using UnityEngine;

namespace RadioControl
{
    [Common.ControlCatalog(Type = Common.ControlCatalogAttribute.CatalogType.Feedback,
        controlType = Common.ControlCatalogAttribute.ControlType.Limit)]
    [RegisterAttribute(typeof (Common.IControlInfo), "RadioControlInfo")]
    public class RadioControlInfo : Common.IControlInfo
    {
        /// <summary>
        /// This key is shared by Type and the thumbnail texture lookup, so both stay in step.
        /// </summary>
        public const string ControlType = "RadioControl";

        public string Type
        {
            get { return ControlType; }
        }

        public string Thumbnail
        {
            get { return "Radio"; }
        }

        public Texture2D ThumbnailTexture
        {
            // The texture is looked up by the type key on every read and is not cached here.
            get { return Common.ResourceLoader.GetThumbnail(ControlType); }
        }

        public string Tooltip
        {
            get { return "单选框"; }
        }

        public string ControlName
        {
            get { return "单选框"; }
        }
    }
}
