namespace SRInputEventSystemLib
{
    /// <summary>What drives an SRAxisInfo axis (its "type"): two keys, the mouse's movement, or the wheel.</summary>
    public enum InputType : uint
    {
        axisKeyBoard = 0,
        axisMouseMove = 1,
        axisScrollWhell = 2
    }

    /// <summary>Which motion an SRAxisInfo axis reads (its "axis"): the mouse's x or y, the wheel, a single touch's x or y.</summary>
    public enum AxisinputType : uint
    {
        MouseXZ = 0,
        MouseYT = 1,
        MouseWheel = 2,
        SingleTouchX = 3,
        SingleTouchY = 4
    }
}
