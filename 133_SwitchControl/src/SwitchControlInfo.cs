/*
 * Describes the switch control for the icon window with fixed values: its type key, thumbnail,
 * tooltip and display name. The type key is the same string as the name the control and its
 * factory are registered under.
 */
using Common;
using UnityEngine;
using Autofac;

namespace SwitchControl
{
    /// <summary>
    /// 控件信息，供图标窗口显示
    /// </summary>
    #region ControlCatalogAttribute
    [ControlCatalog(Type = ControlCatalogAttribute.CatalogType.DevelopmentToolkit, controlType = ControlCatalogAttribute.ControlType.Traditional)]
    #endregion

    #region RegisterAttribute
    [Register(typeof(IControlInfo), "SwitchControlInfo")]
    #endregion
    public class SwitchControlInfo : IControlInfo
    {
        #region 常量
        /// <summary>
        /// 控件类型
        /// </summary>
        public const string ControlType = "SwitchControl";
        #endregion

        #region IInfo接口
        /// <summary>
        /// 控件类型名称
        /// </summary>
        public string Type
        {
            get { return ControlType; }
        }
        #endregion

        #region IControlInfo接口
        /// <summary>
        /// 缩略图
        /// </summary>
        public string Thumbnail
        {
            // A thumbnail name string, kept separate from ThumbnailTexture below, which loads its
            // texture under a different key.
            get { return "Toggle"; }
        }

        /// <summary>
        /// 缩略图资源
        /// </summary>
        public Texture2D ThumbnailTexture
        {
            // Loaded through ResourceLoader on every get; nothing is cached here.
            get { return ResourceLoader.GetThumbnail("ImageControl"); }
        }

        /// <summary>
        /// 提示
        /// </summary>
        public string Tooltip
        {
            get { return "Switch"; }
        }

        /// <summary>
        /// 控件名称
        /// </summary>
        public string ControlName
        {
            get
            {
                // Display name shown in the icon window; it is Chinese for "switch", while Tooltip
                // gives the English word.
                return "开关";
            }
        }
        #endregion
    }
}
