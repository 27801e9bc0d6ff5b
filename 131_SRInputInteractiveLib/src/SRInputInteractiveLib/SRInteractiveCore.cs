using System;
using System.Collections.Generic;
using Autofac;
using MinoLix.VLEventSystems;
using SRInputDeviceLib;
using SRInputEventSystemLib;
using SRInputPerformanceLib;
using UnityEngine;

// The interaction core the part's components build on (the base component, its agents, the
// callback data and the drag-hold bookkeeping), written from the part's callers.
namespace SRInputInteractiveLib
{
    /// <summary>
    /// Base of every interactive component: keyed callbacks, ignore list, device support and enable state,
    /// attached to an event object of 130's event system.
    /// </summary>
    public class SRInteractiveComponent : SREventComponent, ISRPerformance, ISRDataMigrationBase
    {
        public SRInteractiveData m_cCallBackInfo = new SRInteractiveData();
        public Dictionary<string, Action<SRInteractiveData>> _dicInteractiveInfo = new Dictionary<string, Action<SRInteractiveData>>();
        public Action<SRInteractiveData> m_InteractiveAction;
        public List<GameObject> ignoreObjectList = new List<GameObject>();
        public SupportDevice support = SupportDevice.ALL;
        public bool EnableCtrl = true;
        public bool _autoReleaseCom;
        public bool isSupportMutilHandleControl;

        public ISREventObject IObject
        {
            get { return eventobject; }
        }

        public override void Init()
        {
            base.Init();
            m_cCallBackInfo.m_goInteractiveObj = gameobject;
            m_cCallBackInfo.m_strPath = objPath;
            m_cCallBackInfo.m_strParam = strParam;
        }

        /// <summary>
        /// Hands the data to every callback set on this component (the button that raised the event is not filtered on).
        /// </summary>
        public void CallBackInvoke(string customButton, SRInteractiveData data)
        {
            if (data.m_goInteractiveObj == null) data.m_goInteractiveObj = gameobject;
            if (string.IsNullOrEmpty(data.m_strPath)) data.m_strPath = objPath;
            if (string.IsNullOrEmpty(data.m_strParam)) data.m_strParam = strParam;
            foreach (Action<SRInteractiveData> action in new List<Action<SRInteractiveData>>(_dicInteractiveInfo.Values))
            {
                action?.Invoke(data);
            }
        }

        /// <summary>The settings a replacing component takes over (shared by reference).</summary>
        public virtual SRPerformanceMigrateDataBase GetDataToBeMigrate()
        {
            SRPerformanceMigrateDataBase data = new SRPerformanceMigrateDataBase();
            data.ignoreObjectList = ignoreObjectList;
            data.EnableCtrl = EnableCtrl;
            data.AutoReleaseCom = _autoReleaseCom;
            data._dicInteractiveInfo = _dicInteractiveInfo;
            data.m_InteractiveAction = m_InteractiveAction;
            data.support = support;
            return data;
        }

        public virtual void MigrateData(SRPerformanceMigrateDataBase data)
        {
            if (data == null) return;
            ignoreObjectList = data.ignoreObjectList ?? new List<GameObject>();
            EnableCtrl = data.EnableCtrl;
            _autoReleaseCom = data.AutoReleaseCom;
            _dicInteractiveInfo = data._dicInteractiveInfo ?? new Dictionary<string, Action<SRInteractiveData>>();
            m_InteractiveAction = data.m_InteractiveAction;
            support = data.support;
        }

        /// <summary>True when the handle holds no object (another handle has this one), so it must not drive the drag.</summary>
        public bool CheckObjectMutilDrag(int handelIndex = -1)
        {
            return !SRDragObjectInfoCenter.IsHandleHoldObject(handelIndex);
        }

        public virtual void AddIgnoreObject(GameObject target)
        {
            if (target != null && !ignoreObjectList.Contains(target)) ignoreObjectList.Add(target);
        }

        public virtual void RemoveIgnoreObject(GameObject target)
        {
            ignoreObjectList.Remove(target);
        }

        public virtual void RemoveAllIgnoreObject()
        {
            ignoreObjectList.Clear();
        }

