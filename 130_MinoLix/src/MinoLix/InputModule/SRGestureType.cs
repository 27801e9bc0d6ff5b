/*
 * Gesture kinds as bit flags. Every member except None is a distinct power of two, so kinds
 * combine with the | operator. For example, ISRTwoFingerDragGesture | ISRFingerPinchGesture is 2 |
 * 0x10 = 0x12, which is 18.
 */
namespace MinoLix.InputModule
{
    using System;
    using System.ComponentModel;

    [Flags]
    public enum SRGestureType
    {
        /// <summary>
        /// None is 0, so HasFlag(None) returns true for every value; compare with == None to test
        /// for no gesture.
        /// </summary>
        [Description("未激活")]
        None = 0,
        [Description("单指移动")]
        ISRSingleFingerGesture = 1,
        [Description("双指移动")]
        ISRTwoFingerDragGesture = 2,
        [Description("三指移动")]
        ISRThreeFingerDragGesture = 4,
        [Description("复合手势")]
        ISRFingerCombineGesture = 8,
        [Description("捏合手势")]
        ISRFingerPinchGesture = 0x10,
        [Description("旋转手势")]
        ISRFingerRotateGesture = 0x20
    }
}
