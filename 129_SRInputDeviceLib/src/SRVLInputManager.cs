/*
 * A static facade through which the rest of the program reaches input. Nearly every member
 * forwards to one ISRControllerInput held in a static field, which starts as an SRControllerInput
 * and can be swapped with ChangeInputController. The class also owns the active responder-chain ID
 * that the key and master-controller queries compare against, an SRControllerAxis created on first
 * axis use, and an ISRMasterControllerInput resolved on first access. Update ticks the controller
 * and, once it exists, the axis object.
 */
using UnityEngine;
using UnityEngine.XR;
using Autofac;

namespace SRInputDeviceLib
{
    /// <summary>
    /// 需要注意的地方，核心逻辑需要先调用，多添加一个SetResPondActive的接口处理两个核心逻辑的执行顺序。
    /// GetKey方法由于存在指针以及一些无法统一处理的信息，用了重载的方式处理
    /// InputModule的先后会影响ResPond的逻辑结果，调用者需要注意，调整执行顺序，或者设置指针参数保持核心逻辑一致
    /// </summary>
    public class SRVLInputManager
    {
        /// <summary>
        /// Created by the static initialiser, so a controller exists before any call; after
        /// ChangeInputController, devices registered on the replaced controller are no longer
        /// reachable here.
        /// </summary>
        private static ISRControllerInput s_iInputController = new SRControllerInput();
        private static ISRMasterControllerInput masterControllerInput = null;
        public static ISRMasterControllerInput MasterControllerInput
        {
            get
            {
                if (masterControllerInput == null)
                {
                    // Resolved from the container on first access and cached for later calls.
                    masterControllerInput = Autofac.DependencyInjection.Container.Resolve<ISRMasterControllerInput>();
                }
                return masterControllerInput;
            }
        }

        public static ISRResFileManager ResFileManager 
        {
            get 
            {
                // Returns the controller's file manager, which that controller resolves on first
                // access.
                return s_iInputController.FileManager;
            }
        }


        /// <summary>
        /// 切换控制器
        /// </summary>
        /// <param name="iInputController">实现ISRControllerInput的对象</param>
        public static void ChangeInputController(ISRControllerInput iInputController)
        {
            // A null argument is ignored, and the current controller stays in place.
            if (iInputController != null)
            {
                s_iInputController = iInputController;
            }
        }

        /// <summary>
        /// 更新当前活跃设备
        /// </summary>
        public static void Update()
        {
            s_iInputController.Update();
            // The axis object is ticked only after GetAxis or GetAllAxesConfigs has created it;
            // before that the null-conditional skips it.
            s_controllerAxis?.Update();
        }

        /// <summary>
        /// The named axes of the axis config (axisinfo.json under ResdicPath), loaded on first use and updated with
        /// the device in Update.
        /// </summary>
        private static ISRControllerAxis s_controllerAxis;
        private static ISRControllerAxis ControllerAxis
        {
            get
            {
                if (s_controllerAxis == null)
                {
                    // Created on the first axis query and kept; InitFromConfig runs once, at that
                    // point.
                    s_controllerAxis = new SRControllerAxis();
                    s_controllerAxis.InitFromConfig("");
                }
                return s_controllerAxis;
            }
        }

        public static float GetAxis(string name, int responChainID = -1)
        {
            // The responder ID is passed through to the axis object unchanged.
            return ControllerAxis.GetAxis(name, responChainID);
        }

        public static System.Collections.Generic.List<SRAxisInput> GetAllAxesConfigs()
        {
            return ControllerAxis.GetAllAxesConfigs();
        }

        /// <summary>
        /// 添加设备
        /// </summary>
        public static void AddDevice(string strDeviceName, string assetKey = null)
        {
            // assetKey defaults to null and reaches the controller unchanged.
            s_iInputController.AddDevice(strDeviceName, assetKey);
        }

        /// <summary>
        /// 设置当前的输入设备
        /// </summary>
        public static void SetDeviceActive(string strDeviceName)
        {
            // With SRControllerInput this unloads the current device first, so an unregistered
            // name leaves no device active.
            s_iInputController.SetDeviceActive(strDeviceName);
        }

        /// <summary>
        /// 获取正在活跃的设备名称
        /// </summary>
        public static string GetActiveDeviceName()
        {
            return s_iInputController.GetActiveDeviceName();
        }

