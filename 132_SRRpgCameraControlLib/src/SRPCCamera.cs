/*
 * Drives a Unity camera through a chain of transform nodes: root, Scaler, Rotator, Slider and a
 * puppet node at the end. Init first finds or builds that chain, then binds Camera.main or creates
 * a camera. Every setter follows one order: GetLastestCameraTransform pulls the camera's current
 * pose back into the chain, one node is changed, and SetPuppetCameraTransformToCamera copies the
 * puppet's world pose and scale change onto the camera. Pulling first lets other code move the
 * camera between calls, and _cameraPuppetScale carries the puppet's scale from the pull to the
 * push.
 */
using Autofac;
using System;
using UnityEngine;

namespace SRRpgCameraControlLib
{
    /// <summary>
    /// 桌面3D相机
    /// </summary>
    [Register(typeof(ISRCameraMainInput), "SRNewPCCamera")]
    public class SRPCCamera : ISRCameraMainInput
    {
        /// <summary>
        /// GameObject.Find looks these names up among active objects, so nodes already in the scene
        /// under these names are reused instead of rebuilt.
        /// </summary>
        const string ROOTNAME = "[SRCameraRoot]";
        const string ROTATERNAME = "SRCameraRotator";
        const string SLIDERNAME = "SRCameraSlider";
        const string SCALERNAME = "SRCameraScaler";
        const string CAMERAPUPPETNAME = "SRPCCameraPuppet";

        /// <summary>
        /// 根节点
        /// </summary>
        GameObject _root;
        /// <summary>
        /// 罗盘节点
        /// </summary>
        GameObject _rotator;
        /// <summary>
        /// 滑块节点
        /// </summary>
        GameObject _Slider;
        /// <summary>
        /// 缩放节点
        /// </summary>
        GameObject _Scaler;
        /// <summary>
        /// 同步节点
        /// </summary>
        GameObject _CameraPuppet;
        /// <summary>
        /// Holds the puppet's lossy scale captured by GetLastestCameraTransform, then
        /// SetPuppetCameraTransformToCamera overwrites it with the scale ratio, so every push needs
        /// a fresh pull before it.
        /// </summary>
        Vector3 _cameraPuppetScale;

        /// <summary>
        /// 相机本身挂载对象节点
        /// </summary>
        GameObject _cameraRoot;
        /// <summary>
        /// 完整相机节点
        /// </summary>
        GameObject _cameraObject;
        /// <summary>
        /// 相机组件
        /// </summary>
        Camera _culCamera;
        /// <summary>
        /// 3D相机的同步节点
        /// </summary>
        Transform _tansformNode;
        /// <summary>
        /// 初始化结果
        /// </summary>
        bool _isInitFinish = false;
        /// <summary>
        /// 是否创建相机
        /// </summary>
        bool selfCreateCamera = false;

        /// <summary>
        /// 所在的节点
        /// </summary>
        public GameObject Root => _root;
        /// <summary>
        /// 罗盘节点
        /// </summary>
        public GameObject Rotator => _rotator;
        /// <summary>
        /// 滑块节点
        /// </summary>
        public GameObject Slider => _Slider;
        /// <summary>
        /// 缩放节点
        /// </summary>
        public GameObject Scaler => _Scaler;
        /// <summary>
        /// 同步节点
        /// </summary>
        public GameObject PuppetCamera => _CameraPuppet;
        /// <summary>
        /// 相机对象
        /// </summary>
        public GameObject CameraGameObject => _cameraObject;
        /// <summary>
        /// 相机组件
        /// </summary>
        public Camera CameraComponent => _culCamera;
        /// <summary>
        /// 初始化是否成功
        /// </summary>
        public bool IsInitFinish => _isInitFinish;
        /// <summary>
        /// 是否适配HMD
        /// </summary>
        public bool IsHMDMount => true;
        /// <summary>
        /// 是否适配VR设备相机
        /// </summary>
        public bool IsVRDeviceCameraSupport => false;

        /// <summary>
        /// 获取节点名
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool GetName(out string name)
        {
            // name stays null and the result is false until InitTreeStructure has set the root.
            name = null;

            if (_root == null)
            {
                return false;
            }

            name = _root.name;
            return true;
        }

