/*
 * Builds an Oculus VR camera rig and exposes it as the main input device. Create subscribes to
 * headset mount events and loads the camera prefab from an asset bundle. The loaded rig is kept
 * across scene loads, its anchors are found by child name, OVR rig components are attached, and
 * the left then right controller prefabs load before the caller's callback runs. The rotator,
 * slider and scaler fields point into that hierarchy, and the getters and setters act on their
 * transforms, returning defaults or false when a node is null. Raycasters are created lazily on
 * the camera and cached per mode until Destroy tears everything down.
 */
using System;
using System.Collections.Generic;
using Autofac;
using SRInputDeviceLib;
using UnityEngine;

namespace MinoLixOculus
{
    /// <summary>
    /// 通用oculus输入
    /// </summary>
    [Autofac.Register(typeof(IMinoLixMainInput), "MinoLixOculusInput")]
    public class MinoLixOculusCamera : IMinoLixMainInput, IMinoLixPart
    {
        /// <summary>
        /// 输入资源加载器
        /// </summary>
        private ISRInputAssetLoader InputAssetLoader
        {
            // Resolves the loader from the Autofac container on first access only, keyed by
            // SRVLInputManager.GetcurrentAssetLoaderKey(), then caches it in inputAssetLoader. A
            // key that changes later is not picked up by this instance.
            get
            {
                if (inputAssetLoader == null)
                {
                    inputAssetLoader = DependencyInjection.Container.ResolveKeyed<ISRInputAssetLoader>(SRVLInputManager.GetcurrentAssetLoaderKey());
                }
                return inputAssetLoader;
            }
        }
        /// <summary>
        /// 根节点名
        /// </summary>
        const string ROOTNAME = "[SRCameraRoot]";
        private GameObject m_root;              // 根节点
        private GameObject m_Slider;            // 滑动点
        private GameObject m_rotator;           // 旋转点
        private GameObject m_Scaler;            // 缩放点
        private GameObject m_cameraObject;      // 摄像机节点
        private Camera m_culCamera;             // 摄像机
        private bool m_isInitFinish;            // 是否初始化完成
        private bool m_yAxisMoveIgnore;         // Y轴忽略滑动标志，清除z轴移动高度

        /// <summary>
        /// 获取相机根节点
        /// </summary>
        public GameObject Root
        {
            get
            {
                return m_root;
            }
            set
            {
                m_root = value;
            }
        }

        /// <summary>
        /// 获取位置
        /// </summary>
        public GameObject Slider
        {
            get
            {
                return m_Slider;
            }
            set
            {
                m_Slider = value;
            }
        }

        /// <summary>
        /// 获取角度
        /// </summary>
        public GameObject Rotator
        {
            get
            {
                return m_rotator;
            }
            set
            {
                m_rotator = value;
            }
        }

        /// <summary>
        /// 获取缩放比例
        /// </summary>
        public GameObject Scaler
        {
            get
            {
                return m_Scaler;
            }
            set
            {
                m_Scaler = value;
            }
        }

        /// <summary>
        /// 获取相机对象
        /// </summary>
        public GameObject CameraGameObject
        {
            get
            {
                return m_cameraObject;
            }
            set
            {
                m_cameraObject = value;
            }
        }

        /// <summary>
        /// 获取摄像机
        /// </summary>
        public Camera CameraComponent
        {
            get
            {
                return m_culCamera;
            }
            set
            {
                m_culCamera = value;
            }
        }

        public bool YAxisMoveIgnore
        {
            get
            {
                return m_yAxisMoveIgnore;
            }

            set
            {
                m_yAxisMoveIgnore = value;
            }
        }

        public bool IsHMDMount
        {
            get
            {
                return true;
            }
        }

        public bool IsInitFinish
        {
            get
            {
                return m_isInitFinish;
            }
        }

        /// <summary>
        /// This device has no puppet camera, so callers always get null here.
        /// </summary>
        public GameObject PuppetCamera
        {
            get
            {
                return null;
            }
        }

        public bool IsVRDeviceCameraSupport
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// 射线控制器容器
        /// </summary>
        private Dictionary<SRRaycastMode, ISRRaycaster> dicraycast = new Dictionary<SRRaycastMode, ISRRaycaster>();

