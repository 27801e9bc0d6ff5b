/*
 * One device part entry: parameter string, type name, active flag.
 */
namespace SRInputDeviceLib
{
    public interface IMinoLixSetEntityItemPart
    {
        string deviceParam { get; set; }

        string type { get; set; }

        bool IsActive { get; set; }
    }
}
