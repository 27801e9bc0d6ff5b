namespace SRInputDeviceLib
{
    /// <summary>
    /// A part of an input device (main input, key codes, gamepad, cursor, touch, camera...) as the parts manager holds
    /// it; the parts are told apart by the interface they are added under.
    /// </summary>
    public interface IMinoLixPart
    {
    }
}