        /// <summary>
        /// Returns the cached raycaster for the mode, or null if SetRaycasterEnable has not yet
        /// created it (for example because no camera was loaded) or if the factory's removal
        /// callback has dropped it.
        /// </summary>
        public ISRRaycaster Raycaster(SRRaycastMode raycastType)
        {
            if (dicraycast.ContainsKey(raycastType))
            {
                return dicraycast[raycastType];
            }
            return null;
        }

        public bool EnableRaycaster
        {
            get
            {
                return enableRaycaster;
            }
            // The flag is stored first so it survives a missing camera. SetRaycasterEnable returns
            // early until m_culCamera exists, and OnCameraLoadFinish reapplies the stored flag
            // once the rig is built.
            set
            {
                enableRaycaster = value;
                SetRaycasterEnable(value);
            }
        }

        public bool Is3DRenderingSupport
        {
            get { return false; }
        }

        public GameObject TrackingSpace { get; set; }
        public GameObject LeftEyeAnchor { get; set; }
        public GameObject CenterEyeAnchor { get; set; }
        public GameObject RightEyeAnchor { get; set; }
        public GameObject TrackerAnchor { get; set; }
        public static GameObject LeftHandAnchor { get; set; }
        public static GameObject RightHandAnchor { get; set; }
        public static GameObject LHand { get; set; }
        public static GameObject RHand { get; set; }
        private string rhandName = "RightControllerPf.assetbundle";
        private string lhandName = "LeftControllerPf.assetbundle";
        /// <summary>
        /// Turns raycasting on before any camera exists, so only the flag is recorded at this
        /// point. The raycasters are built later in OnCameraLoadFinish, and the callback here runs
        /// synchronously.
        /// </summary>
        public void InitSDK(Action<IMinoLixMainInput> OnDeviceInitFinish)
        {
            EnableRaycaster = true;
            if (OnDeviceInitFinish != null)
            {
                OnDeviceInitFinish.Invoke(this);
            }
        }
        /// <summary>
        /// m_isInitFinish comes from InitTreeStructure before the asynchronous load even starts, so
        /// IsInitFinish is true before the prefab is instantiated. The callback passed on to Create
        /// is what signals that the rig and controllers are in place.
        /// </summary>
        public bool Init(Action<IMinoLixMainInput> OnCreate3DInputModelFinish)
        {
            m_isInitFinish = InitTreeStructure();
            Create(OnCreate3DInputModelFinish);
            return m_isInitFinish;
        }
        /// <summary>
        /// 构建树状结构
        /// </summary>
        private bool InitTreeStructure()
        {
            return true;

        }

        /// <summary>
        /// Mount and DisMount are added to static OVRManager events and removed again in Destroy.
        /// Calling Create twice adds each handler twice, while Destroy removes only one copy.
        /// </summary>
        public void Create(Action<IMinoLixMainInput> OnCreate3DInputModelFinish)
        {
            bHMDMount = false;
            OVRManager.HMDMounted += Mount;
            OVRManager.HMDUnmounted += DisMount;
            CreateCameraByAssetboundle(OnCreate3DInputModelFinish);
        }
        #region 3D模型资源加载
        /// <summary>
        /// The bundle path is CameraAssetPath joined to CameraAssetName, and the same name is used
        /// as the asset name inside the bundle. The loaded object, which may be null, is forwarded
        /// together with the caller's action.
        /// </summary>
        private void CreateCameraByAssetboundle(Action<IMinoLixMainInput> action)
        {

            SRAssetBoundleLoader.Instance.LoadAssetBundleInStreamAsset<GameObject>(InputAssetLoader.CameraAssetPath + InputAssetLoader.CameraAssetName, InputAssetLoader.CameraAssetName, (go) =>
            {
                OnCameraLoadFinish(go, action);
            });

        }

