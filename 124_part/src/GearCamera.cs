/*
 * Supplies the headset camera rig to the input manager. It loads a camera prefab from an asset
 * bundle, clones it as a root that survives scene loads, finds the Camera inside it, and exposes
 * getters and setters over the root, a rotator child and a slider child. Create or Init only
 * starts the asynchronous load; InitSDK must run after the root exists, because the rotator and
 * slider references it looks up stay null until then and their setters return false. SetCamera is
 * a second path that adopts an existing object as the root. Raycasters are created lazily per mode
 * and cached in a dictionary that Destroy clears.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using UnityEngine;
using SRInputDeviceLib;
using Autofac;

/// <summary>
/// Registered under the key "GearInput"; GearInput resolves its main input by this same key, and
/// Destroy removes the device by it.
/// </summary>
[RegisterAttribute(typeof(IMinoLixMainInput),"GearInput")]
public class GearCamera : IMinoLixMainInput
{
    /// <summary>
    /// Folder of the asset bundle, built from the manager's resource path;
    /// CreateCameraByAssetboundle appends cameraName to it, and cameraName is also the asset name
    /// loaded from the bundle.
    /// </summary>
    private string ABPath = (SRVLInputManager.ResdicPath + "/SRInputDeviceLib/" + "GearVR/");
    private string cameraName = "GameCamera.assetbundle";

    /// <summary>
    /// These callbacks are write-only through the properties below, and every call site uses
    /// ?.Invoke, so leaving any of them unset is harmless.
    /// </summary>
    private System.Action OnDelCameraCB;
    private System.Action OnCreateCameraFinishCB;
    private System.Action OnCreateAllFinishCB;

    public System.Action OnDelCamera { set { OnDelCameraCB = value; } }
    public System.Action OnCreateCameraFinish { set { OnCreateCameraFinishCB = value; } }
    public System.Action OnCreateAllFinish { set { OnCreateAllFinishCB = value; } }

    private const string ROOTNAME = "[SRCameraRoot]";
    private const string CAMETATAG = "MainCamera";
    private const string CAMERAPUPPETNAME = "SRVRCameraPuppet";
    /// <summary>
    /// The root is either the instantiated prefab or the object passed to SetCamera; the rotator
    /// and slider below it are only found by InitSDK.
    /// </summary>
    private GameObject m_root;
    private GameObject m_Slider;
    private GameObject m_rotator;
    /// <summary>
    /// Set by InitSDK to the same object as m_rotator, so scaling it also scales the slider and
    /// camera beneath the rotator.
    /// </summary>
    private GameObject m_Scaler;
    private GameObject m_cameraObject;
    private Camera m_culCamera;
    /// <summary>
    /// Init sets this from InitTreeStructure, which always returns true, so it reads true as soon
    /// as Init is called, before the camera has finished loading.
    /// </summary>
    private bool m_isInitFinish;
    private bool m_yAxisMoveIgnore;
    /// <summary>
    /// Filled by SetRaycasterEnable; each entry is removed again by the factory's callback and all
    /// entries are dropped by Destroy.
    /// </summary>
    Dictionary<SRRaycastMode, ISRRaycaster> dicraycast = new Dictionary<SRRaycastMode, ISRRaycaster>();
    public GameObject Root { set { m_root = value; } get { return m_root; } }
    public GameObject Slider { set { m_Slider = value; } get { return m_Slider; } }
    public GameObject Rotator { set { m_rotator = value; } get { return m_rotator; } }
    public GameObject Scaler { set { m_Scaler = value; } get { return m_Scaler; } }
    public GameObject CameraGameObject { set { m_cameraObject = value; } get { return m_cameraObject; } }
    public Camera CameraComponent { set { m_culCamera = value; } get { return m_culCamera; } }
    public bool YAxisMoveIgnore { set { m_yAxisMoveIgnore = value; } get { return m_yAxisMoveIgnore; } }

    public bool IsHMDMount => true;

    public bool IsInitFinish => m_isInitFinish;

    /// <summary>
    /// This rig has no separate puppet camera, so the property is always null.
    /// </summary>
    public GameObject PuppetCamera => null;

    public bool IsVRDeviceCameraSupport => true;

    bool enableRaycaster;

    /// <summary>
    /// Raycaste
    /// </summary>
    public ISRRaycaster Raycaster(SRRaycastMode raycastType)
    {
        // Returns null for a mode that has not been created yet, for example before
        // EnableRaycaster has been set while a camera was available.
        if (dicraycast.ContainsKey(raycastType))
            return dicraycast[raycastType];
        else
            return null;
    }

    /// <summary>
    /// EnableRaycaster
    /// </summary>
    public bool EnableRaycaster
    {
        // The flag is stored even when no camera exists yet, but then no raycaster is created; it
        // has to be set again once m_culCamera is assigned, as InitSDK and SetCamera do.
        set
        {
            enableRaycaster = value;
            SetRaycasterEnable(value);
        }
        get
        {
            return enableRaycaster;
        }
    }

    private void CreateCameraByAssetboundle( Action<IMinoLixMainInput> action )
    {
        // The load completes through the callback. The caller's action runs right after
        // OnCameraLoadFinish, even when that method returned early because the prefab was missing,
        // so the action cannot assume a root exists.
        SRAssetBoundleLoader.Instance.LoadAssetBundleInStreamAsset<GameObject>(ABPath + cameraName, cameraName, (GameObject go) =>
        {
            OnCameraLoadFinish( go );
            action?.Invoke( this );
        } );
    }
    void OnCameraLoadFinish(GameObject go)
    {
        GameObject asset = go as GameObject;
        // Unity's bool conversion is false both for null and for a destroyed object.
        if (!asset)
        {
            Debug.Log("Error! MainCamera Prefab not found!");
            return;
        }
        // Instantiating a clone of the loaded prefab and marking it DontDestroyOnLoad keeps the
        // rig alive across scene changes.
        m_root = UnityEngine.GameObject.Instantiate<GameObject>(asset);
        m_root.name = ROOTNAME;
        GameObject.DontDestroyOnLoad(m_root);
        // Fires before m_culCamera and m_cameraObject are assigned, so handlers of
        // OnCreateCameraFinish cannot use CameraComponent yet; OnCreateAllFinish below fires after
        // they are set.
        OnCreateCameraFinishCB?.Invoke();
        m_culCamera = m_root.GetComponentInChildren<Camera>();
        if (m_culCamera)
        {
            // The MainCamera tag makes Camera.main return this camera.
            m_culCamera.tag = CAMETATAG;
            m_cameraObject = m_culCamera.gameObject;
        }
        OnCreateAllFinishCB?.Invoke();
    }

    public void Create(Action<IMinoLixMainInput> OnCreate3DInputModelFinish)
    {
        CreateCameraByAssetboundle(OnCreate3DInputModelFinish);
    }

    public bool Init(Action<IMinoLixMainInput> OnCreate3DInputModelFinish)
    {
        m_isInitFinish = InitTreeStructure();
        Create(OnCreate3DInputModelFinish);
        return m_isInitFinish;
    }

    /// <summary>
    /// Unregisters the device and destroys the camera object, then fires OnDelCamera before the
    /// root check, so those steps happen even when it returns false. DestroyImmediate removes the
    /// root at once, while Destroy defers removal to the end of the frame; the cached references
    /// are then cleared.
    /// </summary>
    public bool Destroy(bool isImmediate = false)
    {
        SRVLInputManager.RemoveDevice("GearInput");
        GameObject.Destroy(m_cameraObject);
        OnDelCameraCB?.Invoke();
        if (m_root == null)
            return false;
        if (isImmediate)
        {
            GameObject.DestroyImmediate(m_root);
        }
        else
        {
            GameObject.Destroy(m_root);
        }
        m_root = null;
        m_rotator = null;
        m_Slider = null;
        m_cameraObject = null;
        m_culCamera = null;
        dicraycast.Clear();
        return true;
    }

    private bool InitTreeStructure()
    {
        return true;
    }

    /// <summary>
    /// Turning the raycasters on first needs m_culCamera to be set already, by the asset load or by
    /// SetCamera.
    /// </summary>
    public void InitSDK(Action<IMinoLixMainInput> OnDeviceInitFinish)
    {
        EnableRaycaster = true;
        // The root is reset before the cached children are looked up. OnDeviceInitFinish runs
        // after this, once Rotator and Slider are set.
        SRHelper.Reset(m_root);
        // The root must hold a direct child named "Rotater" that holds "Slider". Transform.Find
        // returns null otherwise, and the .gameObject access then throws a NullReferenceException.
        m_rotator = m_root.transform.Find("Rotater").gameObject;
        m_Scaler = m_rotator;
        m_Slider = m_rotator.transform.Find("Slider").gameObject;
        if (OnDeviceInitFinish != null)
            OnDeviceInitFinish(this);
    }

    /// <summary>
    /// These direction getters return Vector3.zero rather than a unit vector when no camera object
    /// is set, so callers that normalise or divide should check for it.
    /// </summary>
    public Vector3 GetForwardDir()
    {
        if (m_cameraObject != null)
        {
            return m_cameraObject.transform.forward;
        }
        return Vector3.zero;
    }

    public Vector3 GetUpDir()
    {
        if (m_cameraObject != null)
        {
            return m_cameraObject.transform.up;
        }
        return Vector3.zero;
    }

    public Vector3 GetRightDir()
    {
        if (m_cameraObject != null)
        {
            return m_cameraObject.transform.right;
        }
        return Vector3.zero;
    }

    public bool GetName(out string name)
    {
        name = null;
        if (null == m_root)
            return false;
        name = m_root.name;
        return true;
    }

    /// <summary>
    /// With isLocal false the value is in world space; with true it is relative to the root's
    /// parent. Without a root the result is zero.
    /// </summary>
    public Vector3 GetRootEulerAngles(bool isLocal = false)
    {
        if (m_root != null)
        {
            if (!isLocal)
            {
                return m_root.transform.eulerAngles;
            }
            else
            {
                return m_root.transform.localEulerAngles;
            }
        }

        return Vector3.zero;
    }

    public Vector3 GetRootPosition(bool isLocal = false)
    {
        if (m_root != null)
        {
            if (!isLocal)
            {
                return m_root.transform.position;
            }
            else
            {
                return m_root.transform.localPosition;
            }
        }
        return Vector3.zero;
    }

    /// <summary>
    /// Returns Quaternion.identity rather than a zero rotation when no root is set.
    /// </summary>
    public Quaternion GetRootRotation(bool isLocal = false)
    {
        if (m_root != null)
        {
            if (!isLocal)
            {
                return m_root.transform.rotation;
            }
            else
            {
                return m_root.transform.localRotation;
            }
        }
        return Quaternion.identity;
    }

    /// <summary>
    /// Always reads localScale; there is no world-space variant.
    /// </summary>
    public Vector3 GetRootScale()
    {
        if (m_root != null)
        {
            return m_root.transform.localScale;
        }
        return Vector3.zero;
    }

    public Vector3 GetVector3Rotator(bool isLocal = false)
    {
        if (m_Slider != null)
        {
            if (!isLocal)
            {
                return m_rotator.transform.eulerAngles;
            }
            else
            {
                return m_rotator.transform.localEulerAngles;
            }
        }
        return Vector3.zero;
    }

    public Vector3 GetSlider(bool isLocal = false)
    {
        if (m_Slider != null)
        {
            if (!isLocal)
            {
                return m_Slider.transform.position;
            }
            else
            {
                return m_Slider.transform.localPosition;
            }
        }
        return Vector3.zero;
    }

    public Quaternion GetQuaternionRotator(bool isLocal = false)
    {
        if (m_rotator != null)
        {
            if (!isLocal)
            {
                return m_rotator.transform.rotation;
            }
            else
            {
                return m_rotator.transform.localRotation;
            }
        }
        return Quaternion.identity;
    }

    public Vector3 GetScaler()
    {
        if (m_Scaler != null)
        {
            return m_Scaler.transform.localScale;
        }
        return Vector3.zero;
    }

    public void SetTransformNode(Transform node)
    {

    }

    /// <summary>
    /// Adopts an existing object as the root and takes its Camera, first from the object itself and
    /// then from its children. The optional callback receives the same result as the return value.
    /// On the second failure m_root has already been replaced by cameraObject.
    /// </summary>
    public bool SetCamera(GameObject cameraObject, Action<bool> callback = null, bool isTransformNode = true)
    {
        if (cameraObject == null)
        {
            if (null != callback)
            {
                callback(false);
            }
            return false;
        }
        m_root = cameraObject;
        m_culCamera = cameraObject.GetComponent<Camera>();
        if (m_culCamera == null)
        {
            m_culCamera = cameraObject.GetComponentInChildren<Camera>();
        }
        if (m_culCamera == null)
        {
            if (null != callback)
            {
                callback(false);
            }
            return false;
        }
        m_cameraObject = m_culCamera.gameObject;
        EnableRaycaster = true;

        if (null != callback)
        {
            callback(true);
        }
        return true;
    }

    /// <summary>
    /// Show and Hide toggle only the camera object, not the root or the rotator.
    /// </summary>
    public bool Show()
    {
        if (m_cameraObject == null)
        {
            return false;
        }
        m_cameraObject.SetActive(true);
        return true;
    }

    public bool Hide()
    {
        if (m_cameraObject == null)
        {
            return false;
        }
        m_cameraObject.SetActive(false);
        return true;
    }

    /// <summary>
    /// The rotator is a child of the root, so a local angle is relative to the root; e.g.
    /// localEulerAngles (0,90,0) turns the view 90 degrees about the root's own up axis.
    /// </summary>
    public bool SetRotator(Vector3 angle, bool isLocal = false)
    {
        if (m_rotator == null)
        {
            return false;
        }

        if (isLocal)
        {
            m_rotator.transform.localEulerAngles = angle;
        }
        else
        {
            m_rotator.transform.eulerAngles = angle;
        }
        return true;
    }

    public bool SetSlider(Vector3 pos, bool isLocal = false)
    {
        if (m_Slider == null)
        {
            return false;
        }

        if (isLocal)
        {
            m_Slider.transform.localPosition = pos;
        }
        else
        {
            m_Slider.transform.position = pos;
        }
        return true;
    }

    /// <summary>
    /// Space.Self moves the slider along its own axes, so (0,0,1) moves it one unit along its
    /// facing; Space.World moves it one unit along world Z whatever its orientation.
    /// </summary>
    public bool TranslateSlider(Vector3 pos, bool isLocal = false)
    {
        if (m_Slider == null)
        {
            return false;
        }

        if (isLocal)
        {
            m_Slider.transform.Translate(pos, Space.Self);
        }
        else
        {
            m_Slider.transform.Translate(pos, Space.World);
        }
        return true;
    }

    public bool SetRotator(Quaternion rotation, bool isLocal = false)
    {
        if (m_rotator == null)
        {
            return false;
        }

        if (isLocal)
        {
            m_rotator.transform.localRotation = rotation;
        }
        else
        {
            m_rotator.transform.rotation = rotation;
        }

        return true;
    }

    /// <summary>
    /// m_Scaler is the rotator, so this scales the whole subtree under the rotator, not the root.
    /// </summary>
    public bool SetScaler(Vector3 scale)
    {
        if (m_Scaler == null)
        {
            return false;
        }
        m_Scaler.transform.localScale = scale;
        return true;
    }

    public bool SetRootPosition(Vector3 pos, bool isLocal = false)
    {
        if (m_root == null)
        {
            return false;
        }

        if (isLocal)
        {
            m_root.transform.localPosition = pos;
        }
        else
        {
            m_root.transform.position = pos;
        }

        return true;
    }

    public bool TranslateRoot(Vector3 pos, bool isLocal = false)
    {
        if (m_root == null)
        {
            return false;
        }

        if (isLocal)
        {
            m_root.transform.Translate(pos, Space.Self);
        }
        else
        {
            m_root.transform.Translate(pos, Space.World);
        }

        return true;
    }

    public bool SetRootRotation(Quaternion rotation, bool isLocal = false)
    {
        if (m_root == null)
        {
            return false;
        }

        if (isLocal)
        {
            m_root.transform.localRotation = rotation;
        }
        else
        {
            m_root.transform.rotation = rotation;
        }

        return true;
    }

    public bool SetRootEulerAngles(Vector3 angle, bool isLocal = false)
    {
        if (m_root == null)
        {
            return false;
        }

        if (isLocal)
        {
            m_root.transform.localEulerAngles = angle;
        }
        else
        {
            m_root.transform.eulerAngles = angle;
        }
        return true;
    }

    public bool SetRootScale(Vector3 scale)
    {
        if (m_root == null)
        {
            return false;
        }
        m_root.transform.localScale = scale;
        return true;
    }

    /// <summary>
    /// Turns only the rotator so that its forward axis points at the target position; the root
    /// keeps its rotation.
    /// </summary>
    public bool LookAt(GameObject obj)
    {
        if (obj == null || m_rotator == null)
        {
            return false;
        }
        m_rotator.transform.LookAt(obj.transform.position);
        return true;
    }

    public bool LookAt(Vector3 target)
    {
        if (m_rotator == null)
        {
            return false;
        }
        m_rotator.transform.LookAt(target);
        return true;
    }

    /// <summary>
    /// Raycaster
    /// </summary>
    void SetRaycasterEnable(bool enable)
    {
        // Without a camera nothing is created or toggled; the enableRaycaster flag keeps the
        // requested value anyway.
        if (m_culCamera == null)
            return;
        if (!dicraycast.ContainsKey(SRRaycastMode.COLLIDER))
        {
            // Each raycaster is attached to the camera's game object. Its removal callback drops
            // the entry, so a later call creates a fresh one. The collider raycaster gets the
            // CENTER and SURRUND methods; the UGUI raycaster below gets GRAPHIC.
            dicraycast[SRRaycastMode.COLLIDER] = SRRaycasterFactory.createRay(SRRaycastMode.COLLIDER, m_culCamera.gameObject,
                () => { dicraycast.Remove(SRRaycastMode.COLLIDER); });
            dicraycast[SRRaycastMode.COLLIDER].Init();
            dicraycast[SRRaycastMode.COLLIDER].raycastMethodContainer.Add(SRRaycastMethodMode.CENTER);
            dicraycast[SRRaycastMode.COLLIDER].raycastMethodContainer.Add(SRRaycastMethodMode.SURRUND);
        }
        // The enabled state is applied on every call, both to a raycaster created just now and to
        // a cached one.
        dicraycast[SRRaycastMode.COLLIDER].enabled = enable;

        if (!dicraycast.ContainsKey(SRRaycastMode.UGUI))
        {
            dicraycast[SRRaycastMode.UGUI] = SRRaycasterFactory.createRay(SRRaycastMode.UGUI, m_culCamera.gameObject, () => { dicraycast.Remove(SRRaycastMode.UGUI); });
             dicraycast[SRRaycastMode.UGUI].Init();
             
            dicraycast[SRRaycastMode.UGUI].raycastMethodContainer.Add(SRRaycastMethodMode.GRAPHIC);
        }
        dicraycast[SRRaycastMode.UGUI].enabled = enable;
    }

    #region Members of the main-input contract this camera did not have yet (no stereo settings of its own, no tracker)
    /// <summary>
    /// The stereo reads pass through to the Camera and fall back to Mono, None or 0 when no camera
    /// is set; the setters do nothing without one. SetTrakerGameObject and Update are empty here.
    /// </summary>
    public bool Is3DRenderingSupport { get { return false; } }
    public bool StereoEnabled { get { return m_culCamera != null && m_culCamera.stereoEnabled; } }
    public Camera.MonoOrStereoscopicEye stereoActiveEye
    {
        get { return m_culCamera == null ? Camera.MonoOrStereoscopicEye.Mono : m_culCamera.stereoActiveEye; }
    }
    public StereoTargetEyeMask GetStereoTargetEye() { return m_culCamera == null ? StereoTargetEyeMask.None : m_culCamera.stereoTargetEye; }
    public float GetStereoSeparation() { return m_culCamera == null ? 0 : m_culCamera.stereoSeparation; }
    public float GetStereoConvergence() { return m_culCamera == null ? 0 : m_culCamera.stereoConvergence; }
    public void SetStereoSeparation(float data) { if (m_culCamera != null) m_culCamera.stereoSeparation = data; }
    public void SetStereoConvergence(float data) { if (m_culCamera != null) m_culCamera.stereoConvergence = data; }
    public void SetStereoTargetEye(StereoTargetEyeMask eyeMask) { if (m_culCamera != null) m_culCamera.stereoTargetEye = eyeMask; }
    public void SetTrakerGameObject(GameObject obj) { }
    public void Update() { }
    #endregion
}
