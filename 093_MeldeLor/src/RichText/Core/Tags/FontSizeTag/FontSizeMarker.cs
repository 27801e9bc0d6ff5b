/*
 * Connects the point size of each Character to the generic ValueMarker. Get and Set access Size,
 * and Attributes writes the number as the value attribute. The public methods pass their range on
 * to the base GetValue, SetValue and UnValue.
 */
using System.Globalization;
using RichText.Core.Generator;

namespace RichText.Core.Tags.FontSizeTag
{
    /// <summary>
    /// Font size in points: &lt;size value=20&gt;...&lt;/size&gt;.
    /// </summary>
    public class FontSizeMarker : ValueMarker<int>
    {
        public const string TagName = "size";

        protected override string Tag => TagName;
        protected override int Get(ref Character c) { return c.Size; }
        protected override void Set(ref Character c, int value) { c.Size = value; }
        /// <summary>
        /// The invariant culture keeps the digits free of locale separators, which matches the
        /// invariant int.TryParse that TagParser uses to read them back.
        /// </summary>
        protected override string Attributes(int value) { return "value=" + value.ToString(CultureInfo.InvariantCulture); }

        public int GetSize(int startCharIdx, int endCharIdx) { return GetValue(startCharIdx, endCharIdx); }
        public void SetSize(int startCharIdx, int endCharIdx, int size) { SetValue(startCharIdx, endCharIdx, size); }
        public void UnSize(int startCharIdx, int endCharIdx) { UnValue(startCharIdx, endCharIdx); }
    }
}
