/*
 * Catalog entry for the context menu control. Type and Thumbnail both return "ContextMenuStrip",
 * the thumbnail texture is looked up by that type, and the tooltip and display name are a fixed
 * "context menu" label.
 */
using System;
using Common;
using Autofac;
using UnityEngine;

namespace ContextMenuStrip
{
    [ControlCatalog(Type = ControlCatalogAttribute.CatalogType.Control, controlType = ControlCatalogAttribute.ControlType.Control)]
    [RegisterAttribute(typeof(IControlInfo), "ContextMenuStripInfo")]
    public class ContextMenuStripInfo : IControlInfo
    {
        //控件类型和配置文件索引一致
        public const string ControlSign = "ContextMenuStrip";
        //控件标识
        public const string ControlType = "ContextMenuStrip";

        public string Type { get { return ContextMenuStripInfo.ControlType; } }
        public string Thumbnail { get { return ContextMenuStripInfo.ControlSign; } }
        /// <summary>
        /// The texture is fetched again from ResourceLoader on every read; it is not cached here.
        /// </summary>
        public Texture2D ThumbnailTexture { get { return ResourceLoader.GetThumbnail(Type); } }
        public string Tooltip { get { return "上下文菜单"; } }
        public string ControlName { get { return "上下文菜单"; } }
    }
}
