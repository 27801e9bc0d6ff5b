/*
 * Adapts a device's camera rig to the IMinoLixMainInput interface. It keeps references to a root,
 * slider, rotator and scaler node plus a camera object, and offers guarded getters and setters on
 * their transforms. Init resolves the camera tracker and asks SRZTVRDevice.Inst to set up its
 * device data; when that callback delivers a non-null object, the node references are copied from
 * the device singleton and the caller's callback runs. InitSDK creates a camera and parents it
 * under the device HMD when there is one, while SetCamera swaps in an outside camera; both then
 * enable the raycasters, which are built lazily on the current camera and cached per mode. Destroy
 * tears down the camera (if self-made), the root, the raycaster cache and the device singleton.
 */
using SRInputDeviceLib;
using UnityEngine;
using System.Collections.Generic;
using Autofac;
using MinoLixCYNETECLib;

/// <summary>
/// Registered under "MinoLixCYNETECInput", the same key this adapter uses to resolve its tracker,
/// key codes and gamepads.
/// </summary>
[Register(typeof(IMinoLixMainInput), "MinoLixCYNETECInput")]
internal class MinoLixCYNETECCamera : IMinoLixMainInput
{
    private GameObject _root;
    private GameObject _slider;
    private GameObject _rotater;
    private GameObject _scaler;

    private GameObject _cameraObject;

    private Camera _culCamera;

    private bool _isInitFinish = false;
    private bool _enableRaycaster = false;

    private ISRCameraTracker _traker;

    private ISRInputAssetLoader _inputAssetLoader;
    /// <summary>
    /// Resolves the asset loader from the container under a fixed key on first access, then caches
    /// it until Destroy clears the field, which forces a fresh resolve on the next access.
    /// </summary>
    private ISRInputAssetLoader InputAssetLoader
    {
        get
        {
            if (_inputAssetLoader == null)
            {
                var loaderKey = "SRDefaultCYNETECAssetLoader";
                _inputAssetLoader = DependencyInjection.Container.ResolveKeyed<ISRInputAssetLoader>(loaderKey);
            }
            return _inputAssetLoader;
        }
    }

    #region Public Method

    public GameObject Root
    {
        get { return _root; }
        set { _root = value; }
    }

    public GameObject Scaler
    {
        get { return _scaler; }
        set { _scaler = value; }
    }

    public GameObject Rotator
    {
        get { return _rotater; }
        set { _rotater = value; }
    }
    public GameObject Slider
    {
        get { return _slider; }
        set { _slider = value; }
    }

    public GameObject CameraGameObject
    {
        get { return _cameraObject; }
        set
        {
            _cameraObject = value;
        }
    }

    public Camera CameraComponent
    {
        get { return _culCamera; }
        set
        {
            _culCamera = value;
        }
    }

    /// <summary>
    /// Always null for this adapter.
    /// </summary>
    public GameObject PuppetCamera
    {
        get { return null; }
    }

    /// <summary>
    /// Set true inside the Init device callback even when that callback delivers null, so true
    /// means the device step has answered, not that the node references were filled.
    /// </summary>
    public bool IsInitFinish
    {
        get
        {
            return _isInitFinish;
        }
    }

    /// <summary>
    /// Fixed capability answers: no head-mounted mount, while VR device cameras and 3D rendering
    /// are reported as supported.
    /// </summary>
    public bool IsHMDMount
    {
        get { return false; }
    }

    public bool IsVRDeviceCameraSupport
    {
        get { return true; }
    }

    public bool Is3DRenderingSupport
    {
        get { return true; }
    }

    /// <summary>
    /// Setting this also enables or disables both raycasters, building them on the current camera
    /// first if they are missing; with no camera set it only stores the flag.
    /// </summary>
    public bool EnableRaycaster
    {
        get { return _enableRaycaster; }
        set
        {
            _enableRaycaster = value;
            SetRaycasterEnable(value);
        }
    }

    public bool YAxisMoveIgnore { get; set; }

