/*
 * Names nine anchor positions: upper, middle and lower rows of left, centre and right.
 */
using System;

namespace EasyLayout
{
    /// <summary>
    /// 锚点位置
    /// </summary>
    [Flags]
    public enum Anchors
    {
        UpperLeft, UpperCenter, UpperRight,
        MiddleLeft, MiddleCenter, MiddleRight,
        LowerLeft, LowerCenter, LowerRight,
    }
}
