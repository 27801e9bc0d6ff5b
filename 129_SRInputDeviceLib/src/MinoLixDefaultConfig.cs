/*
 * Binds the default-device JSON table to a typed object that holds the device name to use and
 * whether that default is enabled.
 */
using LitJson;

namespace SRInputDeviceLib
{
    [DataTable("SRInputDeviceLib/Config/Input/DefaultDevice.json", FileFormat.JSON, Key = typeof(IMinoLixDefaultConfig))]
    public class MinoLixDefaultConfig : IMinoLixDefaultConfig
    {
        [DataMember("defaultDevice")]
        public string defaultDevice { get; set; }

        [DataMember("enable")]
        public bool enable { get; set; }
    }
}
