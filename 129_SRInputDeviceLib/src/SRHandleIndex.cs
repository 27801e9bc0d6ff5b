namespace SRInputDeviceLib
{
    /// <summary>The gamepad IDs of the two hands (GetGamePad); the PC pad is 0.</summary>
    public static class SRHandleIndex
    {
        public const int Left = 1;
        public const int Right = 2;
    }
}
