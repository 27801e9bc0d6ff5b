/*
 * Connects the Hyperlink of each Character to the generic ValueMarker. Get and Set give
 * per-character access to the link, and Attributes writes it as href. The public methods pass
 * their range on to the base value operations.
 */
using RichText.Core.Generator;

namespace RichText.Core.Tags.HyperlinkTag
{
    /// <summary>
    /// A link over the characters: &lt;a href=URL&gt;...&lt;/a&gt;. Linked characters are drawn underlined.
    /// </summary>
    public class HyperlinkMarker : ValueMarker<string>
    {
        public const string TagName = "a";

        protected override string Tag => TagName;
        /// <summary>
        /// Null is turned into the empty string in both directions, so no link always reads as
        /// empty. This matches the empty default of TagParser's hyperlink stack.
        /// </summary>
        protected override string Get(ref Character c) { return c.Hyperlink ?? string.Empty; }
        protected override void Set(ref Character c, string value) { c.Hyperlink = value ?? string.Empty; }
        protected override string Attributes(string value) { return "href=" + value; }

        public string GetUrl(int startCharIdx, int endCharIdx) { return GetValue(startCharIdx, endCharIdx); }
        public void SetHyperlink(int startCharIdx, int endCharIdx, string url) { SetValue(startCharIdx, endCharIdx, url); }
        public void UnHyperlink(int startCharIdx, int endCharIdx) { UnValue(startCharIdx, endCharIdx); }
    }
}
