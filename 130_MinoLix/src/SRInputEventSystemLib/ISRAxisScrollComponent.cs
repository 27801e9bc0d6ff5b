/*
 * Axis component configured by name, with sensitivity defaulting to 1.
 */
namespace SRInputEventSystemLib
{
    using SRInputDeviceLib;

    public interface ISRAxisScrollComponent : ISRAxisComponentBase
    {
        void SetAxisInfo(string AxisName, float sensitivity = 1f);
    }
}
