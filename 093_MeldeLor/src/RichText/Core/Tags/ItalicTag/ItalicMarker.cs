/*
 * Connects the Italic field of each Character to the shared FlagMarker, so a character range can
 * be queried, made italic or made upright. The indices pass straight through to GetFlag and
 * SetFlag.
 */
using RichText.Core.Generator;

namespace RichText.Core.Tags.ItalicTag
{
    /// <summary>
    /// Italic text: &lt;i&gt;...&lt;/i&gt;.
    /// </summary>
    public class ItalicMarker : FlagMarker
    {
        public const string TagName = "i";

        protected override string Tag => TagName;
        protected override bool Get(ref Character c) { return c.Italic; }
        protected override void Set(ref Character c, bool value) { c.Italic = value; }

        public bool GetItalic(int startCharIdx, int endCharIdx) { return GetFlag(startCharIdx, endCharIdx); }
        public void SetItalic(int startCharIdx, int endCharIdx) { SetFlag(startCharIdx, endCharIdx, true); }
        /// <summary>
        /// Removal is SetFlag with false over the same range.
        /// </summary>
        public void UnItalic(int startCharIdx, int endCharIdx) { SetFlag(startCharIdx, endCharIdx, false); }
    }
}
