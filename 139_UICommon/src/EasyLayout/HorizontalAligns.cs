/*
 * Names the three horizontal alignments: left, centre and right.
 */
using System;

namespace EasyLayout
{
    /// <summary>
    /// 水平对齐方式
    /// </summary>
    [Flags]
    public enum HorizontalAligns
    {
        Left, Center, Right,
    }
}
