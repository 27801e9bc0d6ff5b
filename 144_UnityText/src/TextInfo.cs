/*
 * Describes the text control to the control catalog. It registers as IControlInfo under the same
 * Tag the factory uses, so the Type string links this description to TextFactory. The thumbnail is
 * fetched through ResourceLoader on every read rather than being cached.
 */
using System;
using Autofac;
using Common;
using Common.Interface;
using UnityEngine;

namespace UnityText
{
    [RegisterAttribute(typeof(IControlInfo), TextInfo.Tag)]
    [ControlCatalog(Type = ControlCatalogAttribute.CatalogType.Liquid)]
    internal class TextInfo : IControlInfo
    {
        /// <summary>
        /// Key shared by both registrations. TextFactory reads TextInfo.Tag, so changing the value
        /// here changes the factory's key as well.
        /// </summary>
        public const string Tag = "UnityText";

        public string Type
        {
            get { return Tag; }
        }

        public Texture2D ThumbnailTexture
        {
            get { return ResourceLoader.GetThumbnail("Text"); }
        }

        public string Tooltip
        {
            get { return "简单文本"; }
        }

        public string ControlName
        {
            get { return "简单文本"; }
        }
    }
}
