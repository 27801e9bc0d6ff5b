/*
 * Follow behaviour that takes a target object plus two settable offsets, one for focus and one for
 * anchor.
 */
using UnityEngine;

namespace SRRpgCameraControlLib
{
    /// <summary>
    /// 3D相机跟随行为(朝向角度除posY)
    /// </summary>
    public interface ISRCameraFollow : ISRCameraAction
    {
        void SetFollowTarget(ISRTargetObject target);
        Vector3 FocusOffset { get; set; }
        Vector3 AnchorOffset { get; set; }
    }
}
