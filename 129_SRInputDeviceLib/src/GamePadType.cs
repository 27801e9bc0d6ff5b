/*
 * Separates a mouse pointer from the left and right hand pads.
 */
namespace SRInputDeviceLib
{
    public enum GamePadType
    {
        Mouse,
        Left,
        Right
    }
}
