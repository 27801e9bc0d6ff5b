/*
 * Selection rules for multi-finger gestures, with explicit values 0 to 2 and a Chinese Description
 * label on each member.
 */
namespace MinoLix.InputModule
{
    using System.ComponentModel;

    public enum SRGestureSupportType
    {
        [Description("全都选择在物体上")]
        BothSelect = 0,
        [Description("任意手指选择在物体上")]
        AnySelect = 1,
        [Description("制定手指选择在物体上")]
        AssignSelect = 2
    }
}
