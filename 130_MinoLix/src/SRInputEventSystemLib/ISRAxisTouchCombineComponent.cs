/*
 * Touch-combine axis component set up with an int axis and a sensitivity defaulting to 100.
 */
namespace SRInputEventSystemLib
{
    using SRInputDeviceLib;

    public interface ISRAxisTouchCombineComponent : ISRAxisComponentBase
    {
        void SetAxisInfo(string axisName, int axis, float sensitivity = 100f);
    }
}
