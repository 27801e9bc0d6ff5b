/*
 * Connects the Sub field of each Character to the shared FlagMarker, so a range can be queried,
 * set as subscript or cleared. The indices pass straight through to GetFlag and SetFlag.
 */
using RichText.Core.Generator;

namespace RichText.Core.Tags.SubTag
{
    /// <summary>
    /// Subscript: &lt;sub&gt;...&lt;/sub&gt;.
    /// </summary>
    public class SubMarker : FlagMarker
    {
        public const string TagName = "sub";

        protected override string Tag => TagName;
        protected override bool Get(ref Character c) { return c.Sub; }
        protected override void Set(ref Character c, bool value) { c.Sub = value; }

        public bool GetSub(int startCharIdx, int endCharIdx) { return GetFlag(startCharIdx, endCharIdx); }
        public void SetSub(int startCharIdx, int endCharIdx) { SetFlag(startCharIdx, endCharIdx, true); }
        /// <summary>
        /// Removal is SetFlag with false over the range.
        /// </summary>
        public void UnSub(int startCharIdx, int endCharIdx) { SetFlag(startCharIdx, endCharIdx, false); }
    }
}
