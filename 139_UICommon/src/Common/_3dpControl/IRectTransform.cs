using System;
using UnityEngine;

namespace Common._3dpControl
{
    /// <summary>
    ///     3D版RectTransform接口
    /// </summary>
    public interface IRectTransform : ITransform
    {
        /// <summary>
        ///     尺寸印发事件
        /// </summary>
        Action<GameObject, Vector2> SizeChangedEvent { get; set; }

        /// <summary>
        ///     Scale触发时间
        /// </summary>
        Action<Vector3> ScaleChangedEvent { get; set; }

        /// <summary>
        /// Two-component form; AnchoredPosition3D carries the same position with a z value.
        /// </summary>
        Vector2 AnchoredPosition { get; set; }

        Vector3 AnchoredPosition3D { get; set; }

        /// <summary>
        ///     锚点右下
        /// </summary>
        Vector2 AnchorMax { get; set; }

        /// <summary>
        ///     锚点左上
        /// </summary>
        Vector2 AnchorMin { get; set; }

        /// <summary>
        ///     偏移右下
        /// </summary>
        Vector2 OffsetMax { get; set; }

        /// <summary>
        ///     偏移左上
        /// </summary>
        Vector2 OffsetMin { get; set; }

        Vector2 Pivot { get; set; }

        /// <summary>
        /// Declared beside Pivot and the anchors, in the same layout as Unity's RectTransform
        /// members.
        /// </summary>
        Vector2 SizeDelta { get; set; }
    }
}
