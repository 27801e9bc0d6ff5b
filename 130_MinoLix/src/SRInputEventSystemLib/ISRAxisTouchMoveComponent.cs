/*
 * Touch-move axis component set up by name, finger count and int axis, with sensitivity defaulting
 * to 100.
 */
namespace SRInputEventSystemLib
{
    using SRInputDeviceLib;

    public interface ISRAxisTouchMoveComponent : ISRAxisComponentBase
    {
        void SetAxisInfo(string axisname, int fingerCount, int axis, float sensitivity = 100f);
    }
}
