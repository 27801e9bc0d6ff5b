/*
 * Supplies the catalog entry for the video control: its type key, display name, tooltip and
 * thumbnail, listed under the PC multimedia category.
 */
using System;
using UnityEngine;
using Autofac;
using Common;

namespace VideoPlayerControl
{
    //! 控件类库为控件设置的展示信息。如：控件名称，图标
    [ControlCatalog(Type = ControlCatalogAttribute.CatalogType.PC, controlType = ControlCatalogAttribute.ControlType.Multimedia)]
    [Register(typeof(IControlInfo), "VideoPlayerControlInfo")]
    public class VideoPlayerControlInfo : IControlInfo
    {
        //控件类型/控件工厂名/控件皮肤,三处必须同名
        public const string ControlType = "VideoPlayerControl";

        public string Thumbnail => "VideoPlayer";

        public string Type => ControlType;

        /// <summary>
        /// The texture is loaded under a different name than the Thumbnail string.
        /// </summary>
        public Texture2D ThumbnailTexture => ResourceLoader.GetThumbnail("VideoControl");

        public string Tooltip => "视频";

        public string ControlName => "视频";
    }
}
