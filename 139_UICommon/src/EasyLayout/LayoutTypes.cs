/*
 * Selects the layout style: compact flow or a regular grid.
 */
using System;

namespace EasyLayout
{
    /// <summary>
    /// 布局方式
    /// </summary>
    [Flags]
    public enum LayoutTypes
    {
        Compact,
        Grid,
    }
}
