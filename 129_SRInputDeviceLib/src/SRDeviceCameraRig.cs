/*
 * Loads a headset rig from an asset bundle, instantiates it once, and then serves as the main
 * input by moving plain transforms and reading the camera it found. Init only starts the load and
 * returns true at once. Every field stays null and IsInitFinish stays false until the bundle
 * callback runs, and they stay that way if the prefab is missing. InitSDK then turns on the gaze
 * raycaster, which needs the camera, so it only takes effect when called after the rig exists.
 * Setters and getters all pass through null checks, so before load or after Destroy they return
 * false or zero values instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace SRInputDeviceLib
{
    /// <summary>
    /// A headset's camera rig as a main input, for the plug-ins whose rig the tree does not hold (Vive, Pico,
    /// 3Glasses): the rig prefab is loaded from the device's camera bundle and kept as "[SRCameraRoot]" across scenes;
    /// its "Rotater" child turns and scales, "Rotater/Slider" moves, the camera inside is the main camera, and a gaze
    /// pointer on the camera raycasts canvases and 3D objects. The root, rotator and slider are plain transforms (a
    /// missing child falls back to its parent); the tracked head and hands are the prefab's children, still unless
    /// the plug-in's SDK or a test moves them.
    /// </summary>
    public abstract class SRDeviceCameraRig : IMinoLixMainInput, IMinoLixPart
    {
        /// <summary>
        /// Name given to every instantiated rig, which GetName then reports while the rig exists.
        /// </summary>
        private const string ROOTNAME = "[SRCameraRoot]";
        /// <summary>
        /// Null until the bundle callback runs, and null again after Destroy. m_rotator and
        /// m_slider can be the same object as their parent when the prefab lacks that child, so
        /// with no "Rotater" the rotator setters move the root itself.
        /// </summary>
        private GameObject m_root, m_rotator, m_slider, m_camera;
        /// <summary>
        /// Either the first active Camera under the root or the one SetCamera found. m_camera is
        /// always its GameObject, and both stay null when the prefab has no active camera.
        /// </summary>
        private Camera m_culCamera;
        /// <summary>
        /// m_enableRaycaster records the last value set, even when no camera exists yet to carry a
        /// raycaster.
        /// </summary>
        private bool m_isInitFinish, m_enableRaycaster;
        /// <summary>
        /// Holds at most one entry, under Raycaster3D; the raycaster's own removal callback and
        /// Destroy both drop it.
        /// </summary>
        private readonly Dictionary<SRRaycastMode, ISRRaycaster> dicraycast = new Dictionary<SRRaycastMode, ISRRaycaster>();

        /// <summary>The file of the rig's bundle; its prefab is named after the file.</summary>
        protected abstract string CameraBundlePath { get; }

        /// <summary>Called once the rig is in the scene, before the caller hears of it: the device finds its nodes.</summary>
        protected virtual void OnRigCreated(GameObject root) { }

        public GameObject Root { get { return m_root; } }
        public GameObject CameraGameObject { get { return m_camera; } }
        public Camera CameraComponent { get { return m_culCamera; } }
        /// <summary>
        /// Always null for this rig.
        /// </summary>
        public GameObject PuppetCamera { get { return null; } }
        public bool IsInitFinish { get { return m_isInitFinish; } }
        public bool IsHMDMount { get { return true; } }
        public bool IsVRDeviceCameraSupport { get { return true; } }
        public bool Is3DRenderingSupport { get { return false; } }
        /// <summary>
        /// Only stored; nothing in this class reads it.
        /// </summary>
        public bool YAxisMoveIgnore { get; set; }

        /// <summary>
        /// Asynchronous: true means the load was requested, not that the rig exists, so callers
        /// wait for OnCreate3DInputModelFinish. When the prefab is null the error is logged and
        /// that callback never fires.
        /// </summary>
        public bool Init(Action<IMinoLixMainInput> OnCreate3DInputModelFinish)
        {
            string path = CameraBundlePath;
            // The asset name is the last path segment with its extension kept, so "Rigs/vive_rig"
            // loads the prefab "vive_rig" from that bundle.
            SRAssetBoundleLoader.Instance.LoadAssetBundle<GameObject>(path, Path.GetFileName(path), prefab =>
            {
                if (prefab == null)
                {
                    Debug.LogError("Error! Camera rig not found: " + path);
                    return;
                }
                m_root = GameObject.Instantiate(prefab);
                m_root.name = ROOTNAME;
                // Keeps the rig alive across scene loads; only Destroy removes it.
                GameObject.DontDestroyOnLoad(m_root);
                // Child falls back to the parent, so a prefab without "Rotater" makes the root the
                // rotator, and "Slider" is then sought directly under the root.
                m_rotator = Child(m_root, "Rotater");
                m_slider = Child(m_rotator, "Slider");
                // GetComponentInChildren without arguments skips inactive objects. If no camera is
                // found, Hide, Show, the direction getters and the raycaster all stay inert.
                m_culCamera = m_root.GetComponentInChildren<Camera>();
                if (m_culCamera != null)
                {
                    // The MainCamera tag makes Camera.main return this camera.
                    m_culCamera.tag = "MainCamera";
                    m_camera = m_culCamera.gameObject;
                }
                // Set before OnRigCreated and the caller's callback, so both already see
                // IsInitFinish as true.
                m_isInitFinish = true;
                OnRigCreated(m_root);
                OnCreate3DInputModelFinish?.Invoke(this);
            });
            return true;
        }

        /// <summary>
        /// Does not wait for Init. If called before the rig exists, it only records the flag and
        /// reports finish, and the raycaster is created the next time EnableRaycaster is set.
        /// </summary>
        public void InitSDK(Action<IMinoLixMainInput> OnDeviceInitFinish)
        {
            EnableRaycaster = true;
            OnDeviceInitFinish?.Invoke(this);
        }

        /// <summary>
        /// Returns false when there is no rig. Destroy defers removal to the end of the frame,
        /// while DestroyImmediate removes at once. Either way the fields are cleared now, so later
        /// calls see no rig and Init can load a fresh one.
        /// </summary>
        public bool Destroy(bool isImmediate = false)
        {
            if (m_root == null)
                return false;
            if (isImmediate)
                GameObject.DestroyImmediate(m_root);
            else
                GameObject.Destroy(m_root);
            m_root = m_rotator = m_slider = m_camera = null;
            m_culCamera = null;
            m_isInitFinish = false;
            dicraycast.Clear();
            return true;
        }

        /// <summary>
        /// Null for any mode but Raycaster3D, and null for that one until EnableRaycaster has been
        /// set while a camera is present.
        /// </summary>
        public ISRRaycaster Raycaster(SRRaycastMode raycastType = SRRaycastMode.Raycaster3D)
        {
            ISRRaycaster raycaster;
            return dicraycast.TryGetValue(raycastType, out raycaster) ? raycaster : null;
        }

        /// <summary>Turning it on the first time puts a gaze pointer (canvases, then 3D objects) on the camera.</summary>
        public bool EnableRaycaster
        {
            get { return m_enableRaycaster; }
            set
            {
                m_enableRaycaster = value;
                // Without a camera only the flag changes; the raycaster is built on a later set.
                if (m_culCamera == null)
                    return;
                // Built once; later sets only flip enabled. The callback passed to the factory
                // removes the entry, so the next set after that builds a fresh raycaster.
                if (!dicraycast.ContainsKey(SRRaycastMode.Raycaster3D))
                {
                    var raycaster = SRRaycasterFactory.createRay(SRRaycastMode.Raycaster3D, m_camera, () => dicraycast.Remove(SRRaycastMode.Raycaster3D));
                    raycaster.Init();
                    // Methods run in the order added, so canvas hits are appended to the results
                    // before 3D physics hits.
                    raycaster.raycastMethodContainer.Add(SRRaycastMethodMode.Pointer3DGraphic);
                    raycaster.raycastMethodContainer.Add(SRRaycastMethodMode.Physics);
                    dicraycast[SRRaycastMode.Raycaster3D] = raycaster;
                }
                dicraycast[SRRaycastMode.Raycaster3D].enabled = value;
            }
        }

        /// <summary>
        /// A false result leaves the current camera in place. isTransformNode is not used, and a
        /// raycaster already built stays on the old camera object.
        /// </summary>
        public bool SetCamera(GameObject cameraObject, Action<bool> callback = null, bool isTransformNode = true)
        {
            Camera camera = cameraObject == null ? null : cameraObject.GetComponentInChildren<Camera>();
            if (camera != null)
            {
                m_culCamera = camera;
                m_camera = camera.gameObject;
            }
            callback?.Invoke(camera != null);
            return camera != null;
        }

        /// <summary>
        /// These three do nothing for this rig.
        /// </summary>
        public void SetTransformNode(Transform node) { }
        public void SetTrakerGameObject(GameObject obj) { }
        public void Update() { }

        /// <summary>
        /// Only the camera's GameObject is toggled, not the root; both return false when there is
        /// no camera.
        /// </summary>
        public bool Hide() { return SetActive(false); }
        public bool Show() { return SetActive(true); }

        /// <summary>
        /// Like every setter below, returns false without a rig. isLocal chooses local over world
        /// coordinates, or Space.Self over Space.World.
        /// </summary>
        public bool SetSlider(Vector3 pos, bool isLocal = false) { return Do(m_slider, t => { if (isLocal) t.localPosition = pos; else t.position = pos; }); }
        public bool TranslateSlider(Vector3 pos, bool isLocal = false) { return Do(m_slider, t => t.Translate(pos, isLocal ? Space.Self : Space.World)); }
        public bool SetRotator(Quaternion rotation, bool isLocal = false) { return Do(m_rotator, t => { if (isLocal) t.localRotation = rotation; else t.rotation = rotation; }); }
        public bool SetRotator(Vector3 angle, bool isLocal = false) { return Do(m_rotator, t => { if (isLocal) t.localEulerAngles = angle; else t.eulerAngles = angle; }); }
        /// <summary>
        /// Sets the rotator's local scale, so the slider and camera under it scale too.
        /// </summary>
        public bool SetScaler(Vector3 scale) { return Do(m_rotator, t => t.localScale = scale); }
        public bool TranslateRoot(Vector3 pos, bool isLocal = false) { return Do(m_root, t => t.Translate(pos, isLocal ? Space.Self : Space.World)); }
        public bool SetRootPosition(Vector3 pos, bool isLocal = false) { return Do(m_root, t => { if (isLocal) t.localPosition = pos; else t.position = pos; }); }
        public bool SetRootRotation(Quaternion rotation, bool isLocal = false) { return Do(m_root, t => { if (isLocal) t.localRotation = rotation; else t.rotation = rotation; }); }
        public bool SetRootEulerAngles(Vector3 angle, bool isLocal = false) { return Do(m_root, t => { if (isLocal) t.localEulerAngles = angle; else t.eulerAngles = angle; }); }
        public bool SetRootScale(Vector3 scale) { return Do(m_root, t => t.localScale = scale); }
        /// <summary>
        /// Turns the rotator, not the camera, toward the object's position. A null object returns
        /// false without touching anything.
        /// </summary>
        public bool LookAt(GameObject obj) { return obj != null && Do(m_rotator, t => t.LookAt(obj.transform.position)); }
        public bool LookAt(Vector3 target) { return Do(m_rotator, t => t.LookAt(target)); }

        /// <summary>
        /// The camera's axes, or the zero vector when there is no camera.
        /// </summary>
        public Vector3 GetForwardDir() { return m_camera != null ? m_camera.transform.forward : Vector3.zero; }
        public Vector3 GetRightDir() { return m_camera != null ? m_camera.transform.right : Vector3.zero; }
        public Vector3 GetUpDir() { return m_camera != null ? m_camera.transform.up : Vector3.zero; }
        public Vector3 GetRootPosition(bool isLocal = false) { return m_root == null ? Vector3.zero : isLocal ? m_root.transform.localPosition : m_root.transform.position; }
        /// <summary>
        /// new Quaternion() has all four components zero, which is not Quaternion.identity.
        /// </summary>
        public Quaternion GetRootRotation(bool isLocal = false) { return m_root == null ? new Quaternion() : isLocal ? m_root.transform.localRotation : m_root.transform.rotation; }
        public Vector3 GetRootEulerAngles(bool isLocal = false) { return m_root == null ? Vector3.zero : isLocal ? m_root.transform.localEulerAngles : m_root.transform.eulerAngles; }
        public Vector3 GetRootScale() { return m_root == null ? Vector3.zero : m_root.transform.localScale; }
        public Vector3 GetSlider(bool isLocal = false) { return m_slider == null ? Vector3.zero : isLocal ? m_slider.transform.localPosition : m_slider.transform.position; }
        public Vector3 GetVector3Rotator(bool isLocal = false) { return m_rotator == null ? Vector3.zero : isLocal ? m_rotator.transform.localEulerAngles : m_rotator.transform.eulerAngles; }
        public Quaternion GetQuaternionRotator(bool isLocal = false) { return m_rotator == null ? new Quaternion() : isLocal ? m_rotator.transform.localRotation : m_rotator.transform.rotation; }
        public Vector3 GetScaler() { return m_rotator == null ? Vector3.zero : m_rotator.transform.localScale; }

        /// <summary>
        /// Returns true with "[SRCameraRoot]" while the rig exists, and false with null otherwise.
        /// </summary>
        public bool GetName(out string name)
        {
            name = m_root == null ? null : m_root.name;
            return m_root != null;
        }

        /// <summary>
        /// Without a camera the stereo getters report Mono, None, 0 or false, and the stereo
        /// setters do nothing.
        /// </summary>
        public Camera.MonoOrStereoscopicEye stereoActiveEye { get { return m_culCamera == null ? Camera.MonoOrStereoscopicEye.Mono : m_culCamera.stereoActiveEye; } }
        public bool StereoEnabled { get { return m_culCamera != null && m_culCamera.stereoEnabled; } }
        public StereoTargetEyeMask GetStereoTargetEye() { return m_culCamera == null ? StereoTargetEyeMask.None : m_culCamera.stereoTargetEye; }
        public float GetStereoSeparation() { return m_culCamera == null ? 0 : m_culCamera.stereoSeparation; }
        public float GetStereoConvergence() { return m_culCamera == null ? 0 : m_culCamera.stereoConvergence; }
        public void SetStereoSeparation(float data) { if (m_culCamera != null) m_culCamera.stereoSeparation = data; }
        public void SetStereoConvergence(float data) { if (m_culCamera != null) m_culCamera.stereoConvergence = data; }
        public void SetStereoTargetEye(StereoTargetEyeMask eyeMask) { if (m_culCamera != null) m_culCamera.stereoTargetEye = eyeMask; }

        /// <summary>
        /// Acts on the camera object only.
        /// </summary>
        private bool SetActive(bool active)
        {
            if (m_camera == null)
                return false;
            m_camera.SetActive(active);
            return true;
        }

        /// <summary>
        /// The single null check every transform setter relies on; the action runs only on an
        /// existing node.
        /// </summary>
        private static bool Do(GameObject node, Action<Transform> action)
        {
            if (node == null)
                return false;
            action(node.transform);
            return true;
        }

        /// <summary>
        /// Transform.Find searches direct children or a slash-separated path. A missing child
        /// yields the parent itself rather than null.
        /// </summary>
        private static GameObject Child(GameObject parent, string name)
        {
            Transform child = parent.transform.Find(name);
            return child != null ? child.gameObject : parent;
        }
    }
}
