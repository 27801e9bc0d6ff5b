namespace Tomato.FSM
{
    /// <summary>
    /// Buttons of the input devices, numbered as the engine's mouse buttons (0 is the left one), so a
    /// value casts to the index Input.GetMouseButton takes.
    /// </summary>
    public enum InputDeviceButtonType
    {
        Mouse_Left = 0,
    }
}
