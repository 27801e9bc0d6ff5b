/*
 * Contract for the main camera input. It exposes readiness flags, the Root, the camera object, the
 * Camera component and a PuppetCamera object, plus paired getters and setters for parts named
 * root, rotator, scaler and slider, most with an isLocal flag that defaults to false. Init and
 * InitSDK report completion through callbacks that receive the input itself, and the setters
 * report their outcome as a bool.
 */
using System;
using UnityEngine;

namespace SRRpgCameraControlLib
{
    /// <summary>
    /// Interface for cameraInput
    /// </summary>
    public interface ISRCameraMainInput
    {
        /// <summary>
        /// 判断是否是头盔状态
        /// </summary>
        bool IsHMDMount { get;}
        bool IsInitFinish { get;}
        bool IsVRDeviceCameraSupport { get;}
        GameObject Root { get; }
        GameObject CameraGameObject { get; }
        Camera CameraComponent { get; }
        GameObject PuppetCamera { get;}

        /// <summary>
        /// Init camera and set transform node;
        /// </summary>
        bool Init(Action<ISRCameraMainInput> OnCreate3DInputModelFinish);

        /// <summary>
        /// init vr sdk enviroment
        /// </summary>
        /// <param name="OnDeviceInitFinish"></param>
        void InitSDK(Action<ISRCameraMainInput> OnDeviceInitFinish);

        /// <summary>
        /// The name comes back through the out parameter; the bool is the call's own result.
        /// </summary>
        bool GetName(out string name);
        Vector3 GetUpDir();
        Vector3 GetForwardDir();
        Vector3 GetRightDir();
        /// <summary>
        /// The root getters differ in their flags: position, angles and rotation take isLocal,
        /// while GetRootScale takes none.
        /// </summary>
        Vector3 GetRootPosition(bool isLocal = false);
        Vector3 GetRootEulerAngles(bool isLocal = false);
        Quaternion GetRootRotation(bool isLocal = false);
        Vector3 GetRootScale();
        /// <summary>
        /// The rotator is exposed both as Euler angles and as a Quaternion, each with its own
        /// getter and its own SetRotator overload.
        /// </summary>
        Vector3 GetVector3Rotator(bool isLocal = false);
        Quaternion GetQuaternionRotator(bool isLocal = false);
        Vector3 GetScaler();
        Vector3 GetSlider(bool isLocal = false);

        void SetTransformNode(Transform node);
        /// <summary>
        /// Camera look at the target gameObject
        /// </summary>
        bool LookAt(GameObject obj);
        /// <summary>
        /// Camera look at the some position
        /// </summary>
        bool LookAt(Vector3 target);
        /// <summary>
        /// Set custom Camera
        /// </summary>
        bool SetCamera(GameObject cameraObject,Action<bool> callback = null, bool isTransformNode = true);

        bool SetRootEulerAngles(Vector3 angle, bool isLocal = false);
        bool SetRootPosition(Vector3 pos, bool isLocal = false);
        bool SetRootRotation(Quaternion rotation, bool isLocal = false);
        bool SetRootScale(Vector3 scale);
        bool SetRotator(Quaternion rotation, bool isLocal = false);
        bool SetRotator(Vector3 angle, bool isLocal = false);
        bool SetScaler(Vector3 scale);
        bool SetSlider(Vector3 pos,bool isLocal = false);

        bool Show();
        bool Hide();
        bool TranslateRoot(Vector3 pos, bool isLocal = false);

        bool TranslateSlider(Vector3 pos, bool isLocal = false);

        bool Destroy(bool isImmediate = false);
    }
}
