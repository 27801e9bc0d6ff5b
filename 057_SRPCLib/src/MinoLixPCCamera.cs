/*
 * Simulates the main input device on a PC by driving an ordinary Unity camera through a rig of
 * four GameObjects: a root, a rotator that also acts as the scaler, a slider and a camera puppet,
 * nested in that order. Init finds or builds the rig and then picks or creates the camera. InitSDK
 * then turns the raycasters off, and doing so creates them on the camera. Each rig setter follows
 * the same three steps: it pulls the camera's current pose into the rig with
 * GetLastestCameraTransform, changes one node, and pushes the puppet's resulting world pose back
 * onto the camera node with SetPuppetCameraTransformToCamera. The rig getters also pull first, so
 * they report where the camera is now.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System;
using Autofac;
using SRInputDeviceLib;
using SRPCLib;

/// <summary>
/// 用于PC模拟SRUnityBase运行的外设，可以参考 Assets\OculusDevice\Scripts\Runtime\SROculusDevice.cs
/// </summary>
[Register(typeof(IMinoLixMainInput), "SRUnityInput")]
public class MinoLixPCCamera : IMinoLixMainInput
{
    #region Tree Structure
    /// <summary>
    /// The rig objects are looked up by these names with GameObject.Find before any is created, so
    /// an active object of the same name in any loaded scene is reused instead of a new one being
    /// made.
    /// </summary>
    private const string ROOTNAME = "[SRCameraRoot]";
    private const string ROTATERNAME = "SRCameraRotator";
    private const string SLIDERNAME = "SRCameraSlider";
    private const string CAMERAPUPPETNAME = "SRPCCameraPuppet";
    private GameObject m_root;
    private GameObject m_rotator;
    private GameObject m_Slider;
    /// <summary>
    /// Not a separate node: InitTreeStructure points it at the rotator, so scaling the scaler
    /// scales the rotator and everything beneath it.
    /// </summary>
    private GameObject m_Scaler;
    private GameObject m_CameraPuppet;
    /// <summary>
    /// cameraPuppet的初始scale
    /// </summary>
    private Vector3 m_cameraPuppetScale;
    #endregion

    private ISRInputAssetLoader inputAssetLoader;
    /// <summary>
    /// Resolved from the container on first use with the key SRVLInputManager reports at that
    /// moment, then cached; later key changes are not picked up.
    /// </summary>
    private ISRInputAssetLoader InputAssetLoader
    {
        get
        {
            if (inputAssetLoader == null)
            {
                inputAssetLoader = DependencyInjection.Container.ResolveKeyed<ISRInputAssetLoader>(SRVLInputManager.GetcurrentAssetLoaderKey());
            }
            return inputAssetLoader;
        }
    }
    public bool YAxisMoveIgnore { get; set; }

    public GameObject Root { get { return m_root; } }
    public GameObject Rotator { get { return m_rotator; } }
    public GameObject Slider { get { return m_Slider; } }
    public GameObject Scaler { get { return m_Scaler; } }
    public GameObject PuppetCamera { get { return m_CameraPuppet; } }

    /// <summary>
    /// The transform the rig reads its pose from and writes the result back to; Create and
    /// SetCamera set it to the camera's transform, and SetTransformNode can point it elsewhere.
    /// When it is null, pull and push only log a warning.
    /// </summary>
    private Transform m_tansformNode = null;
    private GameObject m_cameraRoot = null;
    /// <summary>
    /// The setter discards its value; m_cameraRoot changes only in Create, when it builds its own
    /// camera, and in SetCamera.
    /// </summary>
    public GameObject CameraRoot { get { return m_cameraRoot; } set { } }
    private GameObject m_cameraObject = null;
    public GameObject CameraGameObject { get { return m_cameraObject; } }
    private Camera m_culCamera;
    public Camera CameraComponent { get { return m_culCamera; } }

    private bool m_isInitFinish;
    /// <summary>
    /// True only when Create built the camera itself; Destroy destroys the camera object only in
    /// that case, and SetCamera clears the flag when handed a different object.
    /// </summary>
    private bool selfCreateCamera = false;
    public bool selfBindRaycaster = true;

    /// <summary>
    /// Raycasters keyed by mode, filled lazily by SetRaycasterEnable.
    /// </summary>
    private Dictionary<SRRaycastMode, ISRRaycaster> dicraycast = new Dictionary<SRRaycastMode, ISRRaycaster>();


    /// <summary>
    /// Returns null for any mode not yet created, which includes every mode before EnableRaycaster
    /// is first assigned.
    /// </summary>
    public ISRRaycaster Raycaster(SRRaycastMode raycastType)
    {
        if (dicraycast.ContainsKey(raycastType))
        {
            return dicraycast[raycastType];
        }
        return null;
    }

    private bool enableRaycaster = false;
    /// <summary>
    /// Assigning stores the flag and forwards it to SetRaycasterEnable, so even assigning false
    /// creates the raycasters when they are missing.
    /// </summary>
    public bool EnableRaycaster
    {
        get
        {
            return enableRaycaster;
        }

        set
        {
            enableRaycaster = value;
            SetRaycasterEnable(value);
        }
    }


    public bool IsInitFinish { get { return m_isInitFinish; } }
    /// <summary>
    /// Fixed answers for a desktop camera: it counts as head-mounted and offers no device camera.
    /// </summary>
    public bool IsHMDMount { get { return true; } }
    public bool IsVRDeviceCameraSupport { get { return false; } }

    #region Public Methods
    /// <summary>
    /// Returns false when no camera is bound. Otherwise it destroys the camera only if this class
    /// created it, drops the references listed below and empties the raycaster table.
    /// </summary>
    public bool Destroy(bool isImmediate = false)
    {
        if (m_cameraObject == null)
        {
            return false;
        }
        if (selfCreateCamera)
        {
            if (isImmediate)
            {
                UnityEngine.Object.DestroyImmediate(m_cameraObject);
            }
            else
            {
                UnityEngine.Object.Destroy(m_cameraObject);
            }
        }
        m_root = null;
        m_rotator = null;
        m_Slider = null;
        m_tansformNode = null;
        m_cameraObject = null;
        dicraycast.Clear();
        return true;
    }
    /// <summary>
    /// Directions come from the rotator, which holds the camera's rotation as of the last pull;
    /// before the rig exists a zero vector is returned.
    /// </summary>
    public Vector3 GetForwardDir()
    {
        if (m_rotator != null)
        {
            return m_rotator.transform.forward;
        }
        return default(Vector3);
    }
    /// <summary>
    /// Reports the root's name through the out parameter; until the rig is built, name stays null
    /// and false is returned.
    /// </summary>
    public bool GetName(out string name)
    {
        name = null;
        if (m_root == null)
        {
            return false;
        }
        name = m_root.name;
        return true;
    }
    public Vector3 GetRightDir()
    {
        if (m_rotator != null)
        {
            return m_rotator.transform.right;
        }
        return default(Vector3);
    }
    public Vector3 GetUpDir()
    {
        if (m_rotator != null)
        {
            return m_rotator.transform.up;
        }
        return default(Vector3);
    }
    /// <summary>
    /// Deactivates the whole camera GameObject, including anything parented under it; Show reverses
    /// it.
    /// </summary>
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
    /// 创建
    /// </summary>
    /// <param name="OnCreate3DInputModelFinish"></param>
    public void Create(Action<IMinoLixMainInput> OnCreate3DInputModelFinish)
    {//创建这个input model
        // Uses the scene's MainCamera-tagged camera when there is one; the null-conditional keeps
        // a missing Camera.main from throwing.
        GameObject cameraGo = Camera.main?.gameObject;
        if (cameraGo == null)
        {
            // create camera
            selfCreateCamera = true;

            // With no main camera, one is built with the usual components and the MainCamera tag,
            // so later Camera.main lookups find it.
            cameraGo = new GameObject("Main Camera");
            m_culCamera = cameraGo.AddComponent<Camera>();
            cameraGo.AddComponent<GUILayer>();
            cameraGo.AddComponent<FlareLayer>();
            cameraGo.AddComponent<AudioListener>();
            cameraGo.tag = "MainCamera";

            m_cameraRoot = m_culCamera.gameObject;
            // Kept across scene loads like the rig root, so the camera and the rig survive
            // together.
            UnityEngine.Object.DontDestroyOnLoad(m_cameraRoot);

            SRHelper.Reset(m_culCamera.gameObject);

            // The camera resource arrives through a callback and is parented without keeping its
            // world pose, so it takes the camera's local frame; a null result is ignored.
            InputAssetLoader.LoadCameraResource((camreaRes) =>
            {
                if (camreaRes != null)
                {
                    camreaRes.transform.SetParent(cameraGo.transform, false);
                }
            });
        }
        else
        {
            selfCreateCamera = false;
            m_culCamera = Camera.main;
        }

        m_tansformNode = m_culCamera.transform;
        m_cameraObject = m_culCamera.gameObject;

        // selfBindRaycaster is cleared when the camera has no PhysicsRaycaster; otherwise it keeps
        // its previous value.
        if (m_culCamera != null && !m_culCamera.GetComponent<PhysicsRaycaster>())
        {
            selfBindRaycaster = false;
        }
        // Called synchronously, so the loaded camera resource may not be attached yet when the
        // callback runs.
        if (OnCreate3DInputModelFinish != null)
        {
            OnCreate3DInputModelFinish(this);
        }
    }
    /// <summary>
    /// Builds the rig before binding the camera. A second call returns false because the root
    /// already exists, but it still runs Create again and rebinds the camera.
    /// </summary>
    public bool Init(Action<IMinoLixMainInput> OnCreate3DInputModelFinish)
    {
        m_isInitFinish = InitTreeStructure();

        Create(OnCreate3DInputModelFinish);
        return m_isInitFinish;
    }

    /// <summary>
    /// Assigning EnableRaycaster creates raycasters on m_culCamera's GameObject, so Create or Init
    /// must have bound a camera first.
    /// </summary>
    public void InitSDK(Action<IMinoLixMainInput> OnDeviceInitFinish)
    {
        EnableRaycaster = false;

        if (OnDeviceInitFinish != null)
        {
            OnDeviceInitFinish(this);
        }
    }

    /// <summary>
    /// Ensures that both a 3D raycaster and a 2D screen-position raycaster exist on the camera
    /// object, then applies the same enabled flag to both. Entries already in the table are reused
    /// as they are; only missing modes are built and set up.
    /// </summary>
    public void SetRaycasterEnable(bool enable)
    {
        if (!dicraycast.ContainsKey(SRRaycastMode.MODE3D))
        {
            // The removal callback goes to the factory; when it is invoked it takes the entry out
            // of the table, so the next call builds a fresh raycaster.
            dicraycast[SRRaycastMode.MODE3D] = SRRaycasterFactory.createRay(SRRaycastMode.MODE3D, m_culCamera.gameObject, () =>
            {
                dicraycast.Remove(SRRaycastMode.MODE3D);
            });
            dicraycast[SRRaycastMode.MODE3D].Init();
            // The 3D raycaster gets two method modes; the 2D one below gets only the
            // screen-position mode.
            dicraycast[SRRaycastMode.MODE3D].raycastMethodContainer.Add(SRRaycastMethodMode.NONE_PHYSICS);
            dicraycast[SRRaycastMode.MODE3D].raycastMethodContainer.Add(SRRaycastMethodMode._3D_NORMAL);
        }
        dicraycast[SRRaycastMode.MODE3D].enabled = enable;



        if (!dicraycast.ContainsKey(SRRaycastMode.MODE2D_SCREENPOS))
        {
            dicraycast[SRRaycastMode.MODE2D_SCREENPOS] = SRRaycasterFactory.createRay(SRRaycastMode.MODE2D_SCREENPOS, m_culCamera.gameObject, () =>
            {
                dicraycast.Remove(SRRaycastMode.MODE2D_SCREENPOS);
            });
            dicraycast[SRRaycastMode.MODE2D_SCREENPOS].Init();
            dicraycast[SRRaycastMode.MODE2D_SCREENPOS].raycastMethodContainer.Add(SRRaycastMethodMode._2D_SCREENPOS);
        }

        dicraycast[SRRaycastMode.MODE2D_SCREENPOS].enabled = enable;
    }
    /// <summary>
    /// Returns false without touching anything when the root is already set. Otherwise it finds or
    /// creates the root, rotator, slider and puppet, parents each new one under the previous node,
    /// and returns true.
    /// </summary>
    private bool InitTreeStructure()
    {
        if (m_root != null)
        {
            return false;
        }

        /* Find Root GameObject */
        m_root = GameObject.Find(ROOTNAME);
        if (m_root == null)
        {
            // A new root sits at the top of the hierarchy and survives scene loads; its children
            // follow through parenting.
            m_root = new GameObject(ROOTNAME);
            m_root.transform.SetParent(null, false);
            UnityEngine.Object.DontDestroyOnLoad(m_root);
        }

        /* Find Rotator GameObject */
        m_rotator = GameObject.Find(ROTATERNAME);
        if (m_rotator == null)
        {
            m_rotator = new GameObject(ROTATERNAME);
            m_rotator.transform.SetParent(m_root.transform, false);
        }
        // Reset runs on the rotator and the puppet whether they were found or created; the root
        // and slider keep whatever transform they had.
        SRHelper.Reset(m_rotator);
        m_Scaler = m_rotator;

        /* Find Slider GameObject */
        m_Slider = GameObject.Find(SLIDERNAME);
        if (m_Slider == null)
        {
            m_Slider = new GameObject(SLIDERNAME);
            m_Slider.transform.SetParent(m_rotator.transform, false);
        }

        /* Find PuppetCamera GameObject */
        m_CameraPuppet = GameObject.Find(CAMERAPUPPETNAME);
        if (m_CameraPuppet == null)
        {
            m_CameraPuppet = new GameObject(CAMERAPUPPETNAME);
            m_CameraPuppet.transform.SetParent(m_Slider.transform, false);
        }
        SRHelper.Reset(m_CameraPuppet);

        // Marks the rotator, which is also the scaler, as not editable in the Inspector.
        if (m_Scaler.hideFlags != HideFlags.NotEditable)
        {
            m_Scaler.hideFlags = HideFlags.NotEditable;
        }

        return true;
    }
    /// <summary>
    /// Aims the rotator at target between a pull and a push, so the camera node ends up with the
    /// puppet's new rotation and position.
    /// </summary>
    public bool LookAt(Vector3 target)
    {
        if (m_rotator == null)
        {
            return false;
        }
        GetLastestCameraTransform();
        m_rotator.transform.LookAt(target);
        SetPuppetCameraTransformToCamera();
        return true;
    }
    public bool LookAt(GameObject obj)
    {
        if (obj == null || m_rotator == null)
        {
            return false;
        }
        GetLastestCameraTransform();
        m_rotator.transform.LookAt(obj.transform.position);
        SetPuppetCameraTransformToCamera();
        return true;
    }
    /// <summary>
    /// Changes which transform the rig follows and pulls its pose at once, without pushing anything
    /// back.
    /// </summary>
    public void SetTransformNode(Transform node)
    {
        m_tansformNode = node;
        GetLastestCameraTransform();
    }
    /// <summary>
    /// 设置Input Model在移动体的哪一个位置。
    /// </summary>
    /// <param name="cameraObject"></param>
    /// <param name="callback"></param>
    /// <param name="isTransformNode"></param>
    /// <returns></returns>
    public bool SetCamera(GameObject cameraObject, Action<bool> callback = null, bool isTransformNode = true)
    {//改变camera对象（切换左右手时候会需要用到）
        // A null object fails through both the callback and the return value.
        if (cameraObject == null)
        {
            if (callback != null)
            {
                callback(false);
            }
            return false;
        }
        // A camera passed in from outside is never destroyed by Destroy.
        if (cameraObject != m_cameraObject)
        {
            selfCreateCamera = false;
        }

        m_cameraRoot = cameraObject;
        // The camera may sit on the object itself or on a child, and the first one found is used;
        // m_cameraRoot has already been replaced even if none is found.
        m_culCamera = cameraObject.GetComponent<Camera>();
        if (m_culCamera == null)
        {
            m_culCamera = cameraObject.GetComponentInChildren<Camera>();
        }
        if (m_culCamera == null)
        {
            if (callback != null)
            {
                callback(false);
            }
            return false;
        }

        // With isTransformNode false, the rig keeps following the previous node.
        if (isTransformNode)
        {
            m_tansformNode = m_culCamera.transform;
        }
        m_cameraObject = m_culCamera.gameObject;

        // Disables the raycasters and creates any missing ones on the new camera object.
        EnableRaycaster = false;
        if (callback != null)
        {
            callback(true);
        }
        return true;
    }
    public bool SetRotator(Vector3 angle, bool isLocal = false)
    {//设置SR脚本的回转运动
        // Sets the rotator by Euler angles, world or local; its rotation carries the slider and
        // the puppet with it.
        if (m_rotator == null)
        {
            return false;
        }
        GetLastestCameraTransform();
        if (isLocal)
        {
            m_rotator.transform.localEulerAngles = angle;
        }
        else
        {
            m_rotator.transform.eulerAngles = angle;
        }
        SetPuppetCameraTransformToCamera();

        return true;
    }
    /// <summary>
    /// 设置Slider的位置
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="isLocal"></param>
    /// <returns></returns>
    public bool SetSlider(Vector3 pos, bool isLocal = false)
    {
        // Moves the slider, which offsets the puppet, and through the push the camera, from the
        // rotator.
        if (m_Slider == null)
        {
            return false;
        }
        GetLastestCameraTransform();
        if (isLocal)
        {
            m_Slider.transform.localPosition = pos;
        }
        else
        {
            m_Slider.transform.position = pos;
        }
        SetPuppetCameraTransformToCamera();
        return true;
    }

    /// <summary>
    /// Translate moves relative to the current slider position, along the slider's own axes when
    /// isLocal is true and along world axes otherwise.
    /// </summary>
    public bool TranslateSlider(Vector3 pos, bool isLocal = false)
    {
        if (m_Slider == null)
        {
            return false;
        }
        GetLastestCameraTransform();
        if (isLocal)
        {
            m_Slider.transform.Translate(pos, Space.Self);
        }
        else
        {
            m_Slider.transform.Translate(pos, Space.World);
        }
        SetPuppetCameraTransformToCamera();
        return true;
    }

    public bool SetRotator(Quaternion rotation, bool isLocal = false)
    {
        if (m_rotator == null)
        {
            return false;
        }
        GetLastestCameraTransform();
        if (isLocal)
        {
            m_rotator.transform.localRotation = rotation;
        }
        else
        {
            m_rotator.transform.rotation = rotation;
        }
        SetPuppetCameraTransformToCamera();
        return true;
    }
    /// <summary>
    /// 设置Scaler的scale
    /// 在外设上，scaler和rotator是一致的，为此约定，Scaler的父对象必须是Rotator
    /// </summary>
    /// <param name="scale"></param>
    /// <returns></returns>
    public bool SetScaler(Vector3 scale)
    {
        // Scaling the rotator changes the puppet's world scale; the push turns that change into a
        // matching factor on the camera node's local scale.
        if (m_Scaler == null)
        {
            return false;
        }
        GetLastestCameraTransform();
        m_Scaler.transform.localScale = scale;
        SetPuppetCameraTransformToCamera();
        return true;
    }

    /// <summary>
    /// Root setters move or turn the whole rig, and the push carries the camera along.
    /// </summary>
    public bool SetRootPosition(Vector3 pos, bool isLocal = false)
    {
        if (m_root == null)
        {
            return false;
        }
        GetLastestCameraTransform();
        if (isLocal)
        {
            m_root.transform.localPosition = pos;
        }
        else
        {
            m_root.transform.position = pos;
        }
        SetPuppetCameraTransformToCamera();
        return true;
    }

    public bool TranslateRoot(Vector3 pos, bool isLocal = false)
    {
        if (m_root == null)
        {
            return false;
        }
        GetLastestCameraTransform();
        if (isLocal)
        {
            m_root.transform.Translate(pos, Space.Self);
        }
        else
        {
            m_root.transform.Translate(pos, Space.World);
        }
        SetPuppetCameraTransformToCamera();
        return true;
    }
    public bool SetRootRotation(Quaternion rotation, bool isLocal = false)
    {
        if (m_root == null)
        {
            return false;
        }
        GetLastestCameraTransform();
        if (isLocal)
        {
            m_root.transform.localRotation = rotation;
        }
        else
        {
            m_root.transform.rotation = rotation;
        }
        SetPuppetCameraTransformToCamera();
        return true;
    }
    public bool SetRootEulerAngles(Vector3 angle, bool isLocal = false)
    {
        if (m_root == null)
        {
            return false;
        }
        GetLastestCameraTransform();
        if (isLocal)
        {
            m_root.transform.localEulerAngles = angle;
        }
        else
        {
            m_root.transform.eulerAngles = angle;
        }
        SetPuppetCameraTransformToCamera();
        return true;
    }
    /// <summary>
    /// The new root scale enters the puppet's world scale, so the push rescales the camera node by
    /// the same ratio.
    /// </summary>
    public bool SetRootScale(Vector3 scale)
    {
        if (m_Scaler == null)
        {
            return false;
        }
        GetLastestCameraTransform();
        m_root.transform.localScale = scale;
        SetPuppetCameraTransformToCamera();
        return true;
    }
    /// <summary>
    /// Rig getters pull the camera pose first, so the value reflects where the camera is now rather
    /// than where the last push left it.
    /// </summary>
    public Vector3 GetRootEulerAngles(bool isLocal = false)
    {
        GetLastestCameraTransform();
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
        return default(Vector3);
    }
    public Vector3 GetRootPosition(bool isLocal = false)
    {
        GetLastestCameraTransform();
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
        return default(Vector3);
    }
    public Quaternion GetRootRotation(bool isLocal = false)
    {
        GetLastestCameraTransform();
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
        return default(Quaternion);
    }
    public Vector3 GetRootScale()
    {
        GetLastestCameraTransform();
        if (m_root != null)
        {
            return m_root.transform.localScale;
        }
        return default(Vector3);
    }
    public Vector3 GetVector3Rotator(bool isLocal = false)
    {
        GetLastestCameraTransform();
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
        return default(Vector3);
    }
    public Vector3 GetSlider(bool isLocal = false)
    {
        GetLastestCameraTransform();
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
        return default(Vector3);
    }
    public Quaternion GetQuaternionRotator(bool isLocal = false)
    {
        GetLastestCameraTransform();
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
        return default(Quaternion);
    }
    /// <summary>
    /// Returns the rotator's local scale, since the scaler is the rotator.
    /// </summary>
    public Vector3 GetScaler()
    {
        GetLastestCameraTransform();
        if (m_Scaler != null)
        {
            return m_Scaler.transform.localScale;
        }
        return default(Vector3);
    }
    /// <summary>
    /// Reactivates the camera GameObject deactivated by Hide; returns false when no camera is
    /// bound.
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
    /// <summary>
    /// 将Camera对象SR Root的localTransform赋值到CameraPuppet的localTransform
    /// </summary>
    public void GetLastestCameraTransform()
    {
        // Without a node to follow, the rig is left as it is and only a warning is logged.
        if (m_tansformNode == null)
        {
            Debug.LogWarning("相机位移节点为空，可能是相机被删除导致，请检查");
            return;
        }
        // The rotator takes the camera's world rotation, and the root is placed so that the
        // slider's local offset, laid along the rotator's axes, ends at the camera's position. For
        // example, with identity rotation, unit scales, the rotator at the root's origin and the
        // slider at (0, 0, 2), a camera at (0, 0, 10) puts the root at (0, 0, 8).
        m_rotator.transform.rotation = m_tansformNode.transform.rotation;
        //将最新相机相对于移动节点的偏移求出来
        m_root.transform.position = m_tansformNode.transform.position - Rotator.transform.right * Slider.transform.localPosition.x
                                                                    - Rotator.transform.up * Slider.transform.localPosition.y
                                                                    - Rotator.transform.forward * Slider.transform.localPosition.z;

        //暂时不同步这个属性，设定固定值
        m_CameraPuppet.transform.localPosition = Vector3.zero;
        // The puppet sits exactly on the slider with no rotation of its own, so its world pose is
        // the slider's.
        m_CameraPuppet.transform.localEulerAngles = Vector3.zero;

        // The puppet's local scale is the camera's world scale divided by the root and scaler
        // scales, per axis. Example: camera world scale 2, root 1 and scaler 0.5 give 4, so the
        // puppet's world scale is 1 × 0.5 × 4 = 2, matching the camera when the slider scale is 1
        // and the root has no parent.
        try
        {
            m_CameraPuppet.transform.localScale = new Vector3(m_tansformNode.transform.lossyScale.x / m_root.transform.localScale.x / m_Scaler.transform.localScale.x,
                                                               m_tansformNode.transform.lossyScale.y / m_root.transform.localScale.y / m_Scaler.transform.localScale.y,
                                                               m_tansformNode.transform.lossyScale.z / m_root.transform.localScale.z / m_Scaler.transform.localScale.z);

        }
        catch (System.Exception)
        {
            // If computing the scale throws, the puppet falls back to zero scale.
            m_CameraPuppet.transform.localScale = Vector3.zero;
        }

        // Baseline for the next push, which divides the puppet's world scale at that time by this
        // value.
        m_cameraPuppetScale = m_CameraPuppet.transform.lossyScale;
    }
    /// <summary>
    /// 将cameraPuppet的最新localTransform赋值到SR Root的localTransform上
    /// 可能会导致原点的偏移
    /// </summary>
    public void SetPuppetCameraTransformToCamera()
    {
        if (m_tansformNode == null)
        {
            Debug.LogWarning("相机位移节点为空，可能是相机被删除导致，请检查");
            return;
        }
        // Turns the stored baseline into a per-axis ratio. Example: a baseline of 2 and, after
        // SetScaler doubles the scaler, a puppet world scale of 4 give a ratio of 2.
        try
        {
            m_cameraPuppetScale = new Vector3(m_CameraPuppet.transform.lossyScale.x / m_cameraPuppetScale.x,
                                               m_CameraPuppet.transform.lossyScale.y / m_cameraPuppetScale.y,
                                               m_CameraPuppet.transform.lossyScale.z / m_cameraPuppetScale.z);

        }
        catch (System.Exception)
        {
            // On an exception the ratio becomes zero, and the finally block still applies it.
            m_cameraPuppetScale = Vector3.zero;
        }
        finally
        {
            // Runs whether or not the ratio step threw. The camera node takes the puppet's world
            // position and rotation, and its local scale is multiplied by the ratio, so a ratio of
            // 1 leaves it unchanged and a ratio of 2 doubles it.
            m_tansformNode.transform.position = m_CameraPuppet.transform.position;
            m_tansformNode.transform.eulerAngles = m_CameraPuppet.transform.eulerAngles;
            m_tansformNode.transform.localScale = new Vector3(m_tansformNode.transform.localScale.x * m_cameraPuppetScale.x,
                                                               m_tansformNode.transform.localScale.y * m_cameraPuppetScale.y,
                                                               m_tansformNode.transform.localScale.z * m_cameraPuppetScale.z);

        }
    }
    #endregion

    #region Members of the main-input contract this camera did not have yet (a desktop camera: no stereo, no tracker)
    public bool Is3DRenderingSupport { get { return false; } }
    /// <summary>
    /// Stereo values are read from and written to the bound camera; with no camera, reads return
    /// mono, none or zero and writes do nothing.
    /// </summary>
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
    /// <summary>
    /// No tracker binding and no per-frame work for a desktop camera.
    /// </summary>
    public void SetTrakerGameObject(GameObject obj) { }
    public void Update() { }
    #endregion
}
