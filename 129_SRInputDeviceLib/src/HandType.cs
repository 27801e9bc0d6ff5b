namespace SRInputDeviceLib
{
    /// <summary>Which hand an axis or cursor belongs to (the master-controller configs' hand index): 0 none, 1 left, 2 right.</summary>
    public static class HandType
    {
        public const int Default = 0;
        public const int LeftHand = 1;
        public const int RightHand = 2;
    }
}
