/*
 * Describes the video control to the control catalog. It is registered as an IControlInfo under
 * the Multimedia catalog and the UI control type, and it supplies the type key, a thumbnail looked
 * up by that key, a tooltip and a display name.
 */
using System;
using Autofac;
using Common;
using Common._3dpControl;
using Common._3dpControl.Interface;
using UnityEngine;

namespace VideoControl.Module
{
    /// <summary>
    /// 视音频控件的说明
    /// </summary>
    [Common.ControlCatalog(Type = ControlCatalogAttribute.CatalogType.Multimedia,
        controlType = ControlCatalogAttribute.ControlType.UI)]
    [Register(typeof(IControlInfo), nameof(VideoInfo))]
    internal class VideoInfo : IControlInfo
    {
        /// <summary>
        /// 控件标识
        /// </summary>
        public const string ControlSign = "VideoControl";
        /// <summary>
        /// The thumbnail lookup uses this value, so changing ControlSign changes which thumbnail is
        /// found.
        /// </summary>
        public string Type => ControlSign;
    /// <summary>
        /// 成品缩略图
        /// </summary>
        public Texture2D ThumbnailTexture => ResourceLoader.GetThumbnail(Type);

        /// <summary>
        /// 功能说明
        /// </summary>
        public string Tooltip => "视音频控件";
        /// <summary>
        /// 控件名称
        /// </summary>
        public string ControlName => "视音频";
    }
}
