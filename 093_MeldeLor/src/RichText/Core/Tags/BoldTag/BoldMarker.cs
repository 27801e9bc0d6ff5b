/*
 * Connects the Bold field of each Character to the shared FlagMarker so a character range can be
 * queried, made bold or made plain. The public methods hand their indices straight to GetFlag and
 * SetFlag.
 */
using RichText.Core.Generator;

namespace RichText.Core.Tags.BoldTag
{
    /// <summary>
    /// Bold text: &lt;b&gt;...&lt;/b&gt;.
    /// </summary>
    public class BoldMarker : FlagMarker
    {
        public const string TagName = "b";

        protected override string Tag => TagName;
        protected override bool Get(ref Character c) { return c.Bold; }
        protected override void Set(ref Character c, bool value) { c.Bold = value; }

        public bool GetBold(int startCharIdx, int endCharIdx) { return GetFlag(startCharIdx, endCharIdx); }
        public void SetBold(int startCharIdx, int endCharIdx) { SetFlag(startCharIdx, endCharIdx, true); }
        /// <summary>
        /// Clearing writes false through the same SetFlag that setting uses, so there is no
        /// separate removal path.
        /// </summary>
        public void UnBold(int startCharIdx, int endCharIdx) { SetFlag(startCharIdx, endCharIdx, false); }
    }
}