        /// <summary>
        /// 根据OVRCameraRig模型来创建相机
        /// </summary>
        /// <param name="go"></param>
        private void OnCameraLoadFinish(GameObject go, Action<IMinoLixMainInput> action)
        {
            // A missing prefab returns here without invoking action, so the caller's completion
            // callback never fires.
            if (!go)
            {
                Debug.LogError("Error! MainCamera Prefab not found!");
                return;
            }
            GameObject obj = go;

            // The copy is renamed to ROOTNAME, which is what GetName later reports. It is also
            // marked DontDestroyOnLoad, so only Destroy removes it across scene changes.
            m_root = GameObject.Instantiate(obj);
            m_root.name = ROOTNAME;
            GameObject.DontDestroyOnLoad(m_root);
            if (m_root == null)
            {
                Debug.LogError("Error! VRCameraObj Instantiate fail!");
                return;
            }            

            //找到必要节点
            TrackingSpace = m_root.transform.Find("Rotater").gameObject;
            LeftEyeAnchor = TrackingSpace.transform.Find("Slider").transform.Find("LeftEyeAnchor").gameObject;
            CenterEyeAnchor = TrackingSpace.transform.Find("Slider").transform.Find("CenterEyeAnchor").gameObject;
            RightEyeAnchor = TrackingSpace.transform.Find("Slider").transform.Find("RightEyeAnchor").gameObject;
            TrackerAnchor = TrackingSpace.transform.Find("Slider").transform.Find("TrackerAnchor").gameObject;
            LeftHandAnchor = TrackingSpace.transform.Find("LeftHandAnchor").gameObject;
            RightHandAnchor = TrackingSpace.transform.Find("RightHandAnchor").gameObject;

            // The static tracking space name is set to the same Rotater node found above. This
            // happens before OVRCameraRig and OVRManager are attached to the root.
            OVRCameraRig.trackingSpaceName = "Rotater";
            m_root.AddComponent<OVRCameraRig>();
            m_root.AddComponent<OVRManager>();            

            //添加组件
            m_culCamera = CenterEyeAnchor.GetComponent<Camera>();
            if (m_culCamera == null)
            {
                Debug.LogError("Error! VRCameraObj Not Cintain Camera Component");
                return;
            }
            // Scaler aliases the Rotater node, so SetScaler and SetRotator act on the same
            // transform. Scaling it also scales the Slider, the eye anchors and the hand anchors
            // beneath it.
            m_rotator = m_root.transform.Find("Rotater").gameObject;
            m_Scaler = m_rotator;
            m_Slider = m_root.transform.Find("Rotater").transform.Find("Slider").gameObject;
            // m_cameraObject is the CenterEyeAnchor object. The direction getters, Show, Hide and
            // Destroy all use it.
            m_cameraObject = m_culCamera.gameObject;
            // Applies a flag stored earlier by InitSDK or EnableRaycaster, now that m_culCamera
            // exists.
            if (enableRaycaster)
            {
                SetRaycasterEnable(true);
            }

            SRHelper.Reset(m_culCamera.gameObject);

            // The controllers load one after another: the right bundle is requested only inside
            // the left bundle's callback. action is invoked after the right one finishes even if
            // either prefab was missing, because the hand handlers only log and return.
            SRAssetBoundleLoader.Instance.LoadAssetBundleInStreamAsset<GameObject>(InputAssetLoader.CameraAssetPath + lhandName, lhandName, (lhandgo) =>
            {
                OnLHandLoadFinish(lhandgo);

                SRAssetBoundleLoader.Instance.LoadAssetBundleInStreamAsset<GameObject>(InputAssetLoader.CameraAssetPath + rhandName, rhandName, (rhandgo) =>
                {
                    OnRHandLoadFinish(rhandgo);
                    action?.Invoke(this);
                });
            });
        }
        /// <summary>
        /// The right controller is parented to RightHandAnchor at zero local offset and identity
        /// rotation, so it follows the tracked anchor exactly. RHand is static, so a second
        /// instance overwrites the shared reference.
        /// </summary>
        private void OnRHandLoadFinish(GameObject go)
        {
            if (!go)
            {
                Debug.LogError("Error! shoubing_R Prefab not found!");
                return;
            }
            RHand = GameObject.Instantiate(go);
            if (RHand != null)
            {
                RHand.transform.parent = RightHandAnchor.transform;
                RHand.transform.localPosition = Vector3.zero;
                RHand.transform.localRotation = Quaternion.identity;
            }
        }
        /// <summary>
        /// Mirrors OnRHandLoadFinish for the left controller under LeftHandAnchor. LHand is static
        /// and shared across instances, and the last load wins.
        /// </summary>
        private void OnLHandLoadFinish(GameObject go)
        {
            if (!go)
            {
                Debug.LogError("Error! shoubing_L Prefab not found!");
                return;
            }
            LHand = GameObject.Instantiate(go);
            if (LHand != null)
            {
                LHand.transform.parent = LeftHandAnchor.transform;
                LHand.transform.localPosition = Vector3.zero;
                LHand.transform.localRotation = Quaternion.identity;
            }
        }
        #endregion
        /// <summary>
        /// The camera object is destroyed immediately first, whatever isImmediate says and even
        /// when m_root is null. In that null case the method returns false before raycasters are
        /// cleared, events are unsubscribed or the device is removed. The removal key matches the
        /// name in the Register attribute.
        /// </summary>
        public bool Destroy(bool isImmediate = false)
        {
            GameObject.DestroyImmediate(m_cameraObject);
            if (m_root == null)
            {
                return false;
            }
            if (isImmediate)
            {
                GameObject.DestroyImmediate(m_root);
            }
            else
            {
                GameObject.Destroy(m_root);
            }
            m_root = null;
            m_Slider = null;
            m_rotator = null;
            m_Scaler = null;
            m_cameraObject = null;
            m_culCamera = null;
            dicraycast.Clear();

            OVRManager.HMDMounted -= Mount;
            OVRManager.HMDUnmounted -= DisMount;

            SRVLInputManager.RemoveDevice("MinoLixOculusInput");
            return true;
        }

