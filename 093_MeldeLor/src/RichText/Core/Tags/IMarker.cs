using RichText.Core.Generator;
using RichText.Core.Marker;

namespace RichText.Core.Tags
{
    /// <summary>
    /// One style's side of a tag marker: reads and changes that style over character ranges, and writes the tags that give
    /// a character the style when the text is written back.
    /// </summary>
    public interface IMarker
    {
        ITagMarker TagMarker { get; set; }
        /// <summary>The opening tag needed before c, given the character before it (preC) and the default (defC).</summary>
        string GetTag(ref Character preC, ref Character c, ref Character defC);
        /// <summary>The closing tag needed before c, given the character before it and the default.</summary>
        string GetUnTag(ref Character preC, ref Character c, ref Character defC);
    }
}
