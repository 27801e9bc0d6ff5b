/*
 * Keyframe holding a hide flag edited as a single UI field; destroying it reactivates the track's
 * object when both exist.
 */
using NS_Sequence;
using UnityEngine;

namespace SequenceExtension
{
    public class Track_KeyFrame_Hide : Track_KeyFrame
    {
        [ShowUI(bSingle = true)]
        public bool bHide;
        public override void Destroy()
        {
            base.Destroy();
            if ((track != null) && track.gObj != null)
            {
                track.gObj.SetActive(true);
            }
        }
    }
}
