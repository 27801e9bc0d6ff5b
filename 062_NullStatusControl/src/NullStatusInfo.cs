/*
 * Describes NullStatusControl for the control catalog: its display name, tooltip, type key and a
 * thumbnail looked up by that key.
 */
namespace NullStatusControl
{
    using Autofac;
    using Common;
    using UnityEngine;

    [Register(typeof(IControlInfo), ControlType)]
    [ControlCatalog(Type = ControlCatalogAttribute.CatalogType.ExtensionControl)]
    public class NullStatusInfo : IControlInfo
    {
        /// <summary>
        /// Shared by the registration attribute and Type, so both always carry the same key.
        /// </summary>
        public const string ControlType = "NullStatusControl";

        public string ControlName { get { return "空状态"; } }

        public Texture2D ThumbnailTexture { get { return Common.ResourceLoader.GetThumbnail(Type); } }

        public string Tooltip { get { return "空状态"; } }

        public string Type { get { return ControlType; } }
    }
}
