using System;
using UnityEngine;
using Autofac;
using Common;

namespace SpinControl
{
    /// <summary>
    /// Spin control info
    /// </summary>
    [ControlCatalog(Type = ControlCatalogAttribute.CatalogType.Control)]
    [RegisterAttribute(typeof(IControlInfo), "SpinControl")]
    public class SpinControlInfo : IControlInfo
    {
        /// <summary>
        /// control type
        /// </summary>
        public const string ControlType = "SpinControl";

        /// <summary>
        /// get group control name
        /// </summary>
        public string ControlName
        {
            // This is the label shown in the control catalog, and Tooltip returns the same text.
            get { return "加载等待"; }
        }

        /// <summary>
        /// get thumbnail for current control type
        /// </summary>
        public Texture2D ThumbnailTexture
        {
            get
            {
                // Thumbnail lookup is keyed by the type string, so renaming ControlType changes
                // which thumbnail loads.
                return ResourceLoader.GetThumbnail(Type);
            }
        }

        public string Tooltip
        {
            get { return "加载等待"; }
        }

        /// <summary>
        /// control type
        /// </summary>
        public string Type
        {
            // Must stay equal to the key in RegisterAttribute so catalog entries and factories
            // resolve to the same control.
            get { return ControlType; }
        }
    }
}