        /// <summary>
        /// 把显示关闭
        /// </summary>
        /// <returns></returns>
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
        /// 销毁节点
        /// </summary>
        /// <param name="isImmediate">是否立即执行</param>
        /// <returns></returns>
        public bool Destroy(bool isImmediate = false)
        {
            // Returns false once the camera reference is gone, so a second call does nothing.
            if (_cameraObject == null)
            {
                return false;
            }

            // Only a camera this class created is destroyed; a camera taken from the scene or
            // passed to SetCamera is just released. The chain nodes are not destroyed, and
            // clearing _root lets InitTreeStructure find or rebuild them on the next Init.
            if (selfCreateCamera)
            {
                if (isImmediate)
                {
                    GameObject.DestroyImmediate(_cameraObject);
                }
                else
                {
                    GameObject.Destroy(_cameraObject);
                }
            }

            _root = null;
            _rotator = null;
            _Slider = null;
            _tansformNode = null;
            _cameraObject = null;
            return true;
        }

        /// <summary>
        /// 获取朝向方向
        /// </summary>
        /// <returns></returns>
        public Vector3 GetForwardDir()
        {
            // These direction getters read the Rotator without syncing from the camera first, so
            // they can lag behind a camera moved since the last sync. With no Rotator they return
            // the zero vector.
            if (_rotator != null)
            {
                return _rotator.transform.forward;
            }

            return new Vector3();
        }

        /// <summary>
        /// 获取右朝向方向
        /// </summary>
        /// <returns></returns>
        public Vector3 GetRightDir()
        {
            if (_rotator != null)
            {
                return _rotator.transform.right;
            }

            return new Vector3();
        }

        /// <summary>
        /// 获取上朝向方向
        /// </summary>
        /// <returns></returns>
        public Vector3 GetUpDir()
        {
            if (_rotator != null)
            {
                return _rotator.transform.up;
            }

            return new Vector3();
        }

        /// <summary>
        /// 创建相机
        /// </summary>
        /// <param name="OnCreate3DInputModelFinish"></param>
        public void Create(Action<ISRCameraMainInput> OnCreate3DInputModelFinish)
        {
            // Prefers the scene's main camera. Only when there is none does it build a camera, tag
            // it MainCamera so later Camera.main lookups find it, and mark it as self-created for
            // Destroy.
            var culCameraObject = Camera.main?.gameObject;
            if (culCameraObject == null)
            {
                //指定创建相机对象
                selfCreateCamera = true;

                culCameraObject = new GameObject("Main Camera");
                _culCamera = culCameraObject.AddComponent<Camera>();
                culCameraObject.AddComponent<GUILayer>();
                culCameraObject.AddComponent<FlareLayer>();
                culCameraObject.AddComponent<AudioListener>();
                culCameraObject.tag = "MainCamera";
            }
            else
            {
                selfCreateCamera = false;

                _culCamera = Camera.main;
            }

            // The camera's own transform becomes the sync node, so later pushes move this camera
            // directly.
            _tansformNode = _culCamera.transform;
            _cameraObject = _culCamera.gameObject;

            if (OnCreate3DInputModelFinish != null)
            {
                OnCreate3DInputModelFinish(this);
            }
            return;
        }

        /// <summary>
        /// 初始化必要的信息
        /// </summary>
        /// <param name="OnCreate3DInputModelFinish">初始化完成回调</param>
        /// <returns></returns>
        public bool Init(Action<ISRCameraMainInput> OnCreate3DInputModelFinish)
        {
            // InitTreeStructure returns false when the root already exists, yet Create still runs,
            // so a repeated Init rebinds the camera and reports false.
            _isInitFinish = InitTreeStructure();

            Create(OnCreate3DInputModelFinish);
            return _isInitFinish;
        }

        public void InitSDK(Action<ISRCameraMainInput> OnDeviceInitFinish)
        {
            //没有InitBaseData的过程
            if (OnDeviceInitFinish != null)
            {
                // No device setup happens here; the callback fires at once with this instance.
                OnDeviceInitFinish(this);
            }
        }

