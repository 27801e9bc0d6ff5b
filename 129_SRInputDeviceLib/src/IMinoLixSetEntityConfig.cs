/*
 * Versioned set of package entries with one named main package.
 */
using System.Collections.Generic;

namespace SRInputDeviceLib
{
    public interface IMinoLixSetEntityConfig
    {
        string version { get; set; }

        string mainpackage { get; set; }

        List<IMinoLixSetEntityItem> packages { get; set; }
    }
}