        /// <summary>
        /// 卸载所有设备
        /// </summary>
        public static void ClearDevice()
        {
            s_iInputController.ClearDevice();
        }

        /// <summary>
        /// 卸载设备
        /// </summary>
        public static void RemoveDevice(string strDeviceName)
        {
            s_iInputController.RemoveDevice(strDeviceName);
        }

        /// <summary>
        /// 获取当前活跃设备的Key合集
        /// </summary>
        public static VLKeyCode[] GetVLKeyCode()
        {
            return s_iInputController.GetVLKeyCode();
        }

        /// <summary>
        /// 当前设备是否支持VR相机
        /// </summary>
        public static bool SurportVRCamera(string strDeviceName)
        {
            return s_iInputController.SurportVRCamera(strDeviceName);
        }

        /// <summary>
        /// 当前系统是否支持鼠标
        /// </summary>
        public static bool IsSurportMouse()
        {
            return s_iInputController.IsSurportMouse();
        }
        /// <summary>
        /// 当前设备是否支持GamePad
        /// </summary>
        public static bool IsSurportGamePad()
        {
            return s_iInputController.IsSurportGamepad();
        }

        /// <summary>
        /// 当前VR设备的SDK名称
        /// </summary>
        public static string VRSdkName(string strDeviceName)
        {
            return s_iInputController.VRSdkName(strDeviceName);
        }

        /// <summary>
        /// 当前系统是否支持3D渲染
        /// </summary>
        public static bool IsSupport3DRendering()
        {
            return s_iInputController.IsSupport3DRendering();
        }

        /// <summary>
        /// 当前是否有任何输入
        /// </summary>
        public static bool anyKey
        {
            get
            {
                return s_iInputController.anyKey;
            }
        }

        #region 访问当前输入设备
        /// <summary>
        /// 当前设备
        /// </summary>
        public static IMinoLixMainInput deviceMainInput
        {
            get
            {
                return s_iInputController.deviceMainInput;
            }
        }
        #endregion

        /// <summary>
        /// 当前是否有投降的任何输入
        /// </summary>
        public static bool anyKeyDown
        {
            get
            {
                return s_iInputController.anyKeyDown;
            }
        }

        /// <summary>
        /// 输入法合成窗口的鼠标位置
        /// </summary>
        public static Vector2 compositionCursorPos
        {
            get
            {
                return s_iInputController.compositionCursorPos;
            }
            set
            {
                s_iInputController.compositionCursorPos = value;
            }
        }

        /// <summary>
        /// 提供手机的陀螺仪信息，如果手机不支持陀螺仪返回null。
        /// </summary>
        public static Gyroscope gyro => s_iInputController.gyro;



        /// <summary>
        /// 当前空间交互输入点的位置
        /// </summary>
        public static Vector3? ScreenPointPosition
        {
            get
            {
                return s_iInputController.ScreenPointPosition;
            }
        }

        /// <summary>
        /// 返回输入法合成窗口的输入。如果输入法不可用则返回空字符串。
        /// </summary>
        public static string compositionString => s_iInputController.compositionString;

        /// <summary>
        /// 返回此 Update 或 FixedUpdate 期间输入的字符（取决于是从 MonoBehaviour.Update 还是从 MonoBehaviour.FixedUpdate 调用）。
        /// 调用此方法之前清除或删除 input 字符串。
        /// </summary>
        public static string inputString => s_iInputController.inputString;

        /// <summary>
        /// 返回当前鼠标的x和y坐标。
        /// </summary>
        public static Vector3? mousePosition
        {
            get
            {
                // Forwards the controller's nullable mousePosition, which in SRControllerInput
                // mirrors ScreenPointPosition rather than the system mouse.
                return s_iInputController.mousePosition;
            }
        }

        /// <summary>
        /// 一个指示鼠标当前是否在渲染窗口范围内的布尔值。
        /// 在API 5.0的移动平台上始终返回true。
        /// </summary>
        public static bool mousePresent => s_iInputController.mousePresent;


        /// <summary>
        /// 一个指示鼠标滚轮/触控板滚动增量的二维向量。
        /// </summary>
        public static Vector2 mouseScrollDelta
        {
            get
            {
                if (s_iInputController == null)
                    return new Vector2();
                return s_iInputController.mouseScrollDelta;
            }
        }