        public virtual void SetCallBack(string key, Action<SRInteractiveData> action)
        {
            _dicInteractiveInfo[key] = action;
        }

        public virtual void RemoveCallBack(string key)
        {
            _dicInteractiveInfo.Remove(key);
        }

        public virtual void ClearCallBack()
        {
            _dicInteractiveInfo.Clear();
        }

        public virtual void SetIgnoreGameObject(string[] paths)
        {
            if (paths == null) return;
            foreach (string path in paths)
            {
                GameObject go = GameObject.Find(path);
                if (go != null) AddIgnoreObject(go);
            }
        }

        public virtual void SetEnableCtrl(bool enable)
        {
            EnableCtrl = enable;
        }

        public virtual bool GetIgnoreObject(GameObject target)
        {
            return ignoreObjectList.Contains(target);
        }

        public virtual int GetIgnoreObjectCount()
        {
            return ignoreObjectList.Count;
        }

        public virtual void SetSupport(SupportDevice device)
        {
            support = device;
        }

        public virtual void SetAutoReleaseComponent(bool stauts)
        {
            _autoReleaseCom = stauts;
        }

        public virtual void SetEventTriggerType(int type)
        {
            if (eventobject != null) eventobject.eventTriggerType = type;
        }

        public virtual void SetMutilHandleControlSupport(bool isSupport)
        {
            isSupportMutilHandleControl = isSupport;
        }

        public virtual void SetIgnoreGlobalEvent(bool isIgnore)
        {
            IgnoreGlobalEvent = isIgnore;
        }
    }

    /// <summary>
    /// A component that hands its work to the manipulates of the current platform (resolved from the container
    /// under each platform key, "Mouse", "Touch", "VRRay", "VRTrigger", "Gesture").
    /// </summary>
    public class BaseComponentAgent<T> : SRInteractiveComponent, ISRPerformanceAgent where T : class
    {
        public Dictionary<string, T> manipulates = new Dictionary<string, T>();

        /// <summary>The agent itself as the component whose callback data its manipulates share.</summary>
        protected SRInteractiveComponent SRInteractiveComponent
        {
            get { return this; }
        }

        public virtual void SetSupportPlatform(List<string> platformList)
        {
            manipulates.Clear();
            if (platformList == null) return;
            foreach (string key in platformList)
            {
                if (manipulates.ContainsKey(key) || !DependencyInjection.Container.IsRegisteredWithKey<T>(key)) continue;
                T manipulate = DependencyInjection.Container.ResolveKeyed<T>(key);
                ISRBaseManipulate baseManipulate = manipulate as ISRBaseManipulate;
                if (baseManipulate != null) baseManipulate.SetAgent(this);
                manipulates.Add(key, manipulate);
            }
        }
    }

    /// <summary>
    /// Which handle (mouse, finger, controller) holds which dragged object.
    /// </summary>
    public static class SRDragObjectInfoCenter
    {
        public static bool isMoveComActive;
        public static bool isMoveComRayActive;
        static readonly Dictionary<int, GameObject> holds = new Dictionary<int, GameObject>();

        /// <summary>Holds target by the handle (null releases it); without multi-handle control one object takes one handle.</summary>
        public static bool TryHoldGameObject(int handle, GameObject target, bool mutilHandle)
        {
            if (target == null)
            {
                return holds.Remove(handle);
            }
            if (!mutilHandle)
            {
                foreach (KeyValuePair<int, GameObject> pair in holds)
                {
                    if (pair.Value == target && pair.Key != handle) return false;
                }
            }
            holds[handle] = target;
            return true;
        }

        public static bool IsHandleHoldObject(int handle)
        {
            GameObject go;
            return holds.TryGetValue(handle, out go) && go != null;
        }
    }

