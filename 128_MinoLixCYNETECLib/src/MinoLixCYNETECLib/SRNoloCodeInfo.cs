/*
 * Pairs a VLKeyCode and a string key code with a NoloDeviceDataWarp, all held in public fields.
 */
using SRInputDeviceLib;

namespace MinoLixCYNETECLib
{
    public class SRNoloCodeInfo
    {
        public VLKeyCode vlkeycode;
        public string skeycode;
        public NoloDeviceDataWarp data;
        /// <summary>
        /// Stores each argument as given, with no null checks.
        /// </summary>
        public SRNoloCodeInfo(VLKeyCode vlkeycode, string skeycode, NoloDeviceDataWarp warp)
        {
            this.vlkeycode = vlkeycode;
            this.skeycode = skeycode;
            data = warp;
        }
    }
}
