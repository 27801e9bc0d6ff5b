/*
 * Defines three static read-only folder path strings under SRInputDeviceLib/SteamVR, shared across
 * the library.
 */
namespace SRInputDeviceLib
{
    public class AssetBundlePath
    {
        public static readonly string cameraRigPath = "SRInputDeviceLib/SteamVR/ControllerAb/";

        public static readonly string ShaderPath = "SRInputDeviceLib/SteamVR/Shader/";

        public static readonly string TextruePath = "SRInputDeviceLib/SteamVR/Textrue/";
    }
}
