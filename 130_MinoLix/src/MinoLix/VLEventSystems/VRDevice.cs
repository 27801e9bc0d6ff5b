using UnityEngine;
using UnityEngine.EventSystems;

namespace MinoLix.VLEventSystems
{
    /// <summary>
    /// Device names used to select an input system. Match on the string value: SRZTVRInput holds
    /// "MinoLixCYNETECInput".
    /// </summary>
    public class VRDevice
    {
        public static readonly string SRUnityInput = "SRUnityInput";
        public static readonly string BraribexViveInput = "BraribexViveInput";
        public static readonly string SRPlaystation4Input = "SRPlaystation4Input";
        public static readonly string SRThreeGlassesInput = "SRThreeGlassesInput";
        public static readonly string MinoLixPCVRInput = "MinoLixPCVRInput";
        public static readonly string MinoLixOculusInput = "MinoLixOculusInput";
        public static readonly string GearInput = "GearInput";
        public static readonly string SRZTVRInput = "MinoLixCYNETECInput";
    }
}
