/*
 * Describes the vertical scroll bar for the control catalog through fixed strings: a type key, a
 * thumbnail name, a tooltip and a display name.
 */
using System;
using Autofac;
using UnityEngine;
using Common;

namespace VerticalScrollBarControl
{
    [ControlCatalogAttribute(Type = ControlCatalogAttribute.CatalogType.Basic), RegisterAttribute(typeof(IControlInfo), "VerticalScrollBarInfo")]
    public class VerticalScrollBarInfo : IControlInfo
    {
        /// <summary>
        /// Same string as the key under which the factory is registered.
        /// </summary>
        public const string ControlType = "VerticalScrollBarControl";

        public string Type
        {
            get { return ControlType; }
        }

        public string Thumbnail
        {
            get { return "verticalScrollBar"; }
        }

        public Texture2D ThumbnailTexture
        {
            // Loaded through ResourceLoader on each read, keyed by Type rather than by Thumbnail.
            get { return ResourceLoader.GetThumbnail(Type); }
        }

        public string Tooltip
        {
            get { return "垂直滑动栏控件"; }
        }

        public string ControlName
        {
            get { return "垂直滑动栏"; }
        }
    }
}
