/*
 * Keeps a registry of input devices keyed by device name and tracks one active device, to which
 * the key, touch, pointer, gamepad and capability queries are forwarded. AddDevice resolves a
 * keyed IMinoLixInputBase from the Autofac container. This happens right away when the file
 * manager reports no GUIDs to download, or inside a completion callback after resources are
 * fetched and unzipped. SetDeviceActive unloads the previous device, initialises the new one and
 * starts a callback chain: main input Init calls OnCreate3DInputModelFinish, which starts InitSDK,
 * whose completion OnDeviceInitFinish starts CreateGamePad with the pre- and after-gamepad
 * callbacks. Each link re-checks the active device, so the chain stops while none is active. Key
 * queries with a responChainID other than -1 return false unless it equals SRVLInputManager's
 * active responder ID.
 */
using System;
using System.Runtime.ConstrainedExecution;
using Autofac;
using UnityEngine;
using UnityEngine.XR;
using System.Collections.Generic;

namespace SRInputDeviceLib
{
    /// <summary>
    /// The ISRControllerInput that SRVLInputManager creates for its static facade; the instance
    /// owns the device registry and the active device, so all state below is per instance.
    /// </summary>
    internal class SRControllerInput : ISRControllerInput
    {
        /// <summary>
        /// Keys come from MinoLixActor.DeviceName, not from the name passed to AddDevice, so
        /// lookups by the caller's name only work when the two match.
        /// </summary>
        Dictionary<string, MinoLixActor> m_dicDevices = new Dictionary<string, MinoLixActor>();
        /// <summary>
        /// Raised to true as soon as AddDevice starts a download, and lowered again when the
        /// download fails or when it succeeds with no ResDownCallback set; it is also writable from
        /// outside through ResDownSucceed.
        /// </summary>
        private bool bResDownSucceed = false;			//下载资源是否成功
        /// <summary>
        /// Called once for each download that ends with a device added; it runs inside the
        /// download's completion callback, not during the AddDevice call itself.
        /// </summary>
        private Action resDownCallBack = null;			//状态发生改变回调委托
        /// <summary>
        /// Null whenever no device is active; the members that read device state check it and fall
        /// back to a neutral value such as false, 0, null, an empty string or an empty array.
        /// </summary>
        private MinoLixActor m_activeDeviceActor = null; //当前使用的Device

        /// <summary>
        /// Filled lazily by FileManager; AddDevice also reads this field directly, after a
        /// FileManager access has already filled it.
        /// </summary>
        private ISRResFileManager fileManager = null;	//文件管理对象

        public ISRResFileManager FileManager
        {
            get
            {
                // Resolved from the Autofac container on first access and cached, so later calls,
                // including SRVLInputManager.ResFileManager and ResdicPath on the same controller,
                // see the same instance.
                if (fileManager == null)
                {
                    fileManager = Autofac.DependencyInjection.Container.Resolve<ISRResFileManager>();
                }
                return fileManager;
            }
        }

        /// <summary>
        /// 更新当前活跃设备
        /// </summary>
        public void Update()
        {
            // Only the active device is ticked; registered but inactive devices receive no Update.
            if (m_activeDeviceActor != null)
            {
                m_activeDeviceActor.DeviceBase.Update();
            }
        }

        public bool ResDownSucceed
        {
            get { return bResDownSucceed; }
            set { bResDownSucceed = value; }
        }

        public Action ResDownCallback
        {
            get { return resDownCallBack; }
            set { resDownCallBack = value; }
        }

