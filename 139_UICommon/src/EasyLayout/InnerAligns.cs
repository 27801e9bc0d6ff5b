/*
 * Names the three vertical alignments: top, middle and bottom.
 */
using System;

namespace EasyLayout
{
    /// <summary>
    /// 垂直排列方式
    /// </summary>
    [Flags]
    public enum InnerAligns
    {
        Top, Middle, Bottom,
    }
}
