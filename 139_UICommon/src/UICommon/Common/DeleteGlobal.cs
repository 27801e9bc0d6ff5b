using Common._3dpControl;

namespace UICommon.Common
{
    /// <summary>
    /// 处理添加组件结果
    /// </summary>
    public enum AddControlResult
    {
        /// <summary>
        /// 使用默认方法
        /// </summary>
        Skip,
        /// <summary>
        /// 全部处理
        /// </summary>
        Processed
    }

    /// <summary>
    /// 原始坐标
    /// </summary>
    public enum PivotType
    {
        /// <summary>
        /// stage中心
        /// </summary>
        Centre,
        /// <summary>
        /// stage左上角
        /// </summary>
        LeftTop,
    }

    /// <summary>
    /// Plain value type. Nothing here keeps Width, Height, the edges and Center consistent, so
    /// whoever fills it must.
    /// </summary>
    public struct URect
    {
        public int Width;
        public int Height;
        public int Top;
        public int Bottom;
        public int Left;
        public int Right;
        public UnityEngine.Vector2 Center;
    }
}
