/*
 * Holds the shared state for the CYNETEC rig as a lazily created singleton. InitDeviceData
 * instantiates the camera prefab from the keyed asset loader, adds any missing tracking
 * components, and looks up the controllers, headset and base station by fixed child names. It then
 * reports the root through a callback and OnResInitFinish. A static table maps each VLKeyCode and
 * its string name to a controller index and a CYNETECButtonID; GetKey, GetKeyDown and GetKeyUp
 * look a key up there before asking CYNETEC_Controller for that button's state. InitKeyCodeList
 * builds the left, right and full key lists that the pad and key-code classes scan, and Dispose
 * clears this state so initialisation can run again.
 */
using System;
using System.Collections.Generic;
using Autofac;
using SRInputDeviceLib;
using System.Linq;
using UnityEngine;

namespace MinoLixCYNETECLib
{
    /// <summary>
    ///     众体设备管理类
    /// </summary>
    public class SRZTVRDevice
    {
        /// <summary>
        /// Created on first access to Inst and then reused. Dispose resets the instance's fields
        /// but keeps the instance itself.
        /// </summary>
        private static SRZTVRDevice s_inst;

        public static SRZTVRDevice Inst
        {
            get
            {
                if (s_inst == null)
                {
                    s_inst = new SRZTVRDevice();
                }

                return s_inst;
            }
        }
        
        /// <summary>
        /// Filled by InitKeyCodeList and handed out by reference from the getters, so callers see
        /// every later clear and refill.
        /// </summary>
        private readonly List<SRInputDeviceLib.VLKeyCode> _noloLeftKeyCodeList = new List<SRInputDeviceLib.VLKeyCode>();
        private readonly List<SRInputDeviceLib.VLKeyCode> _noloRightKeyCodeList = new List<SRInputDeviceLib.VLKeyCode>();
        private readonly List<SRInputDeviceLib.VLKeyCode> _noloKeyCodeList = new List<SRInputDeviceLib.VLKeyCode>();
        
        #region NoloDevice相关
        /// <summary>
        /// Static cache of tracked devices found in the scene, shared across instances and cleared
        /// by Dispose.
        /// </summary>
        private static List<NoloVR_TrackedDevice> s_noloDevice = new List<NoloVR_TrackedDevice>();

        public static List<NoloVR_TrackedDevice> NoloDevice
        {
            get
            {
                      // The cache is rebuilt whenever it does not hold three entries: the left,
                      // right and headset trackers that InitDeviceData sets up. Until all three
                      // exist, every access searches the scene again, and FindObjectsOfType
                      // returns only active objects.
                      if(s_noloDevice.Count != 3)   
                {
                    s_noloDevice.Clear();
                    s_noloDevice = UnityEngine.Object.FindObjectsOfType<NoloVR_TrackedDevice>().ToList();
                }

                return s_noloDevice;
            }
        }

