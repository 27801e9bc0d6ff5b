namespace MeldeLor.UI
{
    /// <summary>
    /// 轴类型
    /// </summary>
    public enum AxisType
    {
        /// <summary>
        /// Explicit values keep casts and stored numbers stable if members are reordered.
        /// </summary>
        Horizontal = 0,
        Vertical = 1,
    }
}
