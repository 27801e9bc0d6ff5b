/*
 * Connects the text colour of each Character to the generic ValueMarker. Get and Set give
 * per-character access to Color, Attributes writes the colour as the value attribute, and the
 * public methods pass their range on to GetValue, SetValue and UnValue.
 */
using RichText.Core.Generator;
using UnityEngine;
using TagColor = RichText.Core.Tag.ColorUtility;

namespace RichText.Core.Tags.FontColorTag
{
    /// <summary>
    /// Text colour: &lt;color value=RRGGBBAA&gt;...&lt;/color&gt;.
    /// </summary>
    public class FontColorMarker : ValueMarker<Color>
    {
        public const string TagName = "color";

        protected override string Tag => TagName;
        protected override Color Get(ref Character c) { return c.Color; }
        protected override void Set(ref Character c, Color value) { c.Color = value; }
        /// <summary>
        /// TagParser reads this value attribute back through TryColor, which accepts six or eight
        /// hex digits.
        /// </summary>
        protected override string Attributes(Color value) { return "value=" + TagColor.EncodeColor32(value); }

        public Color GetColor(int startCharIdx, int endCharIdx) { return GetValue(startCharIdx, endCharIdx); }
        public void SetColor(int startCharIdx, int endCharIdx, Color col) { SetValue(startCharIdx, endCharIdx, col); }
        public void UnColor(int startCharIdx, int endCharIdx) { UnValue(startCharIdx, endCharIdx); }
    }
}
