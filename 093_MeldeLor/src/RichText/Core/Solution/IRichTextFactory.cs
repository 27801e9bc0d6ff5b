using RichText.Core.Config;
using RichText.Core.Fnt;
using RichText.Core.Marker;
using RichText.Core.Tags;

namespace RichText.Core.Solution
{
    /// <summary>
    /// Makes the parts a rich text works with: its font manager, tag parser (the tag center) and tag marker, and the
    /// line-break rules of a typesetting mode.
    /// </summary>
    public interface IRichTextFactory
    {
        IFontManager CreateFontManager();
        ITagParser CreateTagCenter(IFontManager fontManager);
        ITagMarker CreateTagMarker(ITagParser tagParser, ITagMarkerble owner);
        LineBreakRule GetRpl(TpcMode mode);
    }
}
