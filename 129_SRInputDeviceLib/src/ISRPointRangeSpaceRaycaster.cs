namespace SRInputDeviceLib
{
    /// <summary>A raycaster over the space in view (vision range); CleanUpRaycast drops the last hits and break points.</summary>
    public interface ISRPointRangeSpaceRaycaster : ISRRaycaster
    {
        void CleanUpRaycast();
    }
}