        /// <summary>
        ///获得当前设备上触摸的手指数。
        /// </summary>
        public static int touchCount
        {
            get
            {
                return s_iInputController.touchCount;
            }
        }

        /// <summary>
        /// 在移动平台上返回用户触摸屏幕输入的列表。
        /// 要访问单个触摸点，请使用此函数并索引返回的数组。
        /// 该属性在桌面平台上返回null。
        /// </summary>
        public static SRTouch[] touches
        {
            get
            {
                return s_iInputController.touches;
            }
        }

        /// <summary>
        /// 通常返回设备软件或硬件是否支持触摸输入。
        /// </summary>
        public static bool touchSupported
        {
            get
            {
                return s_iInputController.touchSupported;
            }
        }

        /// <summary>
        /// 是否检测多个手指。
        /// </summary>
        public static bool multiTouchEnabled
        {
            get
            {
                return s_iInputController.multiTouchEnabled;
            }
            set
            {
                s_iInputController.multiTouchEnabled = value;
            }
        }


        /// <summary>
        /// 返回设备报告的加速度。
        /// </summary>
        public static AccelerationEvent GetAccelerationEvent(int index)
        {
            return s_iInputController.GetAccelerationEvent(index);
        }

        /// <summary>
        /// 如果虚拟按钮或虚拟轴被激活，则返回true。
        /// </summary>
        public static bool GetKey(VLKeyCode key, int responChainID = -1)
        {
            // Each key query passes responChainID unchanged; -1 skips the responder filter in the
            // controller.
            return s_iInputController.GetKey(key, responChainID);
        }
        /// <summary>
        /// 通过当前空间交互设备列表中的连个按键，判断是否有被按下
        /// </summary>
        public static bool GetKeys(VLKeyCode[] keyList, out VLKeyCode keyCode, int responChainID = -1)
        {
            // keyCode is whatever the controller sets; SRControllerInput sets VLKeyCode.None when
            // no device is active.
            return s_iInputController.GetKeys(keyList, out keyCode, responChainID);
        }

        /// <summary>
        /// 如果虚拟按钮或虚拟轴被激活，则返回true。
        /// </summary>
        public static bool GetKey(string keyName, int responChainID = -1)
        {
            return s_iInputController.GetKey(keyName, responChainID);
        }





        public static bool GetKeyDown(VLKeyCode key, int responChainID = -1)
        {
            return s_iInputController.GetKeyDown(key, responChainID);
        }

        public static bool GetKeyDown(string keyName, int responChainID = -1)
        {
            return s_iInputController.GetKeyDown(keyName, responChainID);
        }
        /// <summary>
        /// 如果虚拟按钮或虚拟轴被激活，则返回true。
        /// 只有第一帧按下时被选中
        /// </summary>
        public static bool GetKeysDown(VLKeyCode[] keyList, out VLKeyCode keyCode, int responChainID = -1)
        {
            return s_iInputController.GetKeysDown(keyList, out keyCode, responChainID);
        }

        /// <summary>
        /// 如果虚拟接口或虚拟键被用户释放，则返回true。
        /// </summary>
        public static bool GetKeyUp(VLKeyCode key, int responChainID = -1)
        {
            return s_iInputController.GetKeyUp(key, responChainID);
        }

        /// <summary>
        /// 只要其中一个按下，就返回true
        /// </summary>
        public static bool GetKeysUp(VLKeyCode[] keyList, out VLKeyCode keyCode, int responChainID = -1)
        {
            return s_iInputController.GetKeysUp(keyList, out keyCode, responChainID);
        }

        public static bool GetKeyUp(string keyName, int responChainID = -1)
        {
            return s_iInputController.GetKeyUp(keyName, responChainID);
        }

        /// <summary>
        /// 通过触摸屏控制器索引返回一个SRTouch对象。
        /// 该属性在桌面平台上返回null。
        /// </summary>
        public static SRTouch GetTouch(int index)
        {
            return s_iInputController.GetTouch(index);
        }

        /// <summary>
        /// 重置所有输入轴是并获得新值。
        /// </summary>
        public static void ResetInputAxes()
        {
            s_iInputController.ResetInputAxes();
        }



