/*
 * Connects the FontName of each Character to the generic ValueMarker. A range can be read, set to
 * a named font or have its font removed. Attributes produces the name attribute that TagParser
 * pushes onto its font stack.
 */
using RichText.Core.Generator;

namespace RichText.Core.Tags.FontNameTag
{
    /// <summary>
    /// Font by name (as the font manager knows it): &lt;font name=Arial&gt;...&lt;/font&gt;.
    /// </summary>
    public class FontMarker : ValueMarker<string>
    {
        public const string TagName = "font";

        protected override string Tag => TagName;
        protected override string Get(ref Character c) { return c.FontName; }
        protected override void Set(ref Character c, string value) { c.FontName = value; }
        /// <summary>
        /// The name is appended as it is, with no quoting or escaping.
        /// </summary>
        protected override string Attributes(string value) { return "name=" + value; }

        public string GetFont(int startCharIdx, int endCharIdx) { return GetValue(startCharIdx, endCharIdx); }
        public void SetFont(int startCharIdx, int endCharIdx, string font) { SetValue(startCharIdx, endCharIdx, font); }
        public void UnFont(int startCharIdx, int endCharIdx) { UnValue(startCharIdx, endCharIdx); }
    }
}
