/*
 * Child sizing options: none, preferred, max from preferred, fit container, shrink on overflow.
 */
using System;

namespace EasyLayout
{
    /// <summary>
    /// 子控件尺寸
    /// </summary>
    [Flags]
    public enum ChildrenSize
    {
        DoNothing,
        SetPreferred,
        SetMaxFromPreferred,
        FitContainer,
        ShrinkOnOverflow,
    }
}
