/*
 * One row of the key table: a VLKeyCode, its key name and the device binding that carries that
 * key's press state.
 */
using SRInputDeviceLib;

public class ThreeGlassKeyCodeInfo
{
    public VLKeyCode vkeycode;
    public string skeycode;
    public SRThreeGlassesDevice.DeviceTGInput v;

    public ThreeGlassKeyCodeInfo(VLKeyCode vkeycode, string skeycode, SRThreeGlassesDevice.DeviceTGInput v)
    {
        this.vkeycode = vkeycode;
        this.skeycode = skeycode;
        this.v = v;
    }
}
