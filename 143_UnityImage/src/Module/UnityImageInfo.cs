/*
 * Describes the UnityImage control to the control catalog. It is registered with Autofac as an
 * IControlInfo under the key "UnityImageInfo", reports one sign string as its type, tooltip and
 * name, and loads its thumbnail by that type.
 */
using Autofac;
using Common;
using Common._3dpControl;
using System;
using UnityEngine;

namespace UnityImage.Module
{

    [ControlCatalog(
        Type = ControlCatalogAttribute.CatalogType.BasicCompoent
        )]
    [Autofac.Register(typeof(IControlInfo), "UnityImageInfo")]
    class UnityImageInfo : IControlInfo
    {

        /// <summary>
        /// Type, Tooltip and ControlName all return this value, so changing it renames all three
        /// and also changes the key used to look up the thumbnail.
        /// </summary>
        public const string ControlSign = "UnityImage";
        /// <summary>
        /// 控件的类型
        /// </summary>
        public string Type
        {
            get => ControlSign;
        }

        /// <summary>
        /// 控件的缩略图
        /// </summary>
        public Texture2D ThumbnailTexture { get => ResourceLoader.GetThumbnail(Type); }

        /// <summary>
        /// 控件的说明文本
        /// </summary>
        public string Tooltip { get => ControlSign; }

        /// <summary>
        /// 控件的名字
        /// </summary>
        public string ControlName { get => ControlSign; }
    }
}
