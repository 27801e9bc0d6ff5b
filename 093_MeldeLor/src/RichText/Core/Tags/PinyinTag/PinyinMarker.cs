/*
 * Connects the Pinyin flag of each Character to the shared FlagMarker, so a range can be queried,
 * switched to show pinyin above its characters, or switched off. The indices pass straight to
 * GetFlag and SetFlag.
 */
using RichText.Core.Generator;

namespace RichText.Core.Tags.PinyinTag
{
    /// <summary>
    /// Pinyin shown above each character: &lt;pinyin&gt;...&lt;/pinyin&gt;.
    /// </summary>
    public class PinyinMarker : FlagMarker
    {
        public const string TagName = "pinyin";

        protected override string Tag => TagName;
        protected override bool Get(ref Character c) { return c.Pinyin; }
        protected override void Set(ref Character c, bool value) { c.Pinyin = value; }

        public bool GetPinyin(int startCharIdx, int endCharIdx) { return GetFlag(startCharIdx, endCharIdx); }
        public void SetPinyin(int startCharIdx, int endCharIdx) { SetFlag(startCharIdx, endCharIdx, true); }
        /// <summary>
        /// Turning pinyin off writes false through SetFlag rather than using a removal call.
        /// </summary>
        public void UnPinyin(int startCharIdx, int endCharIdx) { SetFlag(startCharIdx, endCharIdx, false); }
    }
}
