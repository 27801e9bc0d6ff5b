/*
 * Describes the select list control to the catalog as a basic control, giving its type key,
 * thumbnail name and texture, tooltip and display name.
 */
using System;
using UnityEngine;
using Tomato.Exceptions;
using Common;
using Autofac;
using Common._3dpControl;
using Common.Resource;

namespace SelectListControl
{
    [ControlCatalog(Type = ControlCatalogAttribute.CatalogType.Basic)]
    [Register(typeof(IControlInfo), "SelectListControl")]
    class SelectListControlInfo : IControlInfo
    {
        /// <summary>
        /// Matches the "SelectListControl" key under which the control and its factory are
        /// registered.
        /// </summary>
        public const string ControlType = "SelectListControl";
        public string Type => ControlType;

        public string Thumbnail => "SelectList";

        public Texture2D ThumbnailTexture => ResourceLoader.GetThumbnail("ImageControl");

        public string Tooltip => "选择列表控件";

        public string ControlName => "选择列表";
    }
}
