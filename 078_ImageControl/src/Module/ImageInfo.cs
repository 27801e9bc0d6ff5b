/*
 * Describes the image control for the control catalog. Type equals the key ImageFactory is
 * registered under, and the thumbnail is fetched through ResourceLoader on every read.
 */
using System;
using Autofac;
using Common;
using UnityEngine;

namespace ImageControl.Module
{
    [ControlCatalog(Type = ControlCatalogAttribute.CatalogType.Normal)]
    [Register(typeof(IControlInfo), "ImageInfo")]
    internal class ImageInfo: IControlInfo
    {
        public const string ControlSign = "ImageControl";
        public string Type => ControlSign;
        public Texture2D ThumbnailTexture => ResourceLoader.GetThumbnail(Type);
        public string Tooltip => "图片";
        public string ControlName => "图片";

    }
}
