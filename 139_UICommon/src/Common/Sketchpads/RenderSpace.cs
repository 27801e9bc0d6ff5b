namespace Common.Sketchpads
{
    /// <summary>
    /// 画板分类
    /// </summary>
    public enum RenderSpace
    {
        /// <summary>
        /// 屏幕坐标
        /// </summary>
        ScreenSpace,
        /// <summary>
        /// 工作坐标
        /// </summary>
        WorldSpace
    }
}