         /// <summary>
         /// Each entry joins a key code and its string name to a controller index and a button.
         /// Index 1 is the left hand and 2 is the right, and the nine buttons repeat in the same
         /// order for each hand.
         /// </summary>
         private static List<SRNoloCodeInfo> s_codeinfosList = new List<SRNoloCodeInfo>() 
        {
            new SRNoloCodeInfo((SRInputDeviceLib.VLKeyCode) 731, "Nolo_TouchPad_L", new NoloDeviceDataWarp(1, CYNETECButtonID.TouchPad)),
            new SRNoloCodeInfo((SRInputDeviceLib.VLKeyCode) 732, "Nolo_Trigger_L", new NoloDeviceDataWarp(1, CYNETECButtonID.Trigger)),
            new SRNoloCodeInfo((SRInputDeviceLib.VLKeyCode) 733, "Nolo_Menu_L", new NoloDeviceDataWarp(1, CYNETECButtonID.Menu)),
            new SRNoloCodeInfo((SRInputDeviceLib.VLKeyCode) 734, "Nolo_System_L", new NoloDeviceDataWarp(1, CYNETECButtonID.System)),
            new SRNoloCodeInfo((SRInputDeviceLib.VLKeyCode) 735, "Nolo_Grip_L", new NoloDeviceDataWarp(1, CYNETECButtonID.Grip)),
            new SRNoloCodeInfo((SRInputDeviceLib.VLKeyCode) 736, "Nolo_TouchPadUp_L", new NoloDeviceDataWarp(1, CYNETECButtonID.TouchPadUp)),
            new SRNoloCodeInfo((SRInputDeviceLib.VLKeyCode) 737, "Nolo_TouchPadDown_L", new NoloDeviceDataWarp(1, CYNETECButtonID.TouchPadDown)),
            new SRNoloCodeInfo((SRInputDeviceLib.VLKeyCode) 738, "Nolo_TouchPadLeft_L", new NoloDeviceDataWarp(1, CYNETECButtonID.TouchPadLeft)),
            new SRNoloCodeInfo((SRInputDeviceLib.VLKeyCode) 739, "Nolo_TouchPadRight_L", new NoloDeviceDataWarp(1, CYNETECButtonID.TouchPadRight)),
            new SRNoloCodeInfo((SRInputDeviceLib.VLKeyCode) 740, "Nolo_TouchPad_R", new NoloDeviceDataWarp(2, CYNETECButtonID.TouchPad)),
            new SRNoloCodeInfo((SRInputDeviceLib.VLKeyCode) 741, "Nolo_Trigger_R", new NoloDeviceDataWarp(2, CYNETECButtonID.Trigger)),
            new SRNoloCodeInfo((SRInputDeviceLib.VLKeyCode) 742, "Nolo_Menu_R", new NoloDeviceDataWarp(2, CYNETECButtonID.Menu)),
            new SRNoloCodeInfo((SRInputDeviceLib.VLKeyCode) 743, "Nolo_System_R", new NoloDeviceDataWarp(2, CYNETECButtonID.System)),
            new SRNoloCodeInfo((SRInputDeviceLib.VLKeyCode) 744, "Nolo_Grip_R", new NoloDeviceDataWarp(2, CYNETECButtonID.Grip)),
            new SRNoloCodeInfo((SRInputDeviceLib.VLKeyCode) 745, "Nolo_TouchPadUp_R", new NoloDeviceDataWarp(2, CYNETECButtonID.TouchPadUp)),
            new SRNoloCodeInfo((SRInputDeviceLib.VLKeyCode) 746, "Nolo_TouchPadDown_R", new NoloDeviceDataWarp(2, CYNETECButtonID.TouchPadDown)),
            new SRNoloCodeInfo((SRInputDeviceLib.VLKeyCode) 747, "Nolo_TouchPadLeft_R", new NoloDeviceDataWarp(2, CYNETECButtonID.TouchPadLeft)),
            new SRNoloCodeInfo((SRInputDeviceLib.VLKeyCode) 748, "Nolo_TouchPadRight_R", new NoloDeviceDataWarp(2, CYNETECButtonID.TouchPadRight))
        };

        #endregion

        private SRInputDeviceLib.ISRInputAssetLoader _inputAssetLoader;

        /// <summary>
        ///     资源加载器
        /// </summary>
        SRInputDeviceLib.ISRInputAssetLoader InputAssetLoader
        {
            get
            {
                // 采用ZTVR设备专用的资源加载器
                if (_inputAssetLoader == null)
                {
                    string assetLoaderName = "SRDefaultCYNETECAssetLoader";
                    // Resolved once by key from the Autofac container and cached until Dispose
                    // clears it.
                    _inputAssetLoader = Autofac.DependencyInjection.Container.ResolveKeyed<SRInputDeviceLib.ISRInputAssetLoader>(assetLoaderName);
                }

                return _inputAssetLoader;
            }
        }

