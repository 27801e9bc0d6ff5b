/*
 * One resource package: its name, version and guid identifier.
 */
namespace SRInputDeviceLib
{
    public interface IMinoLixResPackageItem
    {
        string packageName { get; set; }

        string version { get; set; }

        string guid { get; set; }
    }
}
