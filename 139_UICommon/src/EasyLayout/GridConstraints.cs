/*
 * Grid layout limits: flexible, or a fixed column or row count.
 */
namespace EasyLayout
{
    /// <summary>
    /// 网格布局方法
    /// </summary>
    public enum GridConstraints
    {
        Flexible, FixedColumnCount, FixedRowCount,
    }
}
