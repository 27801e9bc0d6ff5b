/*
 * Supplies a Unity Font for one font name, fetched through the IFontManager resolved from the
 * dependency-injection container. The NativeFont instances built in RichTextControl and
 * RichTextEditorInspector each get one of these loaders for their alias.
 */
namespace RichTextControl
{
    using Autofac;
    using global::RichText.Core.Fnt;
    using global::RichText.Core.Other;
    using UICommon.Fonts;
    using UnityEngine;

    public class EditorFontLoader : IFontLoader
    {
        private readonly string _name;
        private readonly UICommon.Fonts.IFontManager _fontManager;
        private Font _font;

        public EditorFontLoader( string name )
        {
            if( string.IsNullOrEmpty( name ) )
                throw new System.ArgumentException( "name" );
            _name = name;
            _fontManager = DependencyInjection.Container.Resolve<UICommon.Fonts.IFontManager>();
        }

        public Font Fnt
        {
            get
            {
                // The first read fetches the font and caches it. While GetFont keeps returning
                // null, each read asks the manager again.
                if( _font == null )
                    _font = _fontManager.GetFont( _name );
                return _font;
            }
        }
    }
}
