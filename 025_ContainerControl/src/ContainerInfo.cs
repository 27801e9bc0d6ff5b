/*
 * Describes the container for the control catalog: its type key, a thumbnail loaded by that key,
 * and a fixed display name and tooltip.
 */
using System;
using Common;
using Autofac;
using UnityEngine;

namespace ContainerControl
{
    [ControlCatalogAttribute(Type = ControlCatalogAttribute.CatalogType.BasicElementControl)]
    [Register(typeof(IControlInfo), "ContainerInfo")]


    internal class ContainerInfo : IControlInfo
    {
        /// <summary>
        /// Same key as the one ContainerFactory is registered under.
        /// </summary>
        public const string ControlSign = "ContainerControl";
        public string Type
        {
            get { return ControlSign; }
        }

        public Texture2D ThumbnailTexture
        {
            get { return ResourceLoader.GetThumbnail(Type); }
        }

        public string Tooltip
        {
            get { return "容器"; }
        }

        public string ControlName { get { return "容器"; } }
    }
}
