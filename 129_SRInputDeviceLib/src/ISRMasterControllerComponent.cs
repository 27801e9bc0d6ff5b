/*
 * Controller base plus a setter binding an axis name to a key.
 */
namespace SRInputDeviceLib
{
    public interface ISRMasterControllerComponent : ISRMastarControllerBase
    {
        void SetMasterControllerInfo(string AxisName, VLKeyCode buttonKey, bool isVR, uint paramData);
    }
}
