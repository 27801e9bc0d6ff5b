namespace Common.Sketchpads
{
    /// <summary>
    /// 编辑模式类型
    /// </summary>
    public enum EditViewModeType
    {
        /// <summary>
        /// 无
        /// </summary>
        None,
        /// <summary>
        /// 正交视图
        /// </summary>
        Orthogonality,
        /// <summary>
        /// 世界视图
        /// </summary>
        World
    }
}
