/*
 * Enumerates three file formats, JSON, CSV and INI, as selectable choices.
 */
namespace SRInputDeviceLib
{
    public enum FileFormat
    {
        JSON,
        CSV,
        INI
    }
}
