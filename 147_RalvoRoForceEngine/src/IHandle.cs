using UnityEngine;

namespace RalvoRo.ForceEngine
{
    /// <summary>
    /// A pulled handle that drives the pulley chain.
    /// </summary>
    public interface IHandle : IMove
    {
        Transform HandleTransform { get; set; }

        /// <summary>
        /// 手柄拉的方向（归一化向量）
        /// </summary>
        Vector3 PullDirection { get; }

        /// <summary>
        /// 手柄移动的距离量
        /// </summary>
        float MoveDistanceDelta { get; }

        /// <summary>
        /// 前面相连的滑轮
        /// </summary>
        IPulley ConnectPulley { get; set; }

        /// <summary>
        /// 手柄切点
        /// </summary>
        /// <param name="trans"></param>
        /// <param name="point"></param>
        void SetTanPoint(Transform trans, Vector3 point);

        /// <summary>
        /// 更新上次位置
        /// </summary>
        void UpdateLastDis();

    }
}
