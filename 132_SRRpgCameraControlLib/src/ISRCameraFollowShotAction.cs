using UnityEngine;

namespace SRRpgCameraControlLib
{
    public interface ISRCameraFollowShotAction : ISRCameraAction
    {
        /// <summary>
        /// 设置是否保持相机锚点的朝向
        /// </summary>
        bool FrameLockAnchorForward { get; set; }

        /// <summary>
        /// 设置相机平滑系数
        /// </summary>
        float SmoothTime { get; set; }

        /// <summary>
        /// 设置最大距离
        /// </summary>
        float MaxDistance { get; set; }

        /// <summary>
        /// 设置距离
        /// </summary>
        float Distance { get; set; }

        /// <summary>
        /// 是否锁定相机位置
        /// </summary>
        bool LockCameraPositon { get; set; }
    }
}
