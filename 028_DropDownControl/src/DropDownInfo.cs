/*
 * Catalog entry for the dropdown input control. Its Type is the "DropDownControl" key under which
 * the factory and the control are registered, and its thumbnail texture is loaded by that type
 * string.
 */
using Autofac;
using Common;
using System;

namespace DropDownControl
{
    [ControlCatalog( Type = ControlCatalogAttribute.CatalogType.InputControl)]
    [Register(typeof(IControlInfo), "DropDownInfo")]
    public class DropDownInfo : IControlInfo
    {
        /// <summary>
        /// Must match the registration key on DropDownFactory and DropDownControl.
        /// </summary>
        public const string ControlType = "DropDownControl";
        #region Member

        /** 控件类型。仅能由数字、字母、下划线组成。MUST BE UNIQUE*/
        public string Type
        {
            get { return ControlType; }
        }

        /** 缩略图 */
        public string Thumbnail
        {
            get { return "dropDown"; }
        }

        /** 缩略图 */
        public UnityEngine.Texture2D ThumbnailTexture
        {
            // Looked up by Type ("DropDownControl"), not by the Thumbnail string.
            get { return ResourceLoader.GetThumbnail(Type); }
        }

        /** 工具提示 */
        public string Tooltip
        {
            get { return "下拉列表"; }
        }

        /** 控件显示名称 */
        public string ControlName
        {
            get { return "下拉列表"; }
        }

        #endregion
    }
}
