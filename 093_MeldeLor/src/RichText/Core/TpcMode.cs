namespace RichText.Core
{
    /// <summary>
    /// The typesetting rules a text is laid out by; the factory turns it into line-break rules (see IRichTextFactory.GetRpl).
    /// </summary>
    public enum TpcMode
    {
        /// <summary>Chinese rules: closing punctuation never starts a line, opening punctuation never ends one.</summary>
        China,
        /// <summary>No punctuation rules: lines break between words, or anywhere in a word too long for a line.</summary>
        Latin
    }
}
