/*
 * Compact layout limits: flexible, or capped column count or row count.
 */
namespace EasyLayout
{
    /// <summary>
    /// 紧凑布局方法
    /// </summary>
    public enum CompactConstraints
    {
        Flexible, MaxColumnCount, MaxRowCount,
    }
}
