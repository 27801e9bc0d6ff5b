using System;

namespace MeldeLor.UI
{
    /// <summary>
    /// When a scroll view shows its vertical scrollbar.
    /// </summary>
    public enum VerticalVisibleType
    {
        Show = 0,
        Auto = 1,
        Hide = 2,
    }

    /// <summary>
    /// Where a vertical tab strip sits.
    /// </summary>
    [Serializable]
    public enum VerticalPosition
    {
        Left = 0,
        Right = 1,
    }

    /// <summary>
    /// The values a SlidingInput takes.
    /// </summary>
    public enum SlidingInputValueType
    {
        Int = 0,
        Float = 1,
    }

    /// <summary>
    /// What a navigation bar does with the current window on Back.
    /// </summary>
    public enum WindowStausWhenBack
    {
        None = 0,
        Destory = 1,
        Hide = 2,
    }

    /// <summary>
    /// How a menu lays its child menus out: the first level below, deeper levels to the right;
    /// or every level to the right.
    /// </summary>
    public enum LayoutType
    {
        HorizontalRight = 0,
        VerticalRight = 1,
    }
}
