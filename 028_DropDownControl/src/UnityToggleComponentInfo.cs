/*
 * Catalog metadata for the toggle item control. Unlike DropDownInfo it has no Register attribute.
 * Its tooltip and display name both return the type string. Its thumbnail texture is loaded with
 * the "ImageControl" key rather than its own type.
 */
using System;
using Common;

namespace DropDownControl
{
    [ControlCatalog(Type = ControlCatalogAttribute.CatalogType.InputControl)]
    public class UnityToggleComponentInfo : IControlInfo
    {
        public const string ControlType = "UnityToggleComponent";

        #region Member

        /** 控件类型。仅能由数字、字母、下划线组成。MUST BE UNIQUE*/
        public string Type
        {
            get { return ControlType; }
        }

        /** 缩略图 */
        public string Thumbnail
        {
            get { return "Toggle"; }
        }

        /** 缩略图 */
        public UnityEngine.Texture2D ThumbnailTexture
        {
            // Loaded by "ImageControl", not by Type or by the "Toggle" thumbnail name.
            get { return ResourceLoader.GetThumbnail("ImageControl"); }
        }

        /** 工具提示 */
        public string Tooltip
        {
            get { return ControlType; }
        }

        /** 控件显示名称 */
        public string ControlName
        {
            get { return ControlType; }
        }

        #endregion
    }
}
