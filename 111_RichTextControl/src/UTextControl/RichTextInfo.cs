/*
 * Describes the rich text control to the control catalog. Its type key matches the factory's
 * registration key, it shows the "Text" thumbnail, and its display name and tooltip are both 富文本.
 */
namespace UTextControl
{
    using Autofac;
    using Common;
    using Common._3dpControl;
    using System;
    using UnityEngine;

    /// <summary>
    /// Listed under both the UI and the Component catalog types.
    /// </summary>
    [ControlCatalog( Type = ControlCatalogAttribute.CatalogType.UI | ControlCatalogAttribute.CatalogType.Component )]
    [Register(typeof(IControlInfo), "RichTextControl")]
    class RichTextInfo : IControlInfo
    {
        public const string Tag = "RichTextControl";

        public string Type { get { return Tag; } }

        public Texture2D ThumbnailTexture
        {
            get { return ResourceLoader.GetThumbnail("Text"); }
        }

        public string Tooltip { get { return "富文本"; } }

        public string ControlName { get { return "富文本"; } }
    }
}
