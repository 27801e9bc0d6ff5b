using UnityEngine;

namespace Common._3dpControl
{
    /// <summary>
    ///     3D控件位置设置属性
    /// </summary>
    public interface ITransform
    {
        /// <summary>
        ///     旋转
        /// </summary>
        Vector3 Rotation { get; set; }

        /// <summary>
        ///     坐标
        /// </summary>
        Vector3 Position { get; set; }

        /// <summary>
        ///     游戏中物体的缩放比例
        /// </summary>
        Vector3 Scale { get; set; }
    }
}