        bool InitTreeStructure()
        {
            if (_root != null)
            {
                return false;
            }

            //位置节点
            _root = GameObject.Find(ROOTNAME);
            // A fresh root is unparented and survives scene loads. Each new node is parented to
            // the previous one with worldPositionStays false, giving the order root, Scaler,
            // Rotator, Slider, puppet.
            if (_root == null)
            {
                _root = new GameObject(ROOTNAME);
                _root.transform.SetParent(null, false);
                GameObject.DontDestroyOnLoad(_root);
            }

            //缩放节点
            _Scaler = GameObject.Find(SCALERNAME);
            if (_Scaler == null)
            {
                _Scaler = new GameObject(SCALERNAME);
                _Scaler.transform.SetParent(_root.transform, false);
            }

            // The Scaler, Rotator and puppet are passed to SRHelper.Reset, but the root and Slider
            // are not. The Slider's local offset therefore survives a re-init, and the sync math
            // treats that offset as the camera's offset from the pivot.
            SRHelper.Reset(_Scaler);

            _rotator = GameObject.Find(ROTATERNAME);
            if (_rotator == null)
            {
                _rotator = new GameObject(ROTATERNAME);
                _rotator.transform.SetParent(_Scaler.transform, false);
            }

            SRHelper.Reset(_rotator);

            _Slider = GameObject.Find(SLIDERNAME);
            if (_Slider == null)
            {
                _Slider = new GameObject(SLIDERNAME);
                _Slider.transform.SetParent(_rotator.transform, false);
            }

            _CameraPuppet = GameObject.Find(CAMERAPUPPETNAME);
            if (_CameraPuppet == null)
            {
                _CameraPuppet = new GameObject(CAMERAPUPPETNAME);
                _CameraPuppet.transform.SetParent(_Slider.transform, false);
            }

            SRHelper.Reset(_CameraPuppet);

            return true;
        }
        #region HMD校正类

        /// <summary>
        /// 相机面向某一个特定位置，位置仍是世界坐标
        /// </summary>
        /// <param name="target"></param>
        public bool LookAt(Vector3 target)
        {
            if (_rotator == null)
            {
                return false;
            }

            // Syncing first places the Rotator at the pivot behind the camera. LookAt then turns
            // that pivot toward the target, and the camera, carried on the Slider offset, swings
            // around it. With a Slider offset of (0, 0, -5), the camera ends 5 units behind the
            // pivot, on the far side from the target.
            GetLastestCameraTransform();

            _rotator.transform.LookAt(target);

            SetPuppetCameraTransformToCamera();
            return true;
        }

        /// <summary>
        /// 相机面向某一个特定游戏对象
        /// </summary>
        /// <param name="obj"></param>
        public bool LookAt(GameObject obj)
        {
            // Works like the position overload, aimed at the object's current world position; a
            // null object returns false without touching the camera.
            if (obj == null || _rotator == null)
            {
                return false;
            }

            GetLastestCameraTransform();

            _rotator.transform.LookAt((obj.transform.position));

            SetPuppetCameraTransformToCamera();
            return true;
        }

        #endregion

        /// <summary>
        /// 设置相机的信息节点
        /// </summary>
        /// <param name="node"></param>
        public void SetTransformNode(Transform node)
        {
            // Swapping the node resyncs the chain from it at once, and every later push writes to
            // this node instead of the camera found by Create.
            _tansformNode = node;

            GetLastestCameraTransform();
        }

        /// <summary>
        /// 相机对象已存在的，可以进行功能扩展
        /// </summary>
        /// <param name="cameraObject"></param>
        /// <param name="callback"></param>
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

            if (cameraObject != _cameraObject)
            {
                // The previous camera is destroyed immediately only if it was self-created and an
                // earlier call had also stored it as _cameraRoot. Switching to any other object
                // clears selfCreateCamera, so Destroy will no longer remove the old camera or the
                // new one.
                if (selfCreateCamera && _cameraRoot != null && _cameraRoot == _cameraObject)
                {
                    GameObject.DestroyImmediate(_cameraRoot);
                }
                selfCreateCamera = false;
            }

            _cameraRoot = cameraObject;
            // The Camera may sit on the object or on a child. _cameraObject becomes whichever
            // object holds it, while _cameraRoot keeps the object passed in.
            _culCamera = cameraObject.GetComponent<Camera>();
            if (_culCamera == null)
            {
                _culCamera = cameraObject.GetComponentInChildren<Camera>();
            }

            if (_culCamera == null)
            {
                if (callback != null)
                {
                    callback(false);
                }
                return false;
            }

            // With isTransformNode false the previous sync node stays, so the chain keeps driving
            // that node rather than the new camera.
            if (isTransformNode)
            {
                _tansformNode = _culCamera.transform;
            }

            _cameraObject = _culCamera.gameObject;