        /// <summary>
        /// 添加设备
        /// </summary>
        public void AddDevice(string strDeviceName, string assetKey)
        {
            // An empty name is logged and rejected before any file manager or container work is
            // done.
            if (strDeviceName == string.Empty)
            {
                Debug.Log("addvice false");
                return;
            }
            if (m_dicDevices == null)
            {
                m_dicDevices = new Dictionary<string, MinoLixActor>();
            }
            // The duplicate check uses the caller's name; a name already present only produces the
            // warning at the end, and the existing actor is kept.
            if (m_dicDevices.ContainsKey(strDeviceName) == false)
            {
                // The file manager is initialised for this device before the GUID query, and the
                // returned list selects the path: an empty list registers the device in this call,
                // and a non-empty one downloads first and registers in the callback.
                FileManager.Init(strDeviceName);

                //创建设备及其部件
                List<string> guidList = new List<string>();
                // Reads the field rather than the property; the FileManager access just above has
                // already filled it.
                guidList = fileManager.GetDownlownGUID();
                // On this path the device is in the dictionary when AddDevice returns, and neither
                // ResDownSucceed nor ResDownCallback is touched.
                if (guidList.Count == 0)
                {
                    // Assemblies must be injected first so the keyed IMinoLixInputBase
                    // registration exists when the container is checked.
                    FileManager.RInjectAssemblyByPath();
                    // When the key has no registration, this branch adds nothing and logs nothing,
                    // unlike the download branch, which logs the device name.
                    if (Autofac.DependencyInjection.Container.IsRegisteredWithKey<IMinoLixInputBase>(strDeviceName))
                    {
                        var deviceBase = Autofac.DependencyInjection.Container.ResolveKeyed<IMinoLixInputBase>(strDeviceName);
                        if (deviceBase != null)
                        {
                            // assetKey is handed to the actor unchanged and may be null when the
                            // call comes through SRVLInputManager.AddDevice with its default
                            // argument.
                            var deviceActor = new MinoLixActor(deviceBase, assetKey);
                            m_dicDevices.Add(deviceActor.DeviceName, deviceActor);
                        }
                        else
                        {
                            Debug.Log("get deviceBase 失败");
                        }
                    }
                }
                else
                {
                    // Set before the download call, so ResDownSucceed reads true from here until
                    // the completion callback either keeps it or lowers it.
                    ResDownSucceed = true;
                    FileManager.InitResFactory();
                    // The lambda captures strDeviceName and assetKey, so the device resolved later
                    // uses the same container key and asset name as this call.
                    FileManager.ResourceDownLoadAndDepressZip(guidList, fileManager.GetDepressZipPath, (bool bfinish) =>			//资源下载成功进入的流程
                    {
                        // A failed download logs and clears ResDownSucceed; no callback fires.
                        if (bfinish)
                        {
                            // Same order as the non-download path: assemblies are injected before
                            // the keyed registration is checked.
                            fileManager.RInjectAssemblyByPath();
                            if (Autofac.DependencyInjection.Container.IsRegisteredWithKey<IMinoLixInputBase>(strDeviceName))
                            {

                                var deviceBase = Autofac.DependencyInjection.Container.ResolveKeyed<IMinoLixInputBase>(strDeviceName);
                                if (deviceBase != null)
                                {
                                    var deviceActor = new MinoLixActor(deviceBase, assetKey);
                                    m_dicDevices.Add(deviceActor.DeviceName, deviceActor);
                                    // With no subscriber the flag drops back to false even though
                                    // the device was added; with a subscriber the flag stays true
                                    // and the callback runs.
                                    if (resDownCallBack == null)
                                    {
                                        ResDownSucceed = false;
                                    }
                                    else
                                    {
                                        resDownCallBack();
                                    }
                                }
                                else
                                {
                                    Debug.Log("get deviceBase 失败");
                                }
                            }
                            else
                            {
                                // Reached when, after injection, the container still has no
                                // IMinoLixInputBase registered under this device name.
                                Debug.Log("get aufac 失败  " + strDeviceName);
                            }
                        }
                        else
                        {
                            Debug.Log("外设资源下载失败  " + strDeviceName);
                            ResDownSucceed = false;
                        }
                    }, null);
                }
            }
            else
            {
                Debug.LogWarning(string.Format("您要添加的{0}设备已经在设备列表中.", strDeviceName));
            }
        }

