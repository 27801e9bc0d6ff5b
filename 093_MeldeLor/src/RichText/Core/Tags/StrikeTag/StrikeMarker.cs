/*
 * Connects the Strike field of each Character to the shared FlagMarker, so a range can be queried,
 * struck through or cleared. The public methods pass their start and end indices to GetFlag and
 * SetFlag.
 */
using RichText.Core.Generator;

namespace RichText.Core.Tags.StrikeTag
{
    /// <summary>
    /// Struck-through text: &lt;s&gt;...&lt;/s&gt;.
    /// </summary>
    public class StrikeMarker : FlagMarker
    {
        public const string TagName = "s";

        protected override string Tag => TagName;
        protected override bool Get(ref Character c) { return c.Strike; }
        protected override void Set(ref Character c, bool value) { c.Strike = value; }

        public bool GetStrike(int startCharIdx, int endCharIdx) { return GetFlag(startCharIdx, endCharIdx); }
        public void SetStrike(int startCharIdx, int endCharIdx) { SetFlag(startCharIdx, endCharIdx, true); }
        /// <summary>
        /// Clearing writes false over the range with the same SetFlag.
        /// </summary>
        public void UnStrike(int startCharIdx, int endCharIdx) { SetFlag(startCharIdx, endCharIdx, false); }
    }
}
