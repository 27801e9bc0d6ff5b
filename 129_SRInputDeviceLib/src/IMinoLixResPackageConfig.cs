/*
 * Versioned list of resource package entries with an Enable switch.
 */
using System.Collections.Generic;

namespace SRInputDeviceLib
{
    public interface IMinoLixResPackageConfig
    {
        string version { get; set; }

        List<IMinoLixResPackageItem> packages { get; set; }

        bool Enable { get; set; }
    }
}