        /// <summary>
        /// 相机根节点
        /// </summary>
        public GameObject noloResourceObj = null;
        /// <summary>
        /// 父节点对象
        /// </summary>
        public GameObject rotater = null;
        /// <summary>
        /// 滑动节点对象
        /// </summary>
        public GameObject slider = null;
        /// <summary>
        /// 控制器左手
        /// </summary>
        public GameObject leftCtrl = null;
        /// <summary>
        /// 控制器左手动画
        /// </summary>
        public GameObject leftCtrlModel = null;
        /// <summary>
        /// 控制与右手
        /// </summary>
        public GameObject rightCtrl = null;
        /// <summary>
        /// 控制器右手动画
        /// </summary>
        public GameObject rightCtrlModel = null;
        /// <summary>
        /// Hmd包
        /// </summary>
        public GameObject hmd = null;
        /// <summary>
        /// Found under Slider by InitDeviceData, like the controller and headset fields;
        /// boundaryRegionManager is a child of baseStation.
        /// </summary>
        public GameObject baseStation = null;
        public GameObject boundaryRegionManager = null;
        
        /// <summary>
        ///     判断当前相机是否正在加载还是已经加载完成
        /// </summary>
        bool _blLoadingCamera = false;

        /// <summary>
        ///     判断ZTVR相机对象是否已经初始化完成了
        /// </summary>
        bool _blInit = false;

        /// <summary>
        ///     加载VRCamera资源对象完成事件
        /// </summary>
        public Action<GameObject> OnResInitFinish;

        /// <summary>
        /// Passes the camera straight to the NoloVR_System instance; nothing is stored here.
        /// </summary>
        public void SetVRCamera(GameObject camera)
        {
            NoloVR_System.GetInstance().SetVRCamera(camera);
        }

