/*
 * Declares what a main input device must expose: its root and camera objects, readiness flags,
 * transform setters and getters, raycasting, and stereo camera settings. Init and InitSDK report
 * completion through callbacks instead of return values, and IsInitFinish offers a value to poll
 * alongside them. The slider, rotator, scaler and root setters all return bool, so callers can
 * test each one for failure.
 */
using UnityEngine;

namespace SRInputDeviceLib
{
    /// <summary>
    /// The main input is also an IMinoLixPart. The root has its own setters and getters, separate
    /// from those for the slider, rotator and scaler.
    /// </summary>
    public interface IMinoLixMainInput:IMinoLixPart
    {
        bool IsVRDeviceCameraSupport { get; }
        bool Is3DRenderingSupport { get; }
        GameObject Root { get; }
        GameObject CameraGameObject { get; }
        Camera CameraComponent { get; }
        GameObject PuppetCamera { get; }
        bool IsInitFinish { get; }
        bool IsHMDMount { get; }
        bool YAxisMoveIgnore { get; set; }
        void SetTransformNode(Transform node);
        /// <summary>
        /// Default arguments are taken from this interface at the call site, so a call through it
        /// passes a null callback and true for isTransformNode, whatever an implementation
        /// declares.
        /// </summary>
        bool SetCamera(GameObject cameraObject, System.Action<bool> callback = null, bool isTransformNode = true);
        bool Init(System.Action<IMinoLixMainInput> OnCreate3DInputModelFinish);
        void InitSDK(System.Action<IMinoLixMainInput> OnDeviceInitFinish);
        bool Hide();
        bool Show();
        /// <summary>
        /// isLocal defaults to false here and in every other isLocal member of this interface.
        /// </summary>
        bool SetSlider(Vector3 pos, bool isLocal = false);
        bool TranslateSlider(Vector3 pos, bool isLocal = false);
        /// <summary>
        /// A Quaternion selects this overload, while a Vector3 argument selects the angle overload
        /// below.
        /// </summary>
        bool SetRotator(Quaternion rotation, bool isLocal = false);
        bool SetRotator(Vector3 angle, bool isLocal = false);
        bool SetScaler(Vector3 scale);
        bool TranslateRoot(Vector3 pos, bool isLocal = false);
        bool SetRootPosition(Vector3 pos, bool isLocal = false);
        bool SetRootRotation(Quaternion rotation, bool isLocal = false);
        bool SetRootEulerAngles(Vector3 angle, bool isLocal = false);
        bool SetRootScale(Vector3 scale);
        Vector3 GetForwardDir();
        Vector3 GetRightDir();
        Vector3 GetUpDir();
        Vector3 GetRootPosition(bool isLocal = false);
        Quaternion GetRootRotation(bool isLocal = false);
        Vector3 GetRootEulerAngles(bool isLocal = false);
        Vector3 GetRootScale();
        Vector3 GetSlider(bool isLocal = false);
        Vector3 GetVector3Rotator(bool isLocal = false);
        Quaternion GetQuaternionRotator(bool isLocal = false);
        Vector3 GetScaler();
        bool GetName(out string name);
        bool LookAt(GameObject obj);
        bool LookAt(Vector3 target);
        bool Destroy(bool isImmediate = false);
        /// <summary>
        /// A call through this interface with no mode always passes Raycaster3D.
        /// </summary>
        ISRRaycaster Raycaster(SRRaycastMode raycastType = SRRaycastMode.Raycaster3D);
        bool EnableRaycaster { get; set; }
        void SetTrakerGameObject(GameObject obj);
        void Update();
        Camera.MonoOrStereoscopicEye stereoActiveEye { get; }
        bool StereoEnabled { get; }
        StereoTargetEyeMask GetStereoTargetEye();
        float GetStereoSeparation();
        float GetStereoConvergence();
        void SetStereoSeparation(float data);
        void SetStereoConvergence(float data);
        void SetStereoTargetEye(StereoTargetEyeMask eyeMask);
    }
}
