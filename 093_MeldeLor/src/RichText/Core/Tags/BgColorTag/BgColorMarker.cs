/*
 * Connects the background colour of each Character to the generic ValueMarker. Get and Set give
 * per-character access to BgColor, Attributes writes the colour as the tag's attribute text, and
 * the public methods pass the same start and end indices on to GetValue, SetValue and UnValue.
 */
using RichText.Core.Generator;
using UnityEngine;
using TagColor = RichText.Core.Tag.ColorUtility;

namespace RichText.Core.Tags.BgColorTag
{
    /// <summary>
    /// Background colour behind the characters: &lt;bgcolor value=RRGGBBAA&gt;...&lt;/bgcolor&gt;.
    /// </summary>
    public class BgColorMarker : ValueMarker<Color>
    {
        public const string TagName = "bgcolor";

        protected override string Tag => TagName;
        protected override Color Get(ref Character c) { return c.BgColor; }
        protected override void Set(ref Character c, Color value) { c.BgColor = value; }
        /// <summary>
        /// Uses the same attribute name, value, that TagParser looks up when it opens a bgcolor
        /// tag.
        /// </summary>
        protected override string Attributes(Color value) { return "value=" + TagColor.EncodeColor32(value); }

        public Color GetColor(int startCharIdx, int endCharIdx) { return GetValue(startCharIdx, endCharIdx); }
        public void SetColor(int startCharIdx, int endCharIdx, Color col) { SetValue(startCharIdx, endCharIdx, col); }
        public void UnColor(int startCharIdx, int endCharIdx) { UnValue(startCharIdx, endCharIdx); }
    }
}
