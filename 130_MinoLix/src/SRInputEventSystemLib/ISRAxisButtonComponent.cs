/*
 * Axis component driven by a negative and a positive VLKeyCode. SetAxisInfo defaults to gravity 3,
 * dead 0.001, sensitivity 3 and snap on.
 */
namespace SRInputEventSystemLib
{
    using SRInputDeviceLib;

    public interface ISRAxisButtonComponent : ISRAxisComponentBase
    {
        void SetAxisInfo(string AxisName, VLKeyCode NegativeButton, VLKeyCode PositiveButton, float gravity = 3f, float dead = 0.001f, float sensitivity = 3f, bool snap = true);
    }
}
