namespace RichText.Core.Marker
{
    /// <summary>
    /// Owns the rich text a tag marker works on: the marker reads Text and writes the changed text back to it.
    /// </summary>
    public interface ITagMarkerble
    {
        string Text { get; set; }
    }
}