    /// <summary>
    /// The data a performance hands its callbacks.
    /// </summary>
    public class SRInteractiveData
    {
        public string m_strInteractiveType;
        public string m_strType;
        public GameObject m_goInteractiveObj;
        public string m_strPath;
        public string m_strParam;
        public Vector3 m_v3Offset;
        public Vector3 m_v3EulerAngles;
        public Vector3 m_v3WorldPosition;
        public Vector3 m_ScaleOffset;
        public Vector2 m_v2ScreenPosition;
        public Vector2 mouseDelta;
        public float ScrollDelta;
        public float m_fProcess;
        public float m_fContinueTime;
        public float m_distance;
        public float max_distance;
        public Vector3 m_hitposition;
        public int m_nVrHandIndex;
        public bool m_bFocus;
        public bool m_bEnter;
        public bool m_bClickNothing;
        public string keyCode;
        public float MoveSpeed;
        public Vector3 MoveDirect;
        public float MoveSpeedInDragEnd;
        public Vector3 MoveDirectInDragEnd;
        public SRInteractiveDataParam m_interactiveDataParam;
        public HashSet<VLKeyCode> m_hashKeysCode;
        public HashSet<string> m_HashKeysName;
        public GameObject m_cureentSelectUI;
        public List<Transform> m_selectUIChilds = new List<Transform>();

        public void Reset()
        {
            m_strType = null;
            m_v3Offset = m_v3EulerAngles = m_v3WorldPosition = m_ScaleOffset = m_hitposition = Vector3.zero;
            m_v2ScreenPosition = mouseDelta = Vector2.zero;
            ScrollDelta = m_fProcess = m_fContinueTime = m_distance = max_distance = 0f;
            m_nVrHandIndex = 0;
            m_bFocus = m_bEnter = m_bClickNothing = false;
            keyCode = null;
            MoveSpeed = MoveSpeedInDragEnd = 0f;
            MoveDirect = MoveDirectInDragEnd = Vector3.zero;
            m_interactiveDataParam = null;
            m_hashKeysCode = null;
            m_HashKeysName = null;
            m_cureentSelectUI = null;
            m_selectUIChilds.Clear();
        }

        // A field of this data read by its name (011's scripts read the last event's fields so); the type's default when
        // there is no such field or it holds another type.
        T GetParam<T>(string name)
        {
            System.Reflection.FieldInfo field = name == null ? null : GetType().GetField(name);
            object value = field != null ? field.GetValue(this) : null;
            return value is T ? (T)value : default(T);
        }

        public string GetStringParam(string name) { return GetParam<string>(name) ?? string.Empty; }
        public bool GetBoolParam(string name) { return GetParam<bool>(name); }
        public float GetFloatParam(string name) { return GetParam<float>(name); }
        public int GetIntParam(string name) { return GetParam<int>(name); }
        public Vector3 GetVector3Param(string name) { return GetParam<Vector3>(name); }
        public Vector2 GetVector2Param(string name) { return GetParam<Vector2>(name); }
    }
    /// <summary>
    /// The interaction kinds a callback's data names (SRInteractiveData.m_strInteractiveType).
    /// </summary>
    public static class InteractiveType
    {
        public const string Click = "Click";
        public const string ClickBlank = "ClickBlank";
        public const string ClickDown = "ClickDown";
        public const string ClickUp = "ClickUp";
        public const string DoubleClick = "DoubleClick";
        public const string DoubleClickBlank = "DoubleClickBlank";
        public const string DragEnd = "DragEnd";
        public const string DragMove = "DragMove";
        public const string DragStart = "DragStart";
        public const string EnterUI = "EnterUI";
        public const string KeyDown = "KeyDown";
        public const string KeyUp = "KeyUp";
        public const string KeysClick = "KeysClick";
        public const string LonePress = "LonePress";
        public const string Move = "Move";
        public const string MoveOver = "MoveOver";
        public const string PartSlider = "PartSlider";
        public const string PointEnter = "PointEnter";
        public const string RangeEnter = "RangeEnter";
        public const string RangeExit = "RangeExit";
        public const string Rotation = "Rotation";
        public const string Scale = "Scale";
        public const string Scroll = "Scroll";
        public const string Shake = "Shake";
    }

    /// <summary>
    /// Extra data a performance adds to its callback (the move's limit-area state).
    /// </summary>
    public class SRInteractiveDataParam
    {
        public virtual void Clear()
        {
        }
    }

    /// <summary>
    /// A rotation range about one plane's axis and the rotation summed so far.
    /// </summary>
    public class AngleRange
    {
        public bool bSetRange;
        public float Min;
        public float MAX;
        public float m_fRotateSum;
    }
}