        /// <summary>
        /// Each direction getter returns the zero vector when there is no camera object, which
        /// callers cannot tell apart from a real direction by length alone.
        /// </summary>
        public Vector3 GetForwardDir()
        {
            if (m_cameraObject != null)
            {
                return m_cameraObject.transform.forward;
            }
            return new Vector3();
        }

        public Vector3 GetUpDir()
        {
            if (m_cameraObject != null)
            {
                return m_cameraObject.transform.up;
            }
            return new Vector3();
        }

        public Vector3 GetRightDir()
        {
            if (m_cameraObject != null)
            {
                return m_cameraObject.transform.right;
            }
            return new Vector3();
        }
        /// <summary>
        /// 获取相机名称
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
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
        /// <summary>
        /// 获得相机欧拉角
        /// </summary>
        /// <returns></returns>
        public Vector3 GetRootEulerAngles(bool isLocal = false)
        {
            if (m_root != null)
            {
                if (!isLocal)
                {
                    return m_root.transform.eulerAngles;
                }
                return m_root.transform.localEulerAngles;
            }
            return new Vector3();
        }

        /// <summary>
        /// 获得相机世界坐标或局部坐标
        /// </summary>
        /// <returns></returns>
        public Vector3 GetRootPosition(bool isLocal = false)
        {
            if (m_root != null)
            {
                if (!isLocal)
                {
                    return m_root.transform.position;
                }
                return m_root.transform.localPosition;
            }
            return new Vector3();
        }
        /// <summary>
        /// 获得相机四元数
        /// </summary>
        /// <returns></returns>
        public Quaternion GetRootRotation(bool isLocal = false)
        {
            if (m_root != null)
            {
                if (isLocal)
                {
                    return m_root.transform.localRotation;
                }
                return m_root.transform.rotation;
            }
            return new Quaternion();
        }
        /// <summary>
        /// 获得相机缩放比例
        /// </summary>
        /// <returns></returns>
        public Vector3 GetRootScale()
        {
            if (m_root != null)
            {
                return m_root.transform.localScale;
            }
            return new Vector3();
        }
        /// <summary>
        /// 获取相机角度
        /// </summary>
        /// <param name="isLocal"></param>
        /// <returns></returns>
        public Vector3 GetVector3Rotator(bool isLocal = false)
        {
            if (m_Slider != null)
            {
                if (!isLocal)
                {
                    return m_rotator.transform.eulerAngles;
                }
                return m_rotator.transform.localEulerAngles;
            }
            return new Vector3();
        }

        /// <summary>
        /// 获取相机位置
        /// </summary>
        /// <param name="isLocal"></param>
        /// <returns></returns>
        public Vector3 GetSlider(bool isLocal = false)
        {
            if (m_Slider != null)
            {
                if (!isLocal)
                {
                    return m_Slider.transform.position;
                }
                return m_Slider.transform.localPosition;
            }
            return new Vector3();
        }

