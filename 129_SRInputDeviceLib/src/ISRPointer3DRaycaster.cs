namespace SRInputDeviceLib
{
    /// <summary>
    /// 3D射线器
    /// </summary>
    public interface ISRPointer3DRaycaster : ISRRaycaster
    {
        /// <summary>
        /// 近距离
        /// </summary>
        float NearDistance { get; set; }

        /// <summary>
        /// 远距离
        /// </summary>
        float FarDistance { get; set; }
    }
}
