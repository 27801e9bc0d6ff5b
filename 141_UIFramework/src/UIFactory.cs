/*
 * Builds UI screens from JSON description files and keeps them by control ID for later lookup by
 * ID or name. Initialize must run first: it records the asset bundle directory and loads the
 * "uiframebasic" bundle, and only its completion callback sets the ready flag that the public
 * methods check. CreateUI reads the file's "type" to pick a control class, lets that control read
 * its data, then CreateUICompl instantiates its prefab, wires the component and finishes creation.
 * The finished component goes into _uiDic under the control's ID, which is what GetUIById and
 * GetUIByName search.
 */
using UnityEngine;
using System;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UnityEngine.UI;
using System.IO;
using System.Linq;
using ResourceComponent;
using MessageCommunication;

namespace UIFramework
{
    /// <summary>
    /// UI工厂类
    /// </summary>
    public class UIFactory : MonoSingletonBase<UIFactory>
    {
        /// <summary>
        /// Created screens keyed by controlID; a later creation with an ID already present is not
        /// stored.
        /// </summary>
        private Dictionary<int, UIControlBaseComponent> _uiDic = new Dictionary<int, UIControlBaseComponent>();
        private bool _initDone = false;
        public bool InitDone { get { return _initDone; } }
        public event Action OnInitCompletedEvent;

        private string _abDir;
        public string AbDir
        {
            get
            {
                // Falls back to the default directory when Initialize has not supplied one, or
                // supplied an empty one.
                if (string.IsNullOrEmpty(_abDir)) _abDir = UIHelper.UIABDefaultDir;
                return _abDir;
            }
        }

        private AndroidCommunicator _androidCommunicator;
        public AndroidCommunicator AndroidCommunicator
        {
            get
            {
                // Resolved lazily on first use and then reused.
                if (_androidCommunicator == null)
                    _androidCommunicator = CommunicationComponentManager.Instance.GetDefaultCommunicator();
                return _androidCommunicator;
            }
        }
        /// <summary>
        /// 初始化UI资源目录
        /// </summary>
        /// <param name="abDir"></param>
        public void Initialize(string abDir)
        {
            // The flag is set only inside the load callback, so calls made before the bundle
            // finishes each replace the directory and start another load.
            if (!_initDone)
            {
                _abDir = abDir;
                ABManager.Instance.AsyncLoadAB(abDir, "uiframebasic", (ab, info) =>
                {
                    _initDone = true;
                    if (OnInitCompletedEvent != null) OnInitCompletedEvent();
                });
            }
        }

        #region 创建UI
        /// <summary>
        /// 异步创建界面
        /// </summary>
        /// <param name="uiParam">UI创建参数</param>
        /// <param name="bactive">是否激活</param>
        /// <param name="parent">父项</param>
        /// <param name="callback">创建完成回调</param>
        public void CreateUI(UIFrameParam uiParam, bool bactive = true, Transform parent = null, Action<int> callback = null) 
        {
            // Creation needs the base bundle that Initialize loads, so it stops here with a log
            // and no callback.
            if (!_initDone)
            {
                Debug.LogError("## Uni Error ## Cls:UIFactory Func:CreateUI Info:Uninitialized");
                return;
            }
            string extension = Path.GetExtension(uiParam.filePath);
            // Only ".json" paths are handled; any other extension returns without creating
            // anything or calling the callback.
            if (extension.Equals(".json"))
            {
                // A fresh object's instance ID gives the fallback control an ID when the type
                // lookup fails.
                var obj = new UnityEngine.Object();
                UIControlBase ctrl = new UIControlBase(obj.GetInstanceID());

                JsonHelper.TryReadJsonFromFile<JObject>(uiParam.filePath, (jObj) =>
                {
                    // If reading "type" or creating a class by that name throws, a plain
                    // UIControlBase is used instead.
                    try
                    {
                        string ctrlTypeName;
                        JsonHelper.TryGetJObjStrValByKey(jObj, "type", out ctrlTypeName);
                        ctrl = PluginHelper.CreateClassByName<UIControlBase>("UIFramework", ctrlTypeName, null);
                    }
                    catch
                    {
                        ctrl = new UIControlBase(obj.GetInstanceID());
                    }

                    ctrl.ReadData(uiParam.filePath, () =>
                    {
                        CreateUICompl(ctrl, uiParam, parent, (ctrlCompl) =>
                        {
                            // Activation waits until creation is complete, because CreateUICompl
                            // keeps the object hidden.
                            if (ctrlCompl != null) ctrlCompl.gameObject.SetActive(bactive);
                            if (_uiDic != null)
                            {
                                if (!_uiDic.ContainsKey(ctrl.controlID))
                                    _uiDic.Add(ctrl.controlID, ctrlCompl);
                            }
                            // The ID is passed even when the entry was skipped as a duplicate.
                            if (callback != null) callback(ctrl.controlID);
                        });
                    });
                });
            }
        }