        /// <summary>
        /// 设置当前的输入设备
        /// </summary>
        public void SetDeviceActive(string strDeviceName)
        {
            //如果当前存在正在使用设备，则卸载掉上一个正在使用的设备
            if (m_activeDeviceActor != null)
            {
                //如果选择的设备和当前设备一样
                if (strDeviceName == m_activeDeviceActor.DeviceName)
                {
                    // Activating the device that is already active returns early, so nothing is
                    // unloaded or re-initialised.
                    return;
                }

                //卸载相应资源
                // The device is no longer active when its main input is destroyed: a main input that
                // removes its own device from Destroy (Gear, Oculus) would otherwise come back here.
                // Destroy(true) here differs from Destroy(false) in RemoveDevice; the flag is
                // passed through to the device's main input.
                UnloadActiveDevice(true);

                // Runs after the unload, when m_activeDeviceActor is already null.
                OnDisactiveDeviceInput();
            }

            MinoLixActor actor;
            // If the name is not registered, the previous device has already been unloaded above,
            // so the call ends with no active device at all.
            if (m_dicDevices.TryGetValue(strDeviceName, out actor))
            {
                // Assigned before Init so that callbacks fired during initialisation find this
                // device active and continue the chain.
                m_activeDeviceActor = actor;
                //加载相应配置，加载默认配置。
                if (FileManager.LoadPackageConfig())
                {
                    m_activeDeviceActor.DeviceBase.Init();
                }
                else
                {
                    m_activeDeviceActor.DeviceBase.InitDefault();
                }
                //加载相应资源
                if (m_activeDeviceActor != null)
                {
                    // Main input Init receives OnCreate3DInputModelFinish, the first link of the
                    // chain that continues through InitSDK and CreateGamePad.
                    m_activeDeviceActor.DeviceBase.deviceMainInput.Init(OnCreate3DInputModelFinish);//开始流程
                }
            }
            else
            {
                Debug.LogError("未找到设备，请先添加设备！");
            }
        }

        /// <summary>
        /// 获取正在活跃的设备名称
        /// </summary>
        public string GetActiveDeviceName()
        {
            if (m_activeDeviceActor != null)
            {
                return m_activeDeviceActor.DeviceName;
            }
            // Empty string rather than null when no device is active.
            return "";
        }

        /// <summary>
        /// 获取当前活跃设备的Key合集
        /// </summary>
        public VLKeyCode[] GetVLKeyCode()
        {
            if (m_activeDeviceActor != null)
            {
                return m_activeDeviceActor.DeviceBase.GetVLKeyCode();
            }
            // An empty array rather than null when no device is active, so callers can iterate
            // without a null check.
            return new VLKeyCode[0];
        }

        //-------------------------＊ 创建输入设备的流程开始 ＊--------------------------
        /// <summary>
        /// 加载设备模型结束，这里就是开始流程的入口
        /// </summary>
        public void OnCreate3DInputModelFinish(IMinoLixMainInput mainInput)
        {
            if (m_activeDeviceActor != null)
            {
                // The listener event fires before InitSDK is started for the next step.
                MinoLixInputListener.OnCreate3DInputModelFinish?.Invoke();
                // InitSDK is called on the active device's main input, not on the mainInput
                // argument passed to this callback.
                m_activeDeviceActor.DeviceBase.deviceMainInput.InitSDK(OnDeviceInitFinish);	//下一个节点
            }
        }

        /// <summary>
        /// 初始化输入设备底层SDK结束，该函数专门给display和collider的layer部分用。
        /// </summary>
        public void OnDeviceInitFinish(IMinoLixMainInput mainInput)
        {
            if (m_activeDeviceActor != null)
            {
                // Gamepad creation is started before the OnDeviceInitFinish listener event is
                // raised; the two callbacks passed here report gamepad indices to the listener
                // events below.
                m_activeDeviceActor.DeviceBase.CreateGamePad(OnPreCreateGamePadFinish, OnAfterCreateGamePadFinish);	//下一个流程
                MinoLixInputListener.OnDeviceInitFinish?.Invoke();
            }
        }