            if (callback != null)
            {
                callback(true);
            }
            return true;
        }
        #region 节点通用功能
        /// <summary>
        /// 设置相机的旋转
        /// </summary>
        /// <param name="angle"></param>
        /// <param name="isLocal"></param>
        /// <returns></returns>
        public bool SetRotator(Vector3 angle, bool isLocal = false)
        {
            if (_rotator == null)
            {
                return false;
            }

            GetLastestCameraTransform();
            // isLocal chooses between angles relative to the Rotator's parent and world angles.
            if (isLocal)
            {
                _rotator.transform.localEulerAngles = angle;
            }
            else
            {
                _rotator.transform.eulerAngles = angle;
            }

            SetPuppetCameraTransformToCamera();
            return true;
        }

        /// <summary>
        /// 设置相机的位置
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="isLocal"></param>
        /// <returns></returns>
        public bool SetSlider(Vector3 pos, bool isLocal = false)
        {
            if (_Slider == null)
            {
                return false;
            }

            // The pull keeps the root at the pivot, so moving the Slider changes the camera's
            // offset from that pivot. The new offset persists because later pulls read the
            // Slider's local position.
            GetLastestCameraTransform();
            if (isLocal)
            {
                _Slider.transform.localPosition = pos;
            }
            else
            {
                _Slider.transform.position = pos;
            }

            SetPuppetCameraTransformToCamera();
            return true;
        }

        /// <summary>
        /// 平移位置
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="isLocal"></param>
        /// <returns></returns>
        public bool TranslateSlider(Vector3 pos, bool isLocal = false)
        {
            if (_Slider == null)
            {
                return false;
            }

            GetLastestCameraTransform();
            // Space.Self moves along the Slider's own axes, which match the Rotator's when the
            // Slider has no local rotation; Space.World uses world axes.
            if (isLocal)
            {
                _Slider.transform.Translate(pos, Space.Self);
            }
            else
            {
                _Slider.transform.Translate(pos, Space.World);
            }

            SetPuppetCameraTransformToCamera();
            return true;
        }

        /// <summary>
        /// 设置相机的旋转
        /// </summary>
        /// <param name="rotation"></param>
        /// <param name="isLocal"></param>
        /// <returns></returns>
        public bool SetRotator(Quaternion rotation, bool isLocal = false)
        {
            if (_rotator == null)
            {
                return false;
            }

            GetLastestCameraTransform();
            if (isLocal)
            {
                _rotator.transform.localRotation = rotation;
            }
            else
            {
                _rotator.transform.rotation = rotation;
            }

            SetPuppetCameraTransformToCamera();
            return true;
        }

        /// <summary>
        /// 设置缩放
        /// </summary>
        /// <param name="scale"></param>
        /// <returns></returns>
        public bool SetScaler(Vector3 scale)
        {
            if (_Scaler == null)
            {
                return false;
            }

            GetLastestCameraTransform();
            // Scaling the Scaler also scales the puppet. The push divides the new puppet lossy
            // scale by the one captured in the pull and multiplies the camera's local scale by
            // that ratio. Going from a Scaler scale of 1 to 2 with a captured puppet scale of (1,
            // 1, 1) doubles the camera's local scale, for example from (1, 1, 1) to (2, 2, 2).
            _Scaler.transform.localScale = scale;

            SetPuppetCameraTransformToCamera();
            return true;
        }
        #endregion

        #region 模块通用功能

        /// <summary>
        /// 假如是用root挂载相机，可以使用模块
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="isLocal"></param>
        /// <returns></returns>
        public bool SetRootPosition(Vector3 pos, bool isLocal = false)
        {
            if (_root == null)
            {
                return false;
            }

            // Moving the root carries the whole chain, so the camera is displaced by the same
            // amount as the root.
            GetLastestCameraTransform();
            if (isLocal)
            {
                _root.transform.localPosition = pos;
            }
            else
            {
                _root.transform.position = pos;
            }

            SetPuppetCameraTransformToCamera();
            return true;
        }

        /// <summary>
        /// 平移整个节点
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="isLocal"></param>
        /// <returns></returns>
        public bool TranslateRoot(Vector3 pos, bool isLocal = false)
        {
            if (_root == null)
            {
                return false;
            }

            GetLastestCameraTransform();
            if (isLocal)
            {
                _root.transform.Translate(pos, Space.Self);
            }
            else
            {
                _root.transform.Translate(pos, Space.World);
            }

            SetPuppetCameraTransformToCamera();
            return true;
        }

