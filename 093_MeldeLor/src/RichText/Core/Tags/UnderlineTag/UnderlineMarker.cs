/*
 * Exposes each character's Underline field as a u tag: the FlagMarker base reaches the field only
 * through Get and Set, and the public methods pass a character range to its GetFlag and SetFlag.
 */
using RichText.Core.Generator;

namespace RichText.Core.Tags.UnderlineTag
{
    /// <summary>
    /// Underlined text: &lt;u&gt;...&lt;/u&gt;.
    /// </summary>
    public class UnderlineMarker : FlagMarker
    {
        public const string TagName = "u";

        protected override string Tag => TagName;
        protected override bool Get(ref Character c) { return c.Underline; }
        protected override void Set(ref Character c, bool value) { c.Underline = value; }

        public bool GetUnderline(int startCharIdx, int endCharIdx) { return GetFlag(startCharIdx, endCharIdx); }
        public void SetUnderline(int startCharIdx, int endCharIdx) { SetFlag(startCharIdx, endCharIdx, true); }
        /// <summary>
        /// Removes underline through the same SetFlag call as SetUnderline, with false.
        /// </summary>
        public void UnUnderline(int startCharIdx, int endCharIdx) { SetFlag(startCharIdx, endCharIdx, false); }
    }
}
