/*
 * Keyframe carrying an alpha value, exposed for editing through ShowUI.
 */
using NS_Sequence;

namespace SequenceExtension
{
    public class Track_KeyFrame_ChangeAlpha : Track_KeyFrame
    {
        [ShowUI]
        public float alpha;
    }
}