        /// <summary>
        /// PreCreateGamePad
        /// </summary>
        public void OnPreCreateGamePadFinish(int nGamePadIndex)
        {
            if (m_activeDeviceActor != null)
            {
                // Each gamepad callback forwards its index to the listener only while a device is
                // active.
                MinoLixInputListener.OnPreCreateGamePadFinish?.Invoke(nGamePadIndex);
            }
        }

        /// <summary>
        /// CreateGamePad 流程结束
        /// </summary>
        public void OnAfterCreateGamePadFinish(int nGamePadIndex)
        {
            if (m_activeDeviceActor != null)
            {
                MinoLixInputListener.OnAfterCreateGamePadFinish?.Invoke(nGamePadIndex);
            }
        }

        public void OnDisactiveDeviceInput()
        {
            if (m_activeDeviceActor != null)
            {
            }
        }
        //----------------------------＊ 创建输入设备的流程结束 ＊----------------------------

        /// <summary>
        /// 卸载设备
        /// </summary>
        public void RemoveDevice(string strDeviceName)
        {
            if (m_dicDevices == null)
                return;

            //卸载
            if (m_activeDeviceActor != null && m_activeDeviceActor.DeviceName == strDeviceName)
            {
                // Only the active device's resources are released here, and it is destroyed with
                // false; an inactive device is just dropped from the dictionary.
                UnloadActiveDevice(false);
            }

            // The device is removed whether or not it was the active one, and whether or not any
            // device is active.
            m_dicDevices.Remove(strDeviceName);
        }

        /// <summary>
        /// 卸载所有设备
        /// </summary>
        public void ClearDevice()
        {
            // The active device is unloaded with Destroy(false) before every registered actor is
            // discarded.
            if (m_activeDeviceActor != null)
            {
                UnloadActiveDevice(false);
            }
            m_dicDevices.Clear();
        }

        /// <summary>
        /// Unloads the active device, which must not be null; isImmediate is passed to the main
        /// input's Destroy.
        /// </summary>
        private void UnloadActiveDevice(bool isImmediate)
        {
            // UInit runs while the actor is still active and before its main input reference is
            // taken.
            m_activeDeviceActor.DeviceBase.UInit();
            // Inactive first, so a main input removing its device from Destroy finds nothing
            // active.
            var mainInput = m_activeDeviceActor.DeviceBase.deviceMainInput;
            m_activeDeviceActor = null;
            // There is no Destroy call when the device has no main input.
            mainInput?.Destroy(isImmediate);
        }

        /// <summary>
        /// 当前设备是否支持VR相机
        /// </summary>
        public bool SurportVRCamera(string strDeviceName)
        {
            // The capability flags come from the active device only and are false when none is
            // active.
            if (m_activeDeviceActor != null)
            {
                return m_activeDeviceActor.DeviceBase.IsVRDeviceCameraSupport;
            }
            return false;
        }

        /// <summary>
        /// 当前系统是否支持3D渲染
        /// </summary>
        public bool IsSupport3DRendering()
        {
            if (m_activeDeviceActor != null)
            {
                return m_activeDeviceActor.DeviceBase.Is3DRenderingSupport;
            }

            return false;
        }

        /// <summary>
        /// 当前系统是否支持鼠标
        /// </summary>
        public bool IsSurportMouse()
        {
            if (m_activeDeviceActor != null)
            {
                return m_activeDeviceActor.DeviceBase.IsMouseSupport;
            }

            return false;
        }

        /// <summary>
        /// 当前设备是否支持GamePad
        /// </summary>
        public bool IsSurportGamepad()
        {
            if (m_activeDeviceActor != null)
            {
                return m_activeDeviceActor.DeviceBase.IsGamePadSupport;
            }

            return false;
        }

        /// <summary>
        /// 当前VR设备的SDK名称
        /// </summary>
        public string VRSdkName(string strDeviceName)
        {
            MinoLixActor actor;
            // Looks in the registry rather than at the active device, so a registered but inactive
            // device also reports its SDK name; an unknown name gives "None".
            if (m_dicDevices.TryGetValue(strDeviceName, out actor))
            {
                return actor.DeviceBase.VRSdkName;
            }
            return "None";
        }