        /// <summary>
        /// 假如是用root挂载相机，可以使用模块
        /// </summary>
        /// <param name="rotation"></param>
        /// <param name="isLocal"></param>
        /// <returns></returns>
        public bool SetRootRotation(Quaternion rotation, bool isLocal = false)
        {
            if (_root == null)
            {
                return false;
            }

            GetLastestCameraTransform();
            // Rotating the root turns every child about the root's origin, which the pull has
            // placed at the pivot. The camera therefore both orbits the pivot and turns its facing
            // by the same rotation.
            if (isLocal)
            {
                _root.transform.localRotation = rotation;
            }
            else
            {
                _root.transform.rotation = rotation;
            }

            SetPuppetCameraTransformToCamera();
            return true;
        }

        /// <summary>
        /// 假如是用root挂载相机，可以使用模块
        /// </summary>
        /// <param name="angle"></param>
        /// <param name="isLocal"></param>
        /// <returns></returns>
        public bool SetRootEulerAngles(Vector3 angle, bool isLocal = false)
        {
            if (_root == null)
            {
                return false;
            }

            GetLastestCameraTransform();
            if (isLocal)
            {
                _root.transform.localEulerAngles = angle;
            }
            else
            {
                _root.transform.eulerAngles = angle;
            }

            SetPuppetCameraTransformToCamera();
            return true;
        }

        /// <summary>
        /// 假如是用root挂载相机，可以使用模块
        /// </summary>
        /// <param name="scale"></param>
        /// <returns></returns>
        public bool SetRootScale(Vector3 scale)
        {
            if (_Scaler == null)
            {
                return false;
            }

            GetLastestCameraTransform();
            _root.transform.localScale = scale;

            SetPuppetCameraTransformToCamera();
            return true;
        }

        /// <summary>
        /// 获取root的方向
        /// </summary>
        /// <param name="isLocal"></param>
        /// <returns></returns>
        public Vector3 GetRootEulerAngles(bool isLocal = false)
        {
            // These root getters sync from the camera first, so the values reflect where the
            // camera is now. They return the zero vector or zero quaternion when the root is
            // missing.
            GetLastestCameraTransform();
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

            return new Vector3();
        }

        /// <summary>
        /// 获取root的位置
        /// </summary>
        /// <param name="isLocal"></param>
        /// <returns></returns>
        public Vector3 GetRootPosition(bool isLocal = false)
        {
            GetLastestCameraTransform();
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

            return new Vector3();
        }

        /// <summary>
        /// 获取root的旋转
        /// </summary>
        /// <param name="isLocal"></param>
        /// <returns></returns>
        public Quaternion GetRootRotation(bool isLocal = false)
        {
            GetLastestCameraTransform();
            if (_root != null)
            {
                if (!isLocal)
                {
                    return _root.transform.rotation;
                }
                else
                {
                    return _root.transform.localRotation;
                }
            }

            // new Quaternion() is all zeros, not Quaternion.identity, so callers can tell a
            // missing root from a real rotation.
            return new Quaternion();
        }

        /// <summary>
        /// 获取root的缩放
        /// </summary>
        /// <returns></returns>
        public Vector3 GetRootScale()
        {
            GetLastestCameraTransform();
            if (_root != null)
            {
                return _root.transform.localScale;
            }

            return new Vector3();
        }
        #endregion
        #region 部件功能

        /// <summary>
        /// 返回罗盘的欧拉
        /// </summary>
        /// <param name="isLocal"></param>
        /// <returns></returns>
        public Vector3 GetVector3Rotator(bool isLocal = false)
        {
            GetLastestCameraTransform();
            if (_Slider != null)
            {
                if (!isLocal)
                {
                    return _rotator.transform.eulerAngles;
                }
                else
                {
                    return _rotator.transform.localEulerAngles;
                }
            }

            return new Vector3();
        }

        /// <summary>
        /// 返回滑块的位置
        /// </summary>
        /// <param name="isLocal"></param>
        /// <returns></returns>
        public Vector3 GetSlider(bool isLocal = false)
        {
            // After the pull, the Slider's world position is the camera position under unit
            // scales, and its local position is the camera's offset from the pivot.
            GetLastestCameraTransform();
            if (_Slider != null)
            {
                if (!isLocal)
                {
                    return _Slider.transform.position;
                }
                else
                {
                    return _Slider.transform.localPosition;
                }
            }

            return new Vector3();
        }

        /// <summary>
        /// 返回罗盘的角位移
        /// </summary>
        /// <param name="isLocal"></param>
        /// <returns></returns>
        public Quaternion GetQuaternionRotator(bool isLocal = false)
        {
            // After the pull, the Rotator's world rotation equals the camera's, so the non-local
            // result is the camera's current rotation.
            GetLastestCameraTransform();
            if (_rotator != null)
            {
                if (!isLocal)
                {
                    return _rotator.transform.rotation;
                }
                else
                {
                    return _rotator.transform.localRotation;
                }
            }

            return new Quaternion();
        }

