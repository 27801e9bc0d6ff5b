/*
 * Gives the control catalog the horizontal scroll bar's type key, thumbnail, tooltip and display
 * name, and places it in the Slider group.
 */
using Autofac;
using Common;
using UnityEngine;

namespace HorizontalScrollBarControl
{
    [ControlCatalog(Type = ControlCatalogAttribute.CatalogType.Slider)]
    [Register(typeof(IControlInfo), "HorizontalScrollBarInfo")]
    public class HorizontalScrollBarInfo : IControlInfo
    {
        public const string ControlType = "HorizontalScrollBarControl";

        public string Type
        {
            get { return ControlType; }
        }

        public string Thumbnail
        {
            get { return "horizontalScrollBar"; }
        }

        public Texture2D ThumbnailTexture
        {
            // Loads the thumbnail through ResourceLoader by the type key on each access, with
            // nothing stored here.
            get { return ResourceLoader.GetThumbnail(Type); }
        }

        public string Tooltip
        {
            get { return "水平滑动栏控件"; }
        }

        public string ControlName
        {
            get { return "水平滑动栏"; }
        }
    }
}