        /// <summary>
        /// 返回设备连接的连接控制器的名称数组。
        /// 桌面平台(Windows, Mac OS X, Linux)在手机上支持获得操纵杆(joysticks)和游戏手柄(gamepads)名称。
        /// 目前手机操纵杆支持插件是有效的
        /// </summary>
        public static string[] GetJoystickNames()
        {
            return s_iInputController.GetJoystickNames();
        }

        /// <summary>
        /// 返回当前设备连接手柄。
        /// 如果设备没有手柄，则返回null。
        /// </summary>
        public static IMinoLixGamePad GetGamePad(int index)
        {
            return s_iInputController.GetGamePad(index);
        }

        /// <summary>
        /// 通过手柄GameObject标签获取指定手柄索引
        /// 未找到或设备无手柄则返回-1
        /// </summary>
        public static int GetPadIndex(Transform target)
        {
            // Forwards to GetControllerIndex, which SRControllerInput answers with -1 when no
            // device is active.
            return s_iInputController.GetControllerIndex(target);
        }

        /// <summary>
        /// 获取相机对象
        /// </summary>
        public static IMinoLixCamera GetDeviceCamera()
        {
            return s_iInputController.GetDeviceCamera();
        }



        /// <summary>
        /// 当前活跃设备依赖的加载资源名称
        /// </summary>
        public static string GetcurrentAssetLoaderKey()
        {
            return s_iInputController.GetcurrentAssetLoaderKey();
        }

        /// <summary>
        /// 设置指定的标记ID
        /// </summary>
        private static int m_responChainID;
        /// <summary>
        /// m_responChainID starts at 0, so before SetActiveResponID is called a query with
        /// responChainID 0 passes the filter and any other ID except -1 returns false.
        /// </summary>
        public static int GetActiveResponID()
        {
            return m_responChainID;
        }
        /// <summary>
        /// Changing the ID switches which callers get results. After SetActiveResponID(5),
        /// GetKey(k, 5) reports the device state, GetKey(k, 2) returns false, and GetKey(k) is
        /// unaffected.
        /// </summary>
        public static void SetActiveResponID(int responChainID)
        {
            m_responChainID = responChainID;
        }

        /// <summary>
        /// 获取光标组件
        /// </summary>
        public static ISRCursor GetSRCursor()
        {
            return s_iInputController.GetSRCursor();
        }
        public static string ResdicPath
        {
            get
            {
                // Goes through the controller's FileManager, resolving it on first use, and
                // returns its ResRootPath.
                return s_iInputController.FileManager.ResRootPath;
            }
        }

        /// <summary>
        /// 通过suit获得PartManage
        /// 默认是 PC 单手柄 头显配置 其它设备需传入suit
        /// {Mouse_Control, Hand_Control, Vive_Controller_With_Hand}
        /// </summary>
        /// <param name="suit"></param>
        public static IMinoLixPartsManager GetDevicePartsManager(string suit)
        {
            // suit must equal a registered device's DeviceName; otherwise SRControllerInput
            // returns null.
            return s_iInputController.GetDevicePartsManager(suit);
        }

        /// <summary>
        /// 获取当前选择设备的 partsManager
        /// </summary>
        /// <returns></returns>
        public static IMinoLixPartsManager GetActiveDevicePartManager()
        {
            return s_iInputController.GetActiveDevicePartManager();
        }

        public static bool ResDownSucceed
        {
            get
            {
                // Reads and writes the controller's flag, the same one that AddDevice's download
                // path raises and lowers.
                return s_iInputController.ResDownSucceed;
            }
            set
            {
                s_iInputController.ResDownSucceed = value;
            }
        }

        public static System.Action ResDownCallback
        {
            get { return s_iInputController.ResDownCallback; }
            // The callback is read when a download completes, so assigning it before then is
            // enough; with none assigned, ResDownSucceed is lowered at completion.
            set { s_iInputController.ResDownCallback = value; }
        }

        public static bool In3DRendering
        {
            // Depends only on Unity's XR settings: true when the loaded XR device name is exactly
            // "stereo", whatever device is active here and whatever IsSupport3DRendering reports.
            get { return XRSettings.loadedDeviceName == "stereo"; }
        }
    }
}