        #region UnityEngineInput
        /// <summary>
        /// 当前设备
        /// </summary>
        public IMinoLixMainInput deviceMainInput
        {
            get
            {
                if (m_activeDeviceActor != null)
                {
                    return m_activeDeviceActor.DeviceBase.deviceMainInput;
                }
                return null;
            }
        }

        /// <summary>
        /// 当前是否有任何输入
        /// </summary>
        public bool anyKey
        {
            get
            {
                if (m_activeDeviceActor != null)
                {

                    return m_activeDeviceActor.DeviceBase.anyKey;
                }
                return false;
            }
        }

        /// <summary>
        /// 当前是否有投降的任何输入
        /// </summary>
        public bool anyKeyDown
        {
            get
            {
                if (m_activeDeviceActor != null)
                {

                    return m_activeDeviceActor.DeviceBase.anyKeyDown;
                }
                return false;
            }
        }

        /// <summary>
        /// 输入法合成窗口的鼠标位置
        /// </summary>
        public Vector2 compositionCursorPos
        {
            get
            {
                // Goes straight to UnityEngine.Input, independent of any registered device; gyro,
                // compositionString, inputString, mousePresent, GetAccelerationEvent,
                // ResetInputAxes and GetJoystickNames do the same.
                return UnityEngine.Input.compositionCursorPos;
            }
            set
            {
                UnityEngine.Input.compositionCursorPos = value;
            }
        }

        /// <summary>
        /// 提供手机的陀螺仪信息，如果手机不支持陀螺仪返回null。
        /// </summary>
        public Gyroscope gyro => UnityEngine.Input.gyro;

        /// <summary>
        /// 当前空间交互输入点的位置
        /// </summary>
        public Vector3? ScreenPointPosition
        {
            get
            {
                if (m_activeDeviceActor != null)
                {
                    // Null with no active device, which keeps it distinct from a pointer at
                    // Vector3.zero.
                    return m_activeDeviceActor.DeviceBase.ScreenPointPosition;
                }
                return null;
            }
        }

        /// <summary>
        /// 返回输入法合成窗口的输入。如果输入法不可用则返回空字符串。
        /// </summary>
        public string compositionString => UnityEngine.Input.compositionString;

        /// <summary>
        /// 返回此 Update 或 FixedUpdate 期间输入的字符（取决于是从 MonoBehaviour.Update 还是从 MonoBehaviour.FixedUpdate 调用）。
        /// 调用此方法之前清除或删除 input 字符串。
        /// </summary>
        public string inputString => UnityEngine.Input.inputString;

        /// <summary>
        /// 返回当前鼠标的x和y坐标。
        /// </summary>
        public Vector3? mousePosition
        {
            get
            {
                // Not UnityEngine.Input.mousePosition: it mirrors ScreenPointPosition, so it
                // follows the device's pointer and is null when no device is active.
                return ScreenPointPosition;
            }
        }

        /// <summary>
        /// 一个指示鼠标当前是否在渲染窗口范围内的布尔值。
        /// 在API 5.0的移动平台上始终返回true。
        /// </summary>
        public bool mousePresent => UnityEngine.Input.mousePresent;

        /// <summary>
        /// 目前报告的触摸和手指的数量。
        /// </summary>
        public int touchCount
        {
            get
            {
                if (m_activeDeviceActor != null)
                {
                    return m_activeDeviceActor.DeviceBase.touchCount;
                }

                // Zero touches when no device is active.
                return 0;
            }
        }

        /// <summary>
        /// 在移动平台上返回用户触摸屏幕输入的列表。
        /// 要访问单个触摸点，请使用此函数并索引返回的数组。
        /// 如果当前设备对象没有支持触摸屏控制器。
        /// 该属性在桌面平台上返回null。
        /// </summary>
        public SRTouch[] touches
        {
            get
            {
                if (m_activeDeviceActor != null)
                {
                    return m_activeDeviceActor.DeviceBase.touches;
                }

                // Null, not an empty array, when no device is active.
                return null;
            }
        }

