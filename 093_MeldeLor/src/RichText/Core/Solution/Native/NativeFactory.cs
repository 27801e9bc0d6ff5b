using RichText.Core.Config;
using RichText.Core.Fnt;
using RichText.Core.Marker;
using RichText.Core.Tags;

namespace RichText.Core.Solution.Native
{
    /// <summary>
    /// The factory over Unity's own fonts. One font manager and one tag parser are shared by every text: the defaults a
    /// text sets on the parser just before it lays out (RichText.GetGenerationSettings) are the ones the pooled
    /// populators then parse with.
    /// </summary>
    public class NativeFactory : IRichTextFactory
    {
        private static IFontManager _fontManager;
        private static ITagParser _tagParser;

        public static IFontManager GetFontManager()
        {
            return _fontManager ?? (_fontManager = new FontManager());
        }

        public static ITagParser GetTagParser()
        {
            return _tagParser ?? (_tagParser = new TagParser());
        }

        public IFontManager CreateFontManager()
        {
            return GetFontManager();
        }

        public ITagParser CreateTagCenter(IFontManager fontManager)
        {
            return GetTagParser();
        }

        public ITagMarker CreateTagMarker(ITagParser tagParser, ITagMarkerble owner)
        {
            return new TagMarker(tagParser, owner);
        }

        public LineBreakRule GetRpl(TpcMode mode)
        {
            return LineBreakRule.For(mode);
        }
    }
}
