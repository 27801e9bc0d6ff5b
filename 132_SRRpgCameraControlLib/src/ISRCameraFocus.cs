using UnityEngine;

namespace SRRpgCameraControlLib
{
    public interface ISRCameraFocus : ISRCameraAction
    {
        /// <summary>
        /// 设置动画
        /// </summary>
        /// <param name="type">0表示没有动画，1表示匀速动画，2表示可变速动画</param>
        /// <param name="duringTime"></param>
        void SetAnimation(int type, float duringTime);

        /// <summary>
        /// 设置摄像机始终指向某点(该点不随摄像机位置改变转换)，如果不传指向摄像机锚点
        /// </summary>
        void SetTargetPoint(Vector3? pos);

        /// <summary>
        /// 设置焦距视距，与摄像机对焦在相应的Object上，如果不传指向摄像机锚点，在track中强制使用
        /// </summary>
        void SetFocusDistance(float distance);

        /// <summary>
        /// Focus uses the animation, target point and distance set earlier.
        /// </summary>
        void StartFocus();

        void StopFocus();
    }
}