        /// <summary>
        /// 通常返回设备软件或硬件是否支持触摸屏控制器输入。
        /// </summary>
        public bool touchSupported
        {
            get
            {
                if (m_activeDeviceActor != null)
                {
                    return m_activeDeviceActor.DeviceBase.touchSupported;
                }
                return false;
            }
        }

        /// <summary>
        /// 是否检测多个手指。
        /// </summary>
        public bool multiTouchEnabled
        {
            get
            {
                if (m_activeDeviceActor != null)
                {
                    return m_activeDeviceActor.DeviceBase.multiTouchEnabled;
                }
                return false;
            }
            set
            {
                // A value set with no active device is dropped; the next device to become active
                // does not receive it.
                if (m_activeDeviceActor != null)
                {
                    m_activeDeviceActor.DeviceBase.multiTouchEnabled = value;
                }
            }
        }

        /// <summary>
        /// 一个指示鼠标滚轮/触控板滚动增量的二维向量。
        /// </summary>
        public Vector2 mouseScrollDelta
        {
            get
            {
                // This getter also guards against a null DeviceBase and returns a zero vector in
                // either case.
                if (m_activeDeviceActor != null && m_activeDeviceActor.DeviceBase != null)
                {
                    return m_activeDeviceActor.DeviceBase.mouseScrollDelta;
                }
                return new Vector2();
            }
        }

        /// <summary>
        /// 返回设备报告的加速度。
        /// </summary>
        public AccelerationEvent GetAccelerationEvent(int index)
        {
            return UnityEngine.Input.GetAccelerationEvent(index);
        }

        /// <summary>
        /// 如果虚拟按钮或虚拟轴被当前设备对象激活，则返回true。
        /// </summary>
        public bool GetKey(VLKeyCode key, int responChainID = -1)
        {
            bool result = false;
            if (m_activeDeviceActor != null)
            {
                result = m_activeDeviceActor.DeviceBase.GetKey(key);
            }
            // The device is queried first, then the responder filter is applied. With -1 the
            // device result is returned as is. Any other ID returns the result only when it equals
            // SRVLInputManager.GetActiveResponID(). For example, with active ID 3, GetKey(k, 3)
            // reports the key while GetKey(k, 2) returns false even if k is held.
            if (responChainID == -1)
            {
                return result;
            }
            else
            {
                if (responChainID != SRVLInputManager.GetActiveResponID())
                    return false;
                else
                    return result;
            }
        }

        /// <summary>
        /// 通过当前空间交互设备列表中的连个按键，判断是否有被按下
        /// </summary>
        public bool GetKeys(VLKeyCode[] keyList, out VLKeyCode keyCode, int responChainID = -1)
        {

            bool result = false;
            if (m_activeDeviceActor != null)
            {

                // keyCode comes from the device, or is VLKeyCode.None with no active device; it is
                // not reset when the responder filter turns the result false.
                result = m_activeDeviceActor.DeviceBase.GetKeys(keyList, out keyCode);
            }
            else
            {
                keyCode = VLKeyCode.None;
            }

            if (responChainID == -1)
            {
                return result;
            }
            else
            {
                if (responChainID != SRVLInputManager.GetActiveResponID())
                    return false;
                else
                    return result;
            }
        }

        /// <summary>
        /// 如果虚拟按钮或虚拟轴被当前设备对象激活，则返回true。
        /// </summary>
        public bool GetKey(string keyName, int responChainID = -1)
        {

            bool result = false;
            if (m_activeDeviceActor != null)
            {

                result = m_activeDeviceActor.DeviceBase.GetKey(keyName);
            }
            if (responChainID == -1)
            {
                return result;
            }
            else
            {
                if (responChainID != SRVLInputManager.GetActiveResponID())
                    return false;
                else
                    return result;
            }
        }