        /// <summary>
        /// 预制资源数据初始化
        /// </summary>
        public void InitDeviceData(Action<GameObject> callback = null)
        {
            // A call made while a load is pending, or after success, returns at once and never
            // invokes its callback; a caller after success can read noloResourceObj instead.
            if (_blInit || _blLoadingCamera)
            {
                return;
            }

            InputAssetLoader.LoadCameraResource((go) =>
            {
                // A null prefab leaves nothing instantiated, and neither the callback nor the
                // event runs.
                if (go == null)
                {
                    return;
                }
                noloResourceObj = UnityEngine.GameObject.Instantiate(go) as GameObject;
                noloResourceObj.name = "[SRCameraRoot]";
                // The copy is renamed and kept across scene loads, so the rig survives a scene
                // change.
                UnityEngine.Object.DontDestroyOnLoad(noloResourceObj);
                try
                {
                    // Each component is added only when the prefab lacks it, so components already
                    // set up on the prefab keep their settings.
                    if (noloResourceObj.GetComponent<NoloVR_Manager>() == null)
                    {
                        NoloVR_Manager noloVR = noloResourceObj.AddComponent<NoloVR_Manager>();
                        noloVR.turnAroundButtonType = TurnAroundButtonType.Menu;
                    }

                    if (noloResourceObj.GetComponent<CYNETEC_PlayArea>() == null)
                    {
                        noloResourceObj.AddComponent<CYNETEC_PlayArea>();
                    }

                    if (noloResourceObj.GetComponent<ZT_AppInfo>() == null)
                    {
                        ZT_AppInfo appInfo = noloResourceObj.AddComponent<ZT_AppInfo>();
                        appInfo.appKey = "12345678";
                    }

                    // Transform.Find returns null for a missing child, so reading gameObject then
                    // throws; the catch below turns any missing name in this chain into a failed
                    // initialisation.
                    rotater = noloResourceObj.transform.Find("Rotater").gameObject;

                    slider = rotater.transform.Find("Slider").gameObject;
                    leftCtrl = slider.transform.Find("LeftController").gameObject;
                    // The device type set here is what GetControllerGameObject and GetControlIndex
                    // match against, so the left controller must carry LeftController.
                    if (leftCtrl.GetComponent<NoloVR_TrackedDevice>() == null)
                    {
                        NoloVR_TrackedDevice noloTrack = leftCtrl.AddComponent<NoloVR_TrackedDevice>();
                        noloTrack.deviceType = CYNETECDeviceType.LeftController;
                    }

                    // This NOLO_Controller child becomes the hand's default model, which SRNoloPad
                    // shows until ChangePadModel replaces it.
                    leftCtrlModel = leftCtrl.transform.Find("NOLO_Controller").gameObject;
                    if (leftCtrlModel.GetComponent<NoloVR_Model>() == null)
                    {
                        leftCtrlModel.AddComponent<NoloVR_Model>();
                    }

                    rightCtrl = slider.transform.Find("RightController").gameObject;
                    if (rightCtrl.GetComponent<NoloVR_TrackedDevice>() == null)
                    {
                        NoloVR_TrackedDevice noloTrack = rightCtrl.AddComponent<NoloVR_TrackedDevice>();
                        noloTrack.deviceType = CYNETECDeviceType.RightController;
                    }

                    rightCtrlModel = rightCtrl.transform.Find("NOLO_Controller").gameObject;
                    if (rightCtrlModel.GetComponent<NoloVR_Model>() == null)
                    {
                        rightCtrlModel.AddComponent<NoloVR_Model>();
                    }

                    // The headset is the third tracker, which brings NoloDevice's cache to the
                    // three entries it expects.
                    hmd =  slider.transform.Find("Hmd(camera)").gameObject;
                    if (hmd.GetComponent<NoloVR_TrackedDevice>() == null)
                    {
                        NoloVR_TrackedDevice noloTrack = hmd.AddComponent<NoloVR_TrackedDevice>();
                        noloTrack.deviceType = CYNETECDeviceType.Hmd;
                    }

                    baseStation = slider.transform.Find("Basestation").gameObject;
                    if (baseStation.GetComponent<NoloVR_BaseStation>() == null)
                    {
                        baseStation.AddComponent<NoloVR_BaseStation>();
                    }

                    boundaryRegionManager = baseStation.transform.Find("BoundaryRegionManager").gameObject;
                    if (boundaryRegionManager.GetComponent<BoundaryRegion_Manager>() == null)
                    {
                        BoundaryRegion_Manager brm = baseStation.AddComponent<BoundaryRegion_Manager>();
                        brm.baseStation = boundaryRegionManager.transform.Find("base").gameObject;
                    }

                    // Set only after every lookup above has succeeded.
                    _blInit = true;
                }
                catch (Exception e)
                {
                    // On failure both the callback and the event receive null, and the half-built
                    // root is destroyed so a later call starts from scratch.
                    Debug.LogError($"初始化NOLO设备资源失败。#Error Code{e.Message}");
                    callback?.Invoke(null);
                    OnResInitFinish?.Invoke(null);

                    UnityEngine.Object.Destroy(noloResourceObj);
                    noloResourceObj = null;
                    _blInit = false;
                }
                finally
                {
                    // Runs on both paths. The success notifications sit here so they fire only
                    // when _blInit is still true after the try.
                    _blLoadingCamera = false;
                    if (_blInit)
                    {
                        callback?.Invoke(noloResourceObj);
                        OnResInitFinish?.Invoke(noloResourceObj);
                    }
                }
            });
            // Marks the load as pending, so the guard at the top turns away overlapping calls.
            _blLoadingCamera = true;
        }