        /// <summary>
        /// 返回缩放
        /// </summary>
        /// <returns></returns>
        public Vector3 GetScaler()
        {
            GetLastestCameraTransform();
            if (_Scaler != null)
            {
                return _Scaler.transform.localScale;
            }

            return new Vector3();
        }

        #endregion

        /// <summary>
        /// 把显示打开
        /// </summary>
        /// <returns></returns>
        public bool Show()
        {
            if (_cameraObject == null)
            {
                return false;
            }

            _cameraObject.SetActive(true);
            return true;
        }
        #region 3DInput接口实现
        /// <summary>
        /// 从相机更新位置
        /// </summary>
        public void GetLastestCameraTransform()
        {
            try
            {
                // Without a sync node there is nothing to pull, but the scale snapshot after the
                // try block still runs.
                if (_tansformNode == null)
                {
                    return;
                }

                _rotator.transform.rotation = _tansformNode.transform.rotation;
                // Places the root so that the Slider's local offset, laid along the Rotator's
                // world axes, ends exactly on the camera, given unit scales and a Scaler and
                // Rotator at their parents' origins. With the camera at (0, 2, 0) facing +Z and a
                // Slider offset of (0, 0, -5), the root goes to (0, 2, 5) and becomes the pivot
                // the camera orbits.
                _root.transform.position = _tansformNode.transform.position - Rotator.transform.right * Slider.transform.localPosition.x - Rotator.transform.up * Slider.transform.localPosition.y - Rotator.transform.forward * Slider.transform.localPosition.z;
                _CameraPuppet.transform.localPosition = Vector3.zero;

                _CameraPuppet.transform.localEulerAngles = Vector3.zero;

                // Gives the puppet a local scale that cancels the root and Scaler scales, so its
                // lossy scale matches the camera's when the Rotator and Slider have unit scale. A
                // camera lossy scale of 2 under a Scaler of 2 yields a puppet local scale of 1.
                // Float division by zero gives infinity or NaN rather than an exception, so the
                // catch only handles failures such as missing nodes.
                _CameraPuppet.transform.localScale = new Vector3(_tansformNode.transform.lossyScale.x / _root.transform.localScale.x / _Scaler.transform.localScale.x,
                                                                        _tansformNode.transform.lossyScale.y / _root.transform.localScale.y / _Scaler.transform.localScale.y,
                                                                        _tansformNode.transform.lossyScale.z / _root.transform.localScale.z / _Scaler.transform.localScale.z);
            }
            catch (Exception)
            {
                _CameraPuppet.transform.localScale = Vector3.zero;
            }

            // This snapshot is the baseline that the next SetPuppetCameraTransformToCamera divides
            // by.
            _cameraPuppetScale = _CameraPuppet.transform.lossyScale;
        }

        /// <summary>
        /// 同步相机变换到节点，包含位置，角度和缩放
        /// </summary>
        public void SetPuppetCameraTransformToCamera()
        {
            try
            {
                // Turns the snapshot into a per-axis ratio of new to old puppet lossy scale; a
                // zero baseline axis yields infinity or NaN instead of throwing.
                _cameraPuppetScale = new Vector3(_CameraPuppet.transform.lossyScale.x / _cameraPuppetScale.x,
                                                                          _CameraPuppet.transform.lossyScale.y / _cameraPuppetScale.y,
                                                                            _CameraPuppet.transform.lossyScale.z / _cameraPuppetScale.z);

            }
            catch (Exception)
            {
                _cameraPuppetScale = Vector3.zero;
            }
            finally
            {
                // Runs even when the ratio step failed. Position and Euler angles are copied
                // straight from the puppet, and the camera's local scale is multiplied by the
                // ratio, so a zero ratio collapses it.
                if (_tansformNode != null)
                {
                    _tansformNode.transform.position = _CameraPuppet.transform.position;
                    _tansformNode.transform.eulerAngles = _CameraPuppet.transform.eulerAngles;
                    _tansformNode.transform.localScale = new Vector3(_tansformNode.transform.localScale.x * _cameraPuppetScale.x,
                                                                                                _tansformNode.transform.localScale.y * _cameraPuppetScale.y,
                                                                                                _tansformNode.transform.localScale.z * _cameraPuppetScale.z);
                }
            }
        }
        #endregion
    }
}
