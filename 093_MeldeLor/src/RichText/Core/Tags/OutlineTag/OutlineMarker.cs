/*
 * Connects the Outline of each Character to the generic ValueMarker. Get and Set access the
 * outline value, and Attributes writes its border width and colour as the two attributes TagParser
 * reads. The public methods forward a character range to the base operations.
 */
using System.Globalization;
using RichText.Core.Generator;
using TagColor = RichText.Core.Tag.ColorUtility;

namespace RichText.Core.Tags.OutlineTag
{
    /// <summary>
    /// An outline around the glyphs: &lt;outline border=1 color=RRGGBBAA&gt;...&lt;/outline&gt;.
    /// </summary>
    public class OutlineMarker : ValueMarker<Outline>
    {
        public const string TagName = "outline";

        protected override string Tag => TagName;
        protected override Outline Get(ref Character c) { return c.Outline; }
        protected override void Set(ref Character c, Outline value) { c.Outline = value; }

        protected override string Attributes(Outline value)
        {
            // For a border of 1.5 this gives "border=1.5 color=" followed by the encoded colour.
            // The invariant culture writes a point rather than a comma, so TagParser's invariant
            // float.TryParse reads the width back.
            return "border=" + value.Border.ToString(CultureInfo.InvariantCulture) + " color=" + TagColor.EncodeColor32(value.Color);
        }

        /// <summary>
        /// This public overload is named Get, unlike the other markers. It is told apart from the
        /// protected Get by its two int parameters.
        /// </summary>
        public Outline Get(int startCharIdx, int endCharIdx) { return GetValue(startCharIdx, endCharIdx); }
        public void SetOutline(int startCharIdx, int endCharIdx, Outline outline) { SetValue(startCharIdx, endCharIdx, outline); }
        public void UnOutline(int startCharIdx, int endCharIdx) { UnValue(startCharIdx, endCharIdx); }
    }
}
