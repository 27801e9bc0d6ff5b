using UnityEngine;

namespace RalvoRo
{
    /// <summary>
    /// ILabNode组件接口
    /// </summary>
    public interface ILabNode
    {
        #region Property

        /// <summary>
        /// 用于获取拖拽界面
        /// </summary>
        RectTransform DraggingPlane { get; }

        /// <summary>
        /// 台面高度
        /// </summary>
        float TableHeight { get;}

        #endregion Property

    }
}
