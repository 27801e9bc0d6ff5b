/*
 * Axis component configured by name, with sensitivity defaulting to 100.
 */
namespace SRInputEventSystemLib
{
    using SRInputDeviceLib;

    public interface ISRAxisScaleComponent : ISRAxisComponentBase
    {
        void SetAxisInfo(string axisName, float sensitivity = 100f);
    }
}