    /// <summary>
    /// Returns true at once; real completion is asynchronous through the InitDeviceData callback.
    /// The tracker is resolved only when none is held, so repeated Init calls reuse it until
    /// Destroy clears it.
    /// </summary>
    public bool Init(System.Action<IMinoLixMainInput> OnCreate3DInputModelFinish)
    {
        if (_traker == null)
        {
            _traker = DependencyInjection.Container.ResolveKeyed<ISRCameraTracker>("MinoLixCYNETECInput");
        }

        SRZTVRDevice.Inst.InitDeviceData(delegate (GameObject obj)
        {
            // Marked finished before the null check, so a failed device setup still reports
            // finished while leaving the nodes unassigned and the caller's callback uncalled.
            _isInitFinish = true;

            if (obj == null)
                return;

            InitTreeStructure(obj);

            if (null != OnCreate3DInputModelFinish)
                OnCreate3DInputModelFinish(this);
        });
        return true;
    }

    /// <summary>
    /// True when this class made the camera object and so owns its destruction; SetCamera clears it
    /// for an outside camera and InitSDK sets it again.
    /// </summary>
    bool _isSelfCreate = true;

    /// <summary>
    /// root,cameragameobject,slider,rotater，必须存在层次关系，cameraobject才能获取到正确的相对位置
    /// </summary>

    #region VSR适配
    bool InitTreeStructure(GameObject obj)
    {
        // Node references come from the device singleton, not from the obj argument. Scaler and
        // Rotator are both set to the device's rotater object, so SetScaler and SetRotator act on
        // one transform.
        Root = SRZTVRDevice.Inst.noloResourceObj;
        Scaler = SRZTVRDevice.Inst.rotater;
        Rotator = SRZTVRDevice.Inst.rotater;
        Slider = SRZTVRDevice.Inst.slider;
        return true;
    }
    #endregion VSR适配

    /// <summary>
    /// Creates a new camera object on every call and marks it self-created, so a later Destroy or
    /// SetCamera destroys it. Parenting under the HMD transform makes the camera move with that
    /// node.
    /// </summary>
    public void InitSDK(System.Action<IMinoLixMainInput> OnDeviceInitFinish)
    {
        //创建主相机
        _cameraObject = new GameObject("Main Camera");
        _culCamera = _cameraObject.AddComponent<Camera>();
        _isSelfCreate = true;

        if (SRZTVRDevice.Inst.hmd != null)
        {
            _culCamera.transform.SetParent(SRZTVRDevice.Inst.hmd.transform);
        }

        // Attaches the controller and point raycasters to the new camera's object before the
        // caller is notified.
        EnableRaycaster = true;
        if (null != OnDeviceInitFinish)
            OnDeviceInitFinish(this);
    }

    /// <summary>
    /// Only a self-created camera is destroyed; one supplied through SetCamera is left to its
    /// owner. isImmediate picks DestroyImmediate for that camera only, while the root always goes
    /// through the deferred Destroy.
    /// </summary>
    public bool Destroy(bool isImmediate = false)
    {
        //创建外部摄像机，会自动VR的记得父节点，所以有自身创建和外部传入两种情况，需要分开处理
        if (_isSelfCreate == true)
        {
            if (isImmediate)
                GameObject.DestroyImmediate(_cameraObject);
            else
                GameObject.Destroy(_cameraObject);
        }

        GameObject.Destroy(_root);
        // Goes through the setter before the references are cleared, since SetRaycasterEnable does
        // nothing once _culCamera is null.
        EnableRaycaster = false;

        _root = null;
        _scaler = null;
        _rotater = null;
        _slider = null;
        _cameraObject = null;
        _culCamera = null;
        _isInitFinish = false;
        _traker = null;
        _inputAssetLoader = null;
        // Drops only the cached references. Each raycaster's removal callback compares against the
        // current cache entry, so a callback arriving after this finds no match and removes
        // nothing.
        _dicraycast.Clear();
        // Disposes the shared device singleton as well, so Init must run again before the node
        // references can be filled.
        SRZTVRDevice.Inst.Dispose();

        return true;
    }

