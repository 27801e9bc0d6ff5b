/*
 * Axis component set up with an int axis, a sensitivity and an optional activation VLKeyCode. The
 * key defaults to default(VLKeyCode) when omitted.
 */
namespace SRInputEventSystemLib
{
    using SRInputDeviceLib;

    public interface ISRAxisMouseMoveComponent : ISRAxisComponentBase
    {
        void SetAxisInfo(string AxisName, int axis, float sensitivity, VLKeyCode activekey = default(VLKeyCode));
    }
}
