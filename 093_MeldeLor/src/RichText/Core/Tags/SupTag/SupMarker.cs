/*
 * Connects the Sup field of each Character to the shared FlagMarker, so a range can be queried,
 * set as superscript or cleared. The indices pass straight through to GetFlag and SetFlag.
 */
using RichText.Core.Generator;

namespace RichText.Core.Tags.SupTag
{
    /// <summary>
    /// Superscript: &lt;sup&gt;...&lt;/sup&gt;.
    /// </summary>
    public class SupMarker : FlagMarker
    {
        public const string TagName = "sup";

        protected override string Tag => TagName;
        protected override bool Get(ref Character c) { return c.Sup; }
        protected override void Set(ref Character c, bool value) { c.Sup = value; }

        public bool GetSup(int startCharIdx, int endCharIdx) { return GetFlag(startCharIdx, endCharIdx); }
        public void SetSup(int startCharIdx, int endCharIdx) { SetFlag(startCharIdx, endCharIdx, true); }
        /// <summary>
        /// Removal is SetFlag with false over the range.
        /// </summary>
        public void UnSup(int startCharIdx, int endCharIdx) { SetFlag(startCharIdx, endCharIdx, false); }
    }
}
