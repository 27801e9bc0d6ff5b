/*
 * Selects whether items are stacked horizontally or vertically.
 */
using System;

namespace EasyLayout
{
    /// <summary>
    /// 排布位置，水平排序或者垂直排序
    /// </summary>
    [Flags]
    public enum Stackings
    {
        Horizontal, Vertical
    }
}