        /// <summary>
        ///     设置所有ZTVR设备的KeyCode集合
        /// </summary>
        public void InitKeyCodeList()
        {
            // Clearing first means repeat calls rebuild the lists instead of appending duplicates.
            _noloKeyCodeList.Clear();
            _noloLeftKeyCodeList.Clear();
            _noloRightKeyCodeList.Clear();
            foreach (var enumValue in Enum.GetValues(typeof(SRInputDeviceLib.VLKeyCode)))
            {
                var keyCode = (SRInputDeviceLib.VLKeyCode) enumValue;
                // Membership rests on enum order. Every value from Nolo_TouchPad_L to
                // Nolo_TouchPadRight_R is a CYNETEC key; values up to Nolo_TouchPadRight_L are
                // left, and values from Nolo_TouchPad_R are right. For example, Nolo_Menu_L goes
                // into both the left list and the full list.
                if (keyCode >= SRInputDeviceLib.VLKeyCode.Nolo_TouchPad_L && keyCode <= SRInputDeviceLib.VLKeyCode.Nolo_TouchPadRight_R)
                {
                    if (keyCode >= SRInputDeviceLib.VLKeyCode.Nolo_TouchPad_L && keyCode <= SRInputDeviceLib.VLKeyCode.Nolo_TouchPadRight_L)
                    {
                        _noloLeftKeyCodeList.Add(keyCode);
                    }
                    else if (keyCode >= SRInputDeviceLib.VLKeyCode.Nolo_TouchPad_R && keyCode <= SRInputDeviceLib.VLKeyCode.Nolo_TouchPadRight_R)
                    {
                        _noloRightKeyCodeList.Add(keyCode);
                    }

                    // The full list gets every key in the range, including any value between the
                    // two hand ranges that matches neither hand.
                    _noloKeyCodeList.Add(keyCode);
                }
            }
        }

        /// <summary>
        ///     获取ZTVR设备的全部HKeyCode
        /// </summary>
        /// <returns></returns>
        public List<SRInputDeviceLib.VLKeyCode> GetVLKeyCode()
        {
            // Returns the live list, which is empty until InitKeyCodeList runs.
            return _noloKeyCodeList;
        }

        /// <summary>
        ///     获取ZTVR左手设备的全部HKeyCode
        /// </summary>
        /// <returns></returns>
        public List<SRInputDeviceLib.VLKeyCode> GetLeftVLKeyCode()
        {
            return _noloLeftKeyCodeList;
        }

        /// <summary>
        ///     获取ZTVR右手设备的全部HKeyCode
        /// </summary>
        /// <returns></returns>
        public List<SRInputDeviceLib.VLKeyCode> GetRightVLKeyCode()
        {
            return _noloRightKeyCodeList;
        }

        /// <summary>
        ///     移除系统键盘KeyCode
        /// </summary>
        public void RemovePCKeyCode()
        {
            // Passes the full CYNETEC list, which stays empty until InitKeyCodeList has run.
            SRInputDeviceLib.SRVLKeyName.Instance.RemovePCKeyCode(_noloKeyCodeList);
        }

        #region 获取对应的KeyCode按键状态

        /// <summary>
        ///     检查是否有对应的按键按下
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool GetKey(SRInputDeviceLib.VLKeyCode key)
        {
            // Keys absent from the static table, such as ordinary keyboard codes, report false
            // rather than throwing.
            NoloDeviceDataWarp deviceDataWarp = GetNoloButton(key);
            if (deviceDataWarp == null)
            {
                return false;
            }

            // controlIndex is cast straight to CYNETECDeviceType. The 1 and 2 in the table must
            // therefore match that enum's values for the left and right controllers.
            return CYNETEC_Controller.GetDevice((CYNETECDeviceType) deviceDataWarp.controlIndex)
                .GetNoloButtonPressed(deviceDataWarp.cynetecButtonId);
        }

        /// <summary>
        ///     检查是否有对应的按键按下
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool GetKey(string key)
        {
            // The string overload matches the table's names; for example, Nolo_Trigger_R maps to
            // controller 2 and Trigger.
            NoloDeviceDataWarp deviceDataWarp = GetNoloButton(key);
            if (deviceDataWarp == null)
            {
                return false;
            }

            return CYNETEC_Controller.GetDevice((CYNETECDeviceType) deviceDataWarp.controlIndex)
                .GetNoloButtonPressed(deviceDataWarp.cynetecButtonId);
        }

        /// <summary>
        ///     检查是否有对应的按键触发
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool GetKeyDown(SRInputDeviceLib.VLKeyCode key)
        {
            // Asks for GetNoloButtonDown rather than the pressed state, so the result is the
            // button's down state as CYNETEC_Controller reports it.
            NoloDeviceDataWarp deviceDataWarp = GetNoloButton(key);
            if (deviceDataWarp == null)
            {
                return false;
            }

            return CYNETEC_Controller.GetDevice((CYNETECDeviceType) deviceDataWarp.controlIndex)
                .GetNoloButtonDown(deviceDataWarp.cynetecButtonId);
        }

