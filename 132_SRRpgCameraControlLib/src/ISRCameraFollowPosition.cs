/*
 * Position-following behaviour with a target object and a settable smoothTime value.
 */
namespace SRRpgCameraControlLib
{
    /// <summary>
    /// 3D相机跟随行为(朝向角度除posXZ)
    /// </summary>
    public interface ISRCameraFollowPosition : ISRCameraAction
    {
        float smoothTime { get; set; }
        void SetFollowTarget(ISRTargetObject target);
    }
}
