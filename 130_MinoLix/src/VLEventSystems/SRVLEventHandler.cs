/*
 * Flags enum whose empty value Unused is 0 and whose single bit Used is 1.
 */
namespace VLEventSystems
{
    using System;

    [Flags]
    public enum SRVLEventHandler
    {
        Unused = 0,
        Used = 1,
    }
}
