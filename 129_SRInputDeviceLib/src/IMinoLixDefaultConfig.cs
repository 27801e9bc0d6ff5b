/*
 * Holds a default device name together with an enable flag.
 */
namespace SRInputDeviceLib
{
    public interface IMinoLixDefaultConfig
    {
        string defaultDevice { get; set; }
        bool enable { get; set; }
    }
}