        /// <summary>
        /// 通过界面ID获取界面
        /// </summary>
        public UIControlBaseComponent GetUIById(int id)
        {
            if (!_initDone)
            {
                Debug.LogError("## Uni Error ## Cls:UIFactory Func:GetUIById Info:Uninitialized");
                return null;
            }
            UIControlBaseComponent ctrlCompl = null;
            if (_uiDic != null)
            {
                // Unknown IDs return null rather than throwing.
                if(_uiDic.ContainsKey(id)) ctrlCompl = _uiDic[id];
            }
            return ctrlCompl;
        }

        /// <summary>
        /// 通过界面名称获取界面
        /// </summary>
        public UIControlBaseComponent[] GetUIByName(string name)
        {
            if (!_initDone)
            {
                Debug.LogError("## Uni Error ## Cls:UIFactory Func:GetUIByName Info:Uninitialized");
                return null;
            }
            UIControlBaseComponent[] compls = null;
            try
            {
                if (_uiDic != null)
                {
                    // Scans every stored screen and compares each one's control name exactly, so
                    // several screens can share a name and an empty array means no match.
                    compls = _uiDic.Where((q) =>
                    {
                        return q.Value.UIControl.Name == name;
                    }).Select(q => q.Value).ToArray();
                }
            }
            catch (Exception e)
            {
                // On any exception during the scan, the error is logged and null is returned
                // rather than a partial array.
                Debug.LogErrorFormat("## Uni Error ## Cls:UIFactory Func:GetUIByName Name:{0} Info:{1}", name, e);
            }
            return compls;
        }
        #endregion

        #region 内部使用
        /// <summary>
        /// Instantiates the control's prefab under parent and completes it asynchronously. If no
        /// object comes back, the callback is never called, so CreateUI's callback does not fire
        /// either.
        /// </summary>
        private void CreateUICompl(UIControlBase ctrl, UIFrameParam uiParam, Transform parent, Action<UIControlBaseComponent> callback)
        {
            UIControlBaseComponent resCtrlCompl = null;
            UIHelper.CreateControl(ctrl.GetPrefabName(), (obj) =>
            {
                if (obj != null)
                {
                    // Hidden until Create finishes, so the caller decides its final visibility.
                    obj.SetActive(false);
                    resCtrlCompl = obj.GetComponent<UIControlBaseComponent>();
                    // The component acts as its own root, and all fields are set before Create
                    // runs, since Create may rely on them.
                    resCtrlCompl.rootCompl = resCtrlCompl;
                    resCtrlCompl.resAbDir = uiParam.resAbDir;
                    resCtrlCompl.resAbName = uiParam.resAbName;
                    resCtrlCompl.UIControl = ctrl;
                    resCtrlCompl.Create(uiParam.filePath, () =>
                    {
                        if (callback != null) callback(resCtrlCompl);
                    });
                }
            },parent);
        }
        #endregion

        #region 系统事件
        private void OnApplicationQuit()
        {
            // Unity calls this on exit; every loaded bundle is unloaded, with true passed to
            // UnloadAll.
            ABManager.Instance.UnloadAll(true);
        }
        #endregion
    }
}
