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
    }
}