        public bool GetKeyDown(VLKeyCode key, int responChainID = -1)
        {
            bool result = false;
            if (m_activeDeviceActor != null)
            {

                // First-frame press from the device, filtered by responder ID in the same way as
                // GetKey.
                result = m_activeDeviceActor.DeviceBase.GetKeyDown(key);
            }
            if (responChainID == -1)
            {
                return result;
            }
            else
            {
                if (responChainID != SRVLInputManager.GetActiveResponID())
                    return false;
                else
                    return result;
            }
        }

        /// <summary>
        /// 如果按键中的任意一个被当前注册设备激活，则返回true。
        /// 只有第一帧按下时被选中
        /// </summary>
        public bool GetKeysDown(VLKeyCode[] keyList, out VLKeyCode keyCode, int responChainID = -1)
        {
            bool result = false;
            if (m_activeDeviceActor != null)
            {

                // The device picks which key in keyList is reported through keyCode; the responder
                // filter below only changes the return value.
                result = m_activeDeviceActor.DeviceBase.GetKeysDown(keyList, out keyCode);
            }
            else
            {
                keyCode = VLKeyCode.None;
            }

            if (responChainID == -1)
            {
                return result;
            }
            else
            {
                if (responChainID != SRVLInputManager.GetActiveResponID())
                    return false;
                else
                    return result;
            }
        }

        /// <summary>
        /// 如果虚拟按钮或虚拟轴被当前注册设备激活，则返回true。
        /// 只有第一帧按下时被选中
        /// </summary>
        public bool GetKeyDown(string keyName, int responChainID = -1)
        {
            bool result = false;
            if (m_activeDeviceActor != null)
            {

                result = m_activeDeviceActor.DeviceBase.GetKeyDown(keyName);
            }
            if (responChainID == -1)
            {
                return result;
            }
            else
            {
                if (responChainID != SRVLInputManager.GetActiveResponID())
                    return false;
                else
                    return result;
            }
        }

        /// <summary>
        /// 如果虚拟接口或虚拟键被用户释放，则返回true。
        /// 当响应带有 deviceMask之后,不与任何对象关联。
        /// 当与它关联时，指SRRespond的layerMask与deviceMask关联
        /// </summary>
        public bool GetKeyUp(VLKeyCode key, int responChainID = -1)
        {

            bool result = false;
            if (m_activeDeviceActor != null)
            {

                // Release state from the device, filtered by responder ID in the same way as
                // GetKey.
                result = m_activeDeviceActor.DeviceBase.GetKeyUp(key);
            }
            if (responChainID == -1)
            {
                return result;
            }
            else
            {
                if (responChainID != SRVLInputManager.GetActiveResponID())
                    return false;
                else
                    return result;
            }

        }

        public bool GetKeyUp(string keyName, int responChainID = -1)
        {

            bool result = false;
            if (m_activeDeviceActor != null)
            {

                result = m_activeDeviceActor.DeviceBase.GetKeyUp(keyName);
            }
            if (responChainID == -1)
            {
                return result;
            }
            else
            {
                if (responChainID != SRVLInputManager.GetActiveResponID())
                    return false;
                else
                    return result;
            }
        }

        /// <summary>
        /// 只要其中一个按下，就返回true
        /// </summary>
        public bool GetKeysUp(VLKeyCode[] keyList, out VLKeyCode keyCode, int responChainID = -1)
        {

            bool result = false;
            if (m_activeDeviceActor != null)
            {

                // As in GetKeysDown, keyCode keeps the device's choice even when the filter
                // returns false.
                result = m_activeDeviceActor.DeviceBase.GetKeysUp(keyList, out keyCode);
            }
            else
            {
                keyCode = VLKeyCode.None;
            }

            if (responChainID == -1)
            {
                return result;
            }
            else
            {
                if (responChainID != SRVLInputManager.GetActiveResponID())
                    return false;
                else
                    return result;
            }
        }