    /// <summary>
    /// The three direction getters read the camera transform's world axes and return the zero
    /// vector when no camera object is set.
    /// </summary>
    public Vector3 GetForwardDir()
    {
        if (null != _cameraObject)
        {
            return _cameraObject.transform.forward;
        }
        return new Vector3();
    }

    public Vector3 GetUpDir()
    {
        if (null != _cameraObject)
        {
            return _cameraObject.transform.up;
        }
        return new Vector3();
    }

    public Vector3 GetRightDir()
    {
        if (null != _cameraObject)
        {
            return _cameraObject.transform.right;
        }
        return new Vector3();
    }

    //=============================================================================================
    //                                            根节点
    public bool GetName(out string name)
    {
        // name is cleared first, so callers get null together with the false return when no root
        // is set.
        name = null;
        if (_root == null)
        {
            return false;
        }

        name = _root.name;
        return true;
    }

    /// <summary>
    /// Root getters share one rule: with no root they return a zero vector or a default Quaternion
    /// (all four components zero, not identity), and isLocal picks the parent-relative value over
    /// the world one.
    /// </summary>
    public UnityEngine.Vector3 GetRootPosition(bool isLocal = false)
    {
        if (_root != null)
        {
            if (!isLocal)
            {
                return _root.transform.position;
            }
            else
            {
                return _root.transform.localPosition;
            }
        }

        return new UnityEngine.Vector3(0, 0);
    }

    /// <summary>
    /// Always the local scale; there is no world variant.
    /// </summary>
    public UnityEngine.Vector3 GetRootScale()
    {
        if (_root != null)
        {
            return _root.transform.localScale;
        }
        return new UnityEngine.Vector3();
    }

    public UnityEngine.Vector3 GetRootEulerAngles(bool isLocal = false)
    {
        if (_root != null)
        {
            if (!isLocal)
            {
                return _root.transform.eulerAngles;
            }
            else
            {
                return _root.transform.localEulerAngles;
            }
        }
        return new UnityEngine.Vector3(0, 0);
    }

    public UnityEngine.Quaternion GetRootRotation(bool isLocal = false)
    {
        if (_root != null)
        {
            if (!isLocal)
                return _root.transform.rotation;
            else
                return _root.transform.localRotation;
        }
        return new UnityEngine.Quaternion();
    }
    //                                             根节点
    //=============================================================================================

    //=============================================================================================
    //                                            缩放器
    public UnityEngine.Vector3 GetScaler()
    {
        // Reads the scaler node's local scale; after InitTreeStructure that is the same object the
        // rotator getters read.
        if (_scaler != null)
        {
            return _scaler.transform.localScale;
        }
        return new UnityEngine.Vector3();
    }
    /// <summary>
    /// Unity reports Euler angles in the 0 to 360 range per axis, so a rotation set as -90 reads
    /// back as 270.
    /// </summary>
    public UnityEngine.Vector3 GetVector3Rotator(bool isLocal = false)
    {
        if (_slider != null)
        {
            if (!isLocal)
            {
                return _rotater.transform.eulerAngles;
            }
            else
            {
                return _rotater.transform.localEulerAngles;
            }
        }

        return new UnityEngine.Vector3(0f, 0f);
    }

    public UnityEngine.Quaternion GetQuaternionRotator(bool isLocal = false)
    {
        // With no rotator this returns the all-zero default Quaternion rather than identity.
        if (_rotater != null)
        {
            if (!isLocal)
                return _rotater.transform.rotation;
            else
                return _rotater.transform.localRotation;
        }
        return new UnityEngine.Quaternion();
    }
    //                                                 缩放器
    //=============================================================================================

    //=============================================================================================
    //                                            滑动器
    public UnityEngine.Vector3 GetSlider(bool isLocal = false)
    {
        // World or local position chosen by isLocal; zero vector when there is no slider.
        if (_slider != null)
        {
            if (!isLocal)
            {
                return _slider.transform.position;
            }
            else
            {
                return _slider.transform.localPosition;
            }
        }
        return new UnityEngine.Vector3();
    }
    //                                            滑动器
    //=============================================================================================

