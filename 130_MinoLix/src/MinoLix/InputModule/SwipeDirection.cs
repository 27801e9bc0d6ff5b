/*
 * Direction bit flags whose composite members are unions of the single directions: Horizontal 3 =
 * Right | Left, Vertical 12 = Up | Down, and All 15 = all four.
 */
namespace MinoLix.InputModule
{
    using System;

    [Flags]
    public enum SwipeDirection
    {
        Right = 1,
        Left = 2,
        Up = 4,
        Down = 8,
        None = 0,
        All = 15,
        Vertical = 12,
        Horizontal = 3
    }
}