        /// <summary>
        /// 通过触摸屏控制器索引返回一个SRTouch对象。
        /// 该属性在桌面平台上返回null。
        /// </summary>
        public SRTouch GetTouch(int index)
        {
            if (m_activeDeviceActor != null)
            {
                // Null when no device is active; otherwise whatever the device returns for this
                // index.
                return m_activeDeviceActor.DeviceBase.GetTouch(index);
            }
            return null;
        }

        /// <summary>
        /// 重置所有输入轴是并获得新值。
        /// </summary>
        public void ResetInputAxes()
        {
            UnityEngine.Input.ResetInputAxes();
        }

        /// <summary>
        /// 返回设备连接的连接控制器的名称数组。
        /// 桌面平台(Windows, Mac OS X, Linux)在手机上支持获得操纵杆(joysticks)和游戏手柄(gamepads)名称。
        /// 目前手机操纵杆支持插件是有效的
        /// </summary>
        public string[] GetJoystickNames()
        {
            return UnityEngine.Input.GetJoystickNames();
        }

        /// <summary>
        /// 返回当前设备连接第一个手柄。
        /// 如果设备没有手柄，则返回null。
        /// </summary>
        public IMinoLixGamePad GetGamePad(int index)
        {
            if (m_activeDeviceActor != null)
            {
                // Null when no device is active; the index is passed to the device unchanged.
                return m_activeDeviceActor.DeviceBase.GetGamePad(index);
            }
            return null;
        }
        /// <summary>
        /// 通过transform的依附信息，获取其关联的手柄编号。
        ///如果没有关联关系，返回-1
        /// </summary>
        public int GetControllerIndex(Transform target)
        {
            // Starts at -1, which is returned when no device is active; otherwise the device's
            // answer is returned unchanged.
            int result = -1;
            if (m_activeDeviceActor != null)
            {
                result = m_activeDeviceActor.DeviceBase.GetControllerIndex(target);
                return result;
            }
            return result;
        }

        /// <summary>
        /// 获取相机对象，PC则位主相机，否则为相应3D设备的相机
        /// </summary>
        public IMinoLixCamera GetDeviceCamera()
        {
            if (m_activeDeviceActor != null)
            {
                return m_activeDeviceActor.DeviceBase.GetDeviceCamera();
            }
            return null;
        }


        /// <summary>
        /// 当前活跃设备依赖的加载资源名称
        /// </summary>
        public string GetcurrentAssetLoaderKey()
        {
            // Empty string when no device is active.
            return m_activeDeviceActor != null ? m_activeDeviceActor.AssetLoadName : "";
        }

        #endregion

        /// <summary>
        /// 获取光标组件
        /// </summary>
        public ISRCursor GetSRCursor()
        {
            // Returns null if either the active actor or its DeviceBase is missing; the cursor
            // itself is looked up by type in the actor's parts manager.
            if (m_activeDeviceActor == null || m_activeDeviceActor.DeviceBase == null)
                return null;
            return m_activeDeviceActor.DevicePartsManager.GetDevicePartByType<ISRCursor>();
        }

        /// <summary>
        /// 通过suit获得PartManage
        /// 默认是 PC 单手柄 头显配置 其它设备需传入suit
        /// {Mouse_Control, Hand_Control, Vive_Controller_With_Hand}
        /// </summary>
        /// <param name="suit"></param>
        public IMinoLixPartsManager GetDevicePartsManager(string suit)
        {
            // A null suit returns null before the lookup, since TryGetValue throws on a null key.
            if (suit == null)
                return null;
            // suit is used as the dictionary key, so it must equal a registered actor's
            // DeviceName; an unknown suit leaves actor null, and null is returned.
            m_dicDevices.TryGetValue(suit, out var actor);
            if (actor == null)
                return null;
            return actor.DevicePartsManager;
        }

        /// <summary>
        /// 获取当前选择设备的 partsManager
        /// </summary>
        /// <returns></returns>
        public IMinoLixPartsManager GetActiveDevicePartManager()
        {
            // Returns null when no device is active.
            return m_activeDeviceActor?.DevicePartsManager;
        }
    }
}