    public bool SetRootPosition(UnityEngine.Vector3 pos, bool isLocal = false)
    {
        // This and every setter below return false with no effect when their node is missing, and
        // true after writing the transform; isLocal chooses parent-relative space.
        if (_root == null)
        {
            return false;
        }

        if (isLocal)
        {
            _root.transform.localPosition = pos;
        }
        else
        {
            _root.transform.position = pos;
        }
        return true;
    }

    public bool SetRootRotation(UnityEngine.Quaternion rotation, bool isLocal = false)
    {
        if (_root == null)
        {
            return false;
        }
        if (isLocal)
        {
            _root.transform.localRotation = rotation;
        }
        else
        {
            _root.transform.rotation = rotation;
        }
        return true;
    }

    public bool SetRootEulerAngles(UnityEngine.Vector3 angle, bool isLocal = false)
    {
        if (_root == null)
        {
            return false;
        }
        if (isLocal)
        {
            _root.transform.localEulerAngles = angle;
        }
        else
        {
            _root.transform.eulerAngles = angle;
        }
        return true;
    }

    /// <summary>
    /// Only local scale can be set, matching GetRootScale.
    /// </summary>
    public bool SetRootScale(UnityEngine.Vector3 scale)
    {
        if (_root == null)
        {
            return false;
        }
        _root.transform.localScale = scale;

        return true;
    }

    public bool SetScaler(UnityEngine.Vector3 scale)
    {
        if (_scaler == null)
        {
            return false;
        }
        _scaler.transform.localScale = scale;
        return true;
    }
    /// <summary>
    /// The Quaternion and Euler overloads write the same rotator transform; the Euler form goes
    /// through Unity's conversion, so eulerAngles read back may be an equivalent but different
    /// triple.
    /// </summary>
    public bool SetRotator(UnityEngine.Quaternion rotation, bool isLocal = false)
    {
        if (_rotater == null)
        {
            return false;
        }
        if (isLocal)
        {
            _rotater.transform.localRotation = rotation;
        }
        else
        {
            _rotater.transform.rotation = rotation;
        }
        return true;
    }

    public bool SetRotator(UnityEngine.Vector3 angle, bool isLocal = false)
    {
        if (_rotater == null)
        {
            return false;
        }
        if (isLocal)
        {
            _rotater.transform.localEulerAngles = angle;
        }
        else
        {
            _rotater.transform.eulerAngles = angle;
        }

        return true;
    }

    public bool SetSlider(UnityEngine.Vector3 pos, bool isLocal = false)
    {
        if (_slider == null)
        {
            return false;
        }

        if (isLocal)
        {
            _slider.transform.localPosition = pos;
        }
        else
        {
            _slider.transform.position = pos;
        }
        return true;
    }

    /// <summary>
    /// Replaces the current camera with the given object, using its own Camera or one in its
    /// children. A self-made old camera object is destroyed before the Camera lookup. If no Camera is
    /// found, it returns false and the callback gets false.
    /// </summary>
    public bool SetCamera(GameObject cameraObject, System.Action<bool> callback = null, bool isTransformNode = true)
    {
        if (cameraObject == null)
        {
            return false;
        }
        // The previous camera is destroyed only if this class created it; an outside camera is
        // left in place.
        if (_isSelfCreate)
            GameObject.Destroy(_cameraObject);
        // Cached raycasters belong to the previous camera, so the cache is emptied to let the
        // EnableRaycaster call below build new ones on the incoming camera.
        _dicraycast.Clear();

        _cameraObject = cameraObject;
        _culCamera = _cameraObject.GetComponent<Camera>();
        // From here on the object counts as outside, so Destroy will not destroy it, even if this
        // call then fails because no Camera is found.
        _isSelfCreate = false;

        if (_culCamera == null)
            _culCamera = _cameraObject.GetComponentInChildren<Camera>();

        if (_culCamera == null)
        {
            if (null != callback)
                callback(false);

            return false;
        }

        // Rebuilds the raycasters on the new camera and forces the flag true whatever its earlier
        // value.
        EnableRaycaster = true;
        if (null != callback)
            callback(true);
        return true;
    }

    public void SetTransformNode(Transform node)
    {

    }

