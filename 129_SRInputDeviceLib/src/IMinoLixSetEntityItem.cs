/*
 * One versioned package entry and the device parts it lists.
 */
using System.Collections.Generic;

namespace SRInputDeviceLib
{
    public interface IMinoLixSetEntityItem
    {
        string version { get; set; }

        string packageName { get; set; }

        List<IMinoLixSetEntityItemPart> deviceParts { get; set; }
    }
}