        /// <summary>
        /// 获取相机角度（以四元组形式）
        /// </summary>
        /// <param name="isLocal"></param>
        /// <returns></returns>
        public Quaternion GetQuaternionRotator(bool isLocal = false)
        {
            if (m_rotator != null)
            {
                if (isLocal)
                {
                    return m_rotator.transform.localRotation;
                }
                return m_rotator.transform.rotation;
            }
            return new Quaternion();
        }
        /// <summary>
        /// 获取缩放比例
        /// </summary>
        /// <returns></returns>
        public Vector3 GetScaler()
        {
            if (m_Scaler != null)
            {
                return m_Scaler.transform.localScale;
            }
            return new Vector3();
        }
        /// <summary>
        /// 设置锚定节点(暂时无用接口，只做保留),恢复自动跟随系统旋转
        /// </summary>
        /// <param name="node"></param>
        public void SetTransformNode(Transform node)
        {

        }
        /// <summary>
        /// 设置相机
        /// </summary>
        /// <param name="cameraObject"></param>
        /// <param name="callback"></param>
        /// <param name="isTransformNode"></param>
        /// <returns></returns>
        public bool SetCamera(GameObject cameraObject, Action<bool> callback = null, bool isTransformNode = true)
        {
            if (cameraObject == null)
            {
                if (callback != null)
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
                if (callback != null)
                {
                    callback(false);
                }
                return false;
            }
            m_cameraObject = m_culCamera.gameObject;
            EnableRaycaster = true;
            if (callback != null)
            {
                callback(true);
            }
            return true;
        }

        /// <summary>
        /// 显示相机
        /// </summary>
        /// <returns></returns>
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
        /// 隐藏相机
        /// </summary>
        /// <returns></returns>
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
        /// 设置旋转点角度
        /// </summary>
        /// <param name="angle"></param>
        /// <param name="isLocal"></param>
        /// <returns></returns>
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
        /// <summary>
        /// 设置滑动点位置
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="isLocal"></param>
        /// <returns></returns>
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
        /// 移动滑动点位置（相当于Unity的Transform类里的Translate）
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="isLocal"></param>
        /// <returns></returns>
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
        /// <summary>
        /// 设置旋转点角度
        /// </summary>
        /// <param name="rotation"></param>
        /// <param name="isLocal"></param>
        /// <returns></returns>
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
        /// 设置缩放点比例
        /// </summary>
        /// <param name="scale"></param>
        /// <returns></returns>
        public bool SetScaler(Vector3 scale)
        {
            if (m_Scaler == null)
            {
                return false;
            }
            m_Scaler.transform.localScale = scale;
            return true;
        }
        /// <summary>
        /// 设置相机位置
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="isLocal"></param>
        /// <returns></returns>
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
        /// <summary>
        /// 移动相机位置（相当于Unity的Transform类里的Translate）
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="isLocal"></param>
        /// <returns></returns>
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
        /// <summary>
        /// 设置相机角度
        /// </summary>
        /// <param name="rotation"></param>
        /// <param name="isLocal"></param>
        /// <returns></returns>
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

        /// <summary>
        /// 设置相机缩放比例
        /// </summary>
        /// <param name="scale"></param>
        /// <returns></returns>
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
        /// 设置相机看向世界坐标
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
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
        /// 设置相机看向GameObject的坐标
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public bool LookAt(GameObject obj)
        {
            if (obj == null || m_rotator == null)
            {
                return false;
            }
            m_rotator.transform.LookAt(obj.transform.position);
            return true;
        }

        public void SetTrakerType(ETrakerType type)
        {
        }

        public void SetTrakerGameObject(GameObject obj)
        {
        }

        public void Update()
        {
        }

        /// <summary>
        /// 输入资源加载器提供对象
        /// </summary>
        private ISRInputAssetLoader inputAssetLoader;
        /// <summary>
        /// 是否启用射线检测
        /// </summary>
        private bool enableRaycaster;

        /// <summary>
        /// is VR立体渲染模式(2.0版本不用支持平面模式了)
        /// </summary>
		public bool StereoEnabled
        {
            get
            {
                if (m_culCamera == null)
                {
                    return false;
                }
                return m_culCamera.stereoEnabled;
            }
        }

        /// <summary>
        /// 切换左右眼
        /// </summary>
        public Camera.MonoOrStereoscopicEye stereoActiveEye
        {
            get
            {
                if (m_culCamera == null)
                {
                    return Camera.MonoOrStereoscopicEye.Mono;
                }
                return m_culCamera.stereoActiveEye;
            }
        }

        /// <summary>
        /// 获取摄像机立体聚合度
        /// </summary>
        /// <returns></returns>
        public float GetStereoConvergence()
        {
            if (m_culCamera == null)
            {
                return 0;
            }
            return m_culCamera.stereoConvergence;
        }

