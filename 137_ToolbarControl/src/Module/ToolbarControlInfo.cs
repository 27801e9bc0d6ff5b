/*
 * Describes the toolbar control to the control catalog. It is registered with Autofac as an
 * IControlInfo under a fixed key, and it supplies a type sign, thumbnail, tooltip and display
 * name.
 */
using System;
using Autofac;
using Common;
using UnityEngine;


namespace ToolbarControl.Module
{
    [Common.ControlCatalogAttribute(
        Type = Common.ControlCatalogAttribute.CatalogType.Other,
        controlType = Common.ControlCatalogAttribute.ControlType.Normal)]
    [Autofac.RegisterAttribute(typeof(IControlInfo), "ToolbarControlInfo")]
    public class ToolbarControlInfo : IControlInfo
    {
        // 控件类别标识
        public const string ControlSign = nameof(ToolbarControl);

        // 码表类型
        public string Type { get; } = ControlSign;

        // 缩略图
        public string Thumbnail { get; } = "image";

        /// <summary>
        /// ResourceLoader is called on every read, keyed by Type, which equals ControlSign.
        /// </summary>
        public Texture2D ThumbnailTexture => ResourceLoader.GetThumbnail(this.Type);

        // 备注信息
        public string Tooltip { get; } = "工具条控件";

        // 控件名称
        public string ControlName { get; } = "工具条";
    }
}
