/*
 * Names eleven input axes by zero-based index, from X at 0 and Y at 1 through the eleventh at 10.
 */
namespace SRInputEventSystemLib
{
    // 定义
    public enum SRAxis
    {
        Axis_X = 0,
        Axis_Y = 1,
        Axis_3rd = 2,
        Axis_4th = 3,
        Axis_5th = 4,
        Axis_6th = 5,
        Axis_7th = 6,
        Axis_8th = 7,
        Axis_9th = 8,
        Axis_10th = 9,
        Axis_11h = 10,
    }

}