        /// <summary>
        ///     检查是否有对应的按键触发
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool GetKeyDown(string key)
        {
            NoloDeviceDataWarp deviceDataWarp = GetNoloButton(key);
            if (deviceDataWarp == null)
            {
                SRInputDeviceLib.SRVLKeyName.pcKeyName.Contains(key);

                return false;
            }

            return CYNETEC_Controller.GetDevice((CYNETECDeviceType) deviceDataWarp.controlIndex)
                .GetNoloButtonDown(deviceDataWarp.cynetecButtonId);
        }

        /// <summary>
        ///     检查是否有对应的按键释放
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool GetKeyUp(SRInputDeviceLib.VLKeyCode key)
        {
            // Same lookup as GetKey, but reads the release state.
            NoloDeviceDataWarp deviceDataWarp = GetNoloButton(key);
            if (deviceDataWarp == null)
            {
                return false;
            }

            return CYNETEC_Controller.GetDevice((CYNETECDeviceType) deviceDataWarp.controlIndex)
                .GetNoloButtonUp(deviceDataWarp.cynetecButtonId);
        }

        /// <summary>
        ///     检查是否有对应的按键释放
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool GetKeyUp(string key)
        {
            NoloDeviceDataWarp deviceDataWarp = GetNoloButton(key);
            if (deviceDataWarp == null)
            {
                return false;
            }

            return CYNETEC_Controller.GetDevice((CYNETECDeviceType) deviceDataWarp.controlIndex)
                .GetNoloButtonUp(deviceDataWarp.cynetecButtonId);
        }
        
        private NoloDeviceDataWarp GetNoloButton(SRInputDeviceLib.VLKeyCode keycode)
        {
            // Linear search that returns the first entry with this code, or null when none
            // matches.
            SRNoloCodeInfo codeinfo = s_codeinfosList.Find(x => x.vlkeycode == keycode);
            if (codeinfo == null)
            {
                return null;
            }

            return codeinfo.data;
        }

        private NoloDeviceDataWarp GetNoloButton(string keycode)
        {
            // The string comparison is exact and case-sensitive, so nolo_trigger_r finds nothing
            // and callers get false.
            SRNoloCodeInfo codeinfo = s_codeinfosList.Find(x => x.skeycode == keycode);
            if (codeinfo == null)
            {
                return null;
            }

            return codeinfo.data;
        }

        /// <summary>
        ///     获取指定设备对象
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public GameObject GetControllerGameObject(int index)
        {
            // The NoloDevice getter refreshes the static cache before s_noloDevice is indexed. The
            // loop returns the first tracker whose device type, as an int, equals index, or null
            // when none does, as before InitDeviceData has run.
            for (int i = 0; i < NoloDevice.Count; i++)
            {
                NoloVR_TrackedDevice track = s_noloDevice[i];
                if (track != null && (int) track.deviceType == index)
                {
                    return track.gameObject;
                }
            }

            return null;
        }

        #endregion

        public void Dispose()
        {
            // Clears the static tracker cache and every reference and flag, so InitDeviceData and
            // InitKeyCodeList can run again. The instantiated root is only dereferenced here, not
            // destroyed.
            s_noloDevice.Clear();
            
            _noloLeftKeyCodeList.Clear();
            _noloRightKeyCodeList.Clear();
            _noloKeyCodeList.Clear();
            _inputAssetLoader = null;
            noloResourceObj = null;
            rotater = null;
            slider= null;
            leftCtrl=null;
            leftCtrlModel=null;
            rightCtrl=null;
            rightCtrlModel = null;
            hmd= null;
            baseStation=null;
            boundaryRegionManager=null;
            _blLoadingCamera = false;
            _blInit = false;
            // Subscribers are dropped as well, so they must subscribe again after a fresh
            // initialisation.
            OnResInitFinish = null;
        }

    }
}
