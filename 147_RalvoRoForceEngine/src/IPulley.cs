using UnityEngine;

namespace RalvoRo.ForceEngine
{
    /// <summary>
    /// One pulley wheel with its geometry, mass and rotation axis.
    /// </summary>
    public interface IPulley
    {
        /// <summary>
        /// 滑轮id
        /// </summary>
        string Id { get; }

        /// <summary>
        /// 滑轮半径
        /// </summary>
        float Radius { get; }

        /// <summary>
        /// 滑轮的质量
        /// </summary>
        float Mass { get; }

        /// <summary>
        /// 滑轮中心点
        /// </summary>
        Vector3 CenterPoint { get; }

        /// <summary>
        /// 左边切点
        /// </summary>
        Vector3 LeftTangencyPoint { get; }

        /// <summary>
        /// 右边切点
        /// </summary>
        Vector3 RightTangencyPoint { get; }

        /// <summary>
        /// 滑轮绑的transform
        /// </summary>
        Transform PulleyTransform { get; set; }

        /// <summary>
        /// 旋转轴
        /// </summary>
        MoveOrRotateAxis RotateAxis { get; set; }

        /// <summary>
        /// 旋转的距离量
        /// </summary>
        /// <param name="distanceDelta"></param>
        void Rotate(float distanceDelta);
    }
}
