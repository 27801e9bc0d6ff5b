namespace SRInputDeviceLib
{
    /// <summary>Whose gamepad (GetGamePad index): player one holds the desktop and touch pad, 0.</summary>
    public enum SRPlayerNo
    {
        One = 0
    }
}