        /// <summary>
        /// 获取摄像机焦点间隔
        /// </summary>
        /// <returns></returns>
        public float GetStereoSeparation()
        {
            if (m_culCamera == null)
            {
                return 0;
            }
            return m_culCamera.stereoSeparation;
        }

        /// <summary>
        /// 摄像机立体目标眼
        /// </summary>
        /// <returns></returns>
        public StereoTargetEyeMask GetStereoTargetEye()
        {
            if (m_culCamera == null)
            {
                return StereoTargetEyeMask.None;
            }
            return m_culCamera.stereoTargetEye;
        }

        /// <summary>
        /// 设置摄像机立体聚合度
        /// </summary>
        /// <returns></returns>
        public void SetStereoConvergence(float data)
        {
            if (m_culCamera == null)
            {
                return;
            }
            m_culCamera.stereoConvergence = data;
        }

        /// <summary>
        /// 设置摄像机立体焦点间隔
        /// </summary>
        /// <returns></returns>
        public void SetStereoSeparation(float data)
        {
            if (m_culCamera == null)
            {
                return;
            }
            m_culCamera.stereoSeparation = data;
        }

        /// <summary>
        /// 摄像机设置立体目标眼
        /// </summary>
        /// <returns></returns>
        public void SetStereoTargetEye(StereoTargetEyeMask eyeMask)
        {
            if (m_culCamera == null)
            {
                return;
            }
            m_culCamera.stereoTargetEye = eyeMask;
        }
        /// <summary>
        /// 是否启用射线检测的设置
        /// </summary>
        /// <param name="enable"></param>
        private void SetRaycasterEnable(bool enable)
        {
            if (m_culCamera == null)
            {
                return;
            }
            if (!dicraycast.ContainsKey(SRRaycastMode.Single))
            {
                dicraycast[SRRaycastMode.Single] = SRRaycasterFactory.createRay(SRRaycastMode.Single, m_culCamera.gameObject, () =>
                {
                    dicraycast.Remove(SRRaycastMode.Single);
                });
                dicraycast[SRRaycastMode.Single].Init();
                dicraycast[SRRaycastMode.Single].raycastMethodContainer.Add(SRRaycastMethodMode.UGUI);
                dicraycast[SRRaycastMode.Single].raycastMethodContainer.Add(SRRaycastMethodMode._3DGeometry);

            }
            dicraycast[SRRaycastMode.Single].enabled = enable;
            //双射线模式
            if (!(dicraycast.ContainsKey(SRRaycastMode.Doublestrike2D)))
            {
                dicraycast[SRRaycastMode.Doublestrike2D] = SRRaycasterFactory.createRay(SRRaycastMode.Doublestrike2D, m_culCamera.gameObject, () =>
                {
                    dicraycast.Remove(SRRaycastMode.Doublestrike2D);
                });
                dicraycast[SRRaycastMode.Doublestrike2D].Init();
                dicraycast[SRRaycastMode.Doublestrike2D].raycastMethodContainer.Add(SRRaycastMethodMode.Scene2D);

            }
            dicraycast[SRRaycastMode.Doublestrike2D].enabled = enable;


        }

        /// <summary>
        /// The listener is told that the headset is on before bHMDMount is updated. A listener
        /// reading state during the call therefore still sees the old flag.
        /// </summary>
        void Mount()
        {
            if (MinoLixInputListener.OnHelmetState != null)
            {
                MinoLixInputListener.OnHelmetState(true);
            }
            bHMDMount = true;
        }

        /// <summary>
        /// The counterpart of Mount: it reports false to the listener, then clears bHMDMount.
        /// </summary>
        void DisMount()
        {
            if (MinoLixInputListener.OnHelmetState != null)
            {
                MinoLixInputListener.OnHelmetState(false);
            }
            bHMDMount = false;
        }

        private bool bHMDMount;
    }

    /// <summary>
    /// Plain holder that pairs a VLKeyCode with a string and a DeviceOVRInput. The constructor
    /// stores all three as given.
    /// </summary>
    public class OcclusKeyCodeInfo
    {
        public VLKeyCode vkeycode;
        public string skeycode;
        public DeviceOVRInput ovr;

        public OcclusKeyCodeInfo(VLKeyCode vkeycode, string skeycode, DeviceOVRInput ovr)
        {
            this.vkeycode = vkeycode;
            this.skeycode = skeycode;
            this.ovr = ovr;
        }
    }

}
