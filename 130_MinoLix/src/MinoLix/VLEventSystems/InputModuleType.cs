namespace MinoLix.VLEventSystems
{
    /// <summary>
    /// No values are set explicitly, so PC is 0 and the default for an unset field.
    /// </summary>
    public enum InputModuleType
    {
        PC,
        Gaze,
        VRCollider,
        VRRay,
        Common,
        Touch,
        /// <summary>
        /// The VR ray only while it points at UI; 131's controller model switches it per hand through
        /// SRVLStandaloneInputModule.SetModouleActive.
        /// </summary>
        VRRayOnly
    }
}