    /// <summary>
    /// Show and Hide toggle the camera object's active state, which in Unity also deactivates or
    /// reactivates its children and their components.
    /// </summary>
    public bool Show()
    {
        if (_cameraObject == null)
        {
            return false;
        }

        _cameraObject.SetActive(true);
        return true;
    }

    public bool Hide()
    {
        if (_cameraObject == null)
        {
            return false;
        }

        _cameraObject.SetActive(false);
        return true;
    }

    /// <summary>
    /// Both LookAt overloads turn the rotator node, not the camera object, so the rotator's forward
    /// axis points at the target's world position.
    /// </summary>
    public bool LookAt(GameObject obj)
    {
        if (obj == null || _rotater == null)
        {
            return false;
        }
        //旋转方向设置为目标model方向
        _rotater.transform.LookAt(obj.transform.position);
        return true;
    }

    public bool LookAt(UnityEngine.Vector3 target)
    {
        if (null == _rotater)
        {
            return false;
        }

        _rotater.transform.LookAt(target);
        return true;
    }

    /// <summary>
    /// Moves by an offset, unlike SetRootPosition. With isLocal the offset follows the root's own
    /// axes, e.g. (0,0,1) moves one unit along its forward direction; otherwise along world axes.
    /// </summary>
    public bool TranslateRoot(UnityEngine.Vector3 pos, bool isLocal = false)
    {
        if (_root == null)
        {
            return false;
        }

        //param:false 为世界坐标系，true为相对坐标系
        if (isLocal)
        {
            _root.transform.Translate(pos, Space.Self);
        }
        else
        {
            _root.transform.Translate(pos, Space.World);
        }

        return true;
    }

    /// <summary>
    /// Same offset rule as TranslateRoot, applied to the slider node.
    /// </summary>
    public bool TranslateSlider(UnityEngine.Vector3 pos, bool isLocal = false)
    {
        if (_slider == null)
        {
            return false;
        }

        //param:false 为世界坐标系，true为相对坐标系
        if (isLocal)
        {
            _slider.transform.Translate(pos, Space.Self);
        }
        else
        {
            _slider.transform.Translate(pos, Space.World);
        }
        return true;
    }

    /// <summary>
    /// Holds at most one raycaster per mode; SetRaycasterEnable fills it, and each raycaster's
    /// destroy callback removes its own entry.
    /// </summary>
    Dictionary<SRRaycastMode, ISRRaycaster> _dicraycast = new Dictionary<SRRaycastMode, ISRRaycaster>();
    /// <summary>
    /// Returns null for a mode not yet built, e.g. before any camera exists or after SetCamera or
    /// Destroy emptied the cache.
    /// </summary>
    public ISRRaycaster Raycaster(SRRaycastMode raycastType = SRRaycastMode.RAYCAST_CONTROLLER)
    {
        if (_dicraycast.ContainsKey(raycastType))
            return _dicraycast[raycastType];

        return null;
    }

