// Part of the Unity engine stand-in (stubs/UnityEngine): XR settings and the camera's stereo settings, as the input layer
// (129) and its headset plug-ins read them. No headset is driven: no XR device is loaded (loadedDeviceName is empty
// unless a test sets it) and the stereo values are kept as data.
namespace UnityEngine
{
    public enum StereoTargetEyeMask { None = 0, Left = 1, Right = 2, Both = 3 }

    public partial class Camera
    {
        public StereoTargetEyeMask stereoTargetEye { get; set; } = StereoTargetEyeMask.Both;
        public float stereoSeparation { get; set; } = 0.022f;
        public float stereoConvergence { get; set; } = 10f;
        public MonoOrStereoscopicEye stereoActiveEye { get { return stereoEnabled ? MonoOrStereoscopicEye.Left : MonoOrStereoscopicEye.Mono; } }
    }
}

namespace UnityEngine.XR
{
    public static class XRSettings
    {
        public static string loadedDeviceName { get; set; } = "";
        // The player shell's (101) headset start: the devices a player is built with, loading one by name (it is
        // the loaded device from then on), the eye-texture scale and whether XR renders, kept as data.
        public static string[] supportedDevices { get; set; } = { "None", "OpenVR" };
        public static void LoadDeviceByName(string deviceName) { if (System.Array.IndexOf(supportedDevices, deviceName) >= 0) loadedDeviceName = deviceName; }
        public static float eyeTextureResolutionScale { get; set; } = 1f;
        public static bool enabled { get; set; }
    }
}
