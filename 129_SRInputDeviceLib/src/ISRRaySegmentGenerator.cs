using UnityEngine;

namespace SRInputDeviceLib
{
    /// <summary>
    /// Ray segment generator interface
    /// 射线分段器，射线分段之后初始速度乘以一定权重向重力方向偏移
    /// </summary>
    public interface ISRRaySegmentGenerator
    {
        /// <summary>
        /// Ray segment generation mode. (For debugging)
        /// 射线分段模式
        /// </summary>
        SRRaySegmentGeneratorMode mode { get; }
        /// <summary>
        /// The raycaster that the ray segment generator belongs to.
        /// 射线分段器所属射线器
        /// </summary>
        ISRRaycaster raycaster { get; }
        /// <summary>
        /// Enable or disable.
        /// 是否启用该射线分段器
        /// </summary>
        bool enabled { get; set; }
        /// <summary>
        /// Called when the ray from the raycaster has been generated.
        /// 开始射线分段
        /// </summary>
        /// <param name="raycaster">The raycaster that the ray segment generator belongs to.
        /// 射线分段器所属射线器</param>
        void Start(ISRRaycaster raycaster);
        /// <summary>
        /// Reset the segment.
        /// 重置分段位置
        /// </summary>
        void ResetSegments();
        /// <summary>
        /// Ray segment generation logic. When the result has "false", calculation is finished.
        /// 射线分段逻辑
        /// </summary>
        /// <param name="direction">How did the ray advanced from the last point.
        /// 射线当前段方向</param>
        /// <param name="distance">Max distance from "a ray sgement in current".
        /// 射线当前段距离</param>
        /// <returns>Whether process should keep processing or not.
        /// 结果</returns>
        bool NextSegment(out Vector3 direction, out float distance);
    }
}