    /// <summary>
    /// Builds each of the two raycasters at most once per cache lifetime, then sets its enabled
    /// flag; a disable call also builds them if they are missing.
    /// </summary>
    void SetRaycasterEnable(bool enable)
    {
        //when device destroy,the raycast join in device,and also be destroyed
        //since now raycast can be destroyed in this way,it is no longer need 
        //to destroyed raycast in device
        if (_culCamera == null)
            return;

        if (!_dicraycast.ContainsKey(SRRaycastMode.RAYCAST_CONTROLLER))
        {
            // Declared before the factory call so the callback lambda can capture the variable
            // that then receives the created ray.
            ISRRaycaster controllerRay = null;
            controllerRay = SRRaycasterFactory.createRay(SRRaycastMode.RAYCAST_CONTROLLER, _culCamera.gameObject, delegate ()
            {
                // Removes the entry only if the cache still holds this exact raycaster, so a late
                // callback from an old ray cannot evict a newer one built after SetCamera.
                if (Raycaster(SRRaycastMode.RAYCAST_CONTROLLER) == controllerRay)
                    _dicraycast.Remove(SRRaycastMode.RAYCAST_CONTROLLER);
            });
            _dicraycast[SRRaycastMode.RAYCAST_CONTROLLER] = controllerRay;
            _dicraycast[SRRaycastMode.RAYCAST_CONTROLLER].Init();

            // The controller ray gets 3D collider and channel methods, while the point ray below
            // gets only the UI method.
            _dicraycast[SRRaycastMode.RAYCAST_CONTROLLER].raycastMethodContainer.Add(SRRaycastMethodMode.RAYCASTMETHOD_COLLIDER3D);
            _dicraycast[SRRaycastMode.RAYCAST_CONTROLLER].raycastMethodContainer.Add(SRRaycastMethodMode.RAYCASTMETHOD_CHANNEL);
        }
        _dicraycast[SRRaycastMode.RAYCAST_CONTROLLER].enabled = enable;


        if (!_dicraycast.ContainsKey(SRRaycastMode.RAYCAST_POINT))
        {
            ISRRaycaster pointRay = null;
            pointRay = SRRaycasterFactory.createRay(SRRaycastMode.RAYCAST_POINT, _culCamera.gameObject, delegate ()
            {
                if (Raycaster(SRRaycastMode.RAYCAST_POINT) == pointRay)
                    _dicraycast.Remove(SRRaycastMode.RAYCAST_POINT);
            });
            _dicraycast[SRRaycastMode.RAYCAST_POINT] = pointRay;
            _dicraycast[SRRaycastMode.RAYCAST_POINT].Init();
            _dicraycast[SRRaycastMode.RAYCAST_POINT].raycastMethodContainer.Add(SRRaycastMethodMode.RAYCASTMETHOD_UI);
        }
        _dicraycast[SRRaycastMode.RAYCAST_POINT].enabled = enable;
    }

    /// <summary>
    /// Tracker calls are dropped without notice before Init has resolved the tracker or after
    /// Destroy has cleared it.
    /// </summary>
    public void SetTrakerType(ETrakerType type)
    {
        if (_traker == null) return;

        _traker.SetTrakerType(type);
    }

    public void SetTrakerGameObject(GameObject obj)
    {
        if (_traker == null) return;

        _traker.SetTrakerGameObject(obj);
    }

    /// <summary>
    /// Must be called each frame by the owner (MinoLixCYNETECInput.Update does so) for the tracker
    /// to move the camera.
    /// </summary>
    public void Update()
    {
        if (_traker != null)
            _traker.Update();
    }

    #region Camera Stereo


    /// <summary>
    /// The stereo accessors pass straight through to the current Camera; with no camera, getters
    /// return false, Mono, 0 or None and setters do nothing.
    /// </summary>
    public bool StereoEnabled//bool Camera::stereoEnabled
    {
        get
        {
            if (_culCamera == null)
                return false;

            return _culCamera.stereoEnabled;
        }
    }

    public Camera.MonoOrStereoscopicEye stereoActiveEye
    {
        get
        {
            if (_culCamera == null)
                return Camera.MonoOrStereoscopicEye.Mono;

            return _culCamera.stereoActiveEye;
        }
    }

    public float GetStereoConvergence()
    {
        if (_culCamera == null)
            return 0;

        return _culCamera.stereoConvergence;
    }
    public float GetStereoSeparation()//相机双眼眼间距
    {
        if (_culCamera == null)
            return 0;

        return _culCamera.stereoSeparation;
    }
    public StereoTargetEyeMask GetStereoTargetEye()
    {
        if (_culCamera == null)
            return StereoTargetEyeMask.None;

        return _culCamera.stereoTargetEye;
    }
    public void SetStereoConvergence(float data)
    {
        if (_culCamera == null)
            return;

        _culCamera.stereoConvergence = data;
    }
    public void SetStereoSeparation(float data)
    {
        if (_culCamera == null)
            return;

        _culCamera.stereoSeparation = data;
    }
    public void SetStereoTargetEye(StereoTargetEyeMask eyeMask)//设置左右眼
    {
        if (_culCamera == null)
            return;

        _culCamera.stereoTargetEye = eyeMask;
    }

    #endregion Camera Stereo

    #endregion //Public Method  

    #region Inner Event

    #endregion
}
