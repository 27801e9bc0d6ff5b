/*
 * Declares the contracts of the interactive-input layer and how they connect. Many component
 * contracts extend ISRPerformance and expose setters for one kind of interaction. Manipulate
 * interfaces extend ISRBaseManipulate, receive an ISRPerformance agent through SetAgent, and take
 * SRVLCustomEventData in pointer handlers such as OnDown, OnDrag and OnEndDrag. The move component
 * combines one IMotor with IMotorSpeedCalculator types, each picked by generic type argument.
 * ISRInputInteractiveManager and ISRPerformanceFactoryMgr attach, fetch and remove components by
 * GameObject or by integer id, and the cursor and guide-line views take their view model as a
 * BindableBase.
 */
using MinoLix.VLEventSystems;
using SRInputDeviceLib;
using SRInputEventSystemLib;
using MinoLix;
using SRInputPerformanceLib;
using SRInteractiveBaseLib;
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Physics = UnityEngine.Physics;

namespace SRInputInteractiveLib
{
    /// <summary>
    /// NotifyAxis has no setter, so callers cannot replace the list itself, only change its
    /// entries; each entry's Invoke takes the same SRVLCustomEventData that OnTouchDrag receives.
    /// </summary>
    public interface ISRCameraInput
    {
        CameraDragData dragData { get; }
        List<ISRCameraBehaviour> NotifyAxis { get; }
        void OnTouchDrag(SRVLCustomEventData eventData);
    }
    /// <summary>
    /// Besides choosing the motor and the speed calculators, the climb, limit-area, prison and
    /// speed-sampling members repeat the parameter lists of IClimbSpeedCalculator,
    /// ILimitAreaSpeedCalculator, IPrisonMotorSpeedCalculator and ISRSpeedTrajectory, and SetBounds
    /// matches IMotorSpeedCalculator.SetBounds, so changing one signature means checking its
    /// counterpart.
    /// </summary>
    public interface ISRMoveComponent : ISRPerformance
    {
        void SetIsKeepOriginalOffset(bool pBool);

        /// <summary>
        /// The motor is named by type rather than passed as an instance; the constraint only
        /// requires T to implement IMotor, whose Init takes the owning GameObject.
        /// </summary>
        void SetMotor<T>() where T : IMotor;

        /// <summary>
        /// 添加移动限制器
        /// </summary>
        /// <typeparam name="T"></typeparam>
        void AddMotorSpeedCalculator<T>() where T : IMotorSpeedCalculator;

        /// <summary>
        /// 移除移动限制器
        /// </summary>
        /// <typeparam name="T"></typeparam>
        void RemoveMotorSpeedCalculator<T>() where T : IMotorSpeedCalculator;

        /// <summary>
        /// Calculators are looked up by type, like the add and remove calls; asking for a derived
        /// interface, e.g. GetMotorSpeedCalculator&lt;ILimitAreaSpeedCalculator&gt;(), gives the
        /// caller that interface's extra members at compile time.
        /// </summary>
        T GetMotorSpeedCalculator<T>() where T : IMotorSpeedCalculator;

        /// <summary>
        /// 清除所有的移动限制器
        /// </summary>
        void ClearMotorSpeedCalculator();

        /// <summary>
        /// 设置移动范围
        /// </summary>
        /// <param name="center"></param>
        /// <param name="size"></param>
        void SetBounds(Vector3 center, Vector3 size);

        /// <summary>
        /// 设置移动平面
        /// </summary>
        /// <param name="type"></param>
        /// <param name="normal"></param>
        /// <param name="point"></param>
        void SetMovePlane(PlaneType type, Vector3 point);

        /// <summary>
        /// Gives the plane directly as a normal and a point on it instead of a PlaneType preset;
        /// for example, normal (0, 1, 0) with point (0, 2, 0) describes the horizontal plane y = 2.
        /// </summary>
        void SetMovePlane(Vector3 normal, Vector3 point);

        /// <summary>
        /// 设置爬台
        /// </summary>
        /// <param name="enable"></param>
        void SetClimbEnable(bool enable);

        /// <summary>
        /// 添加软墙
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        int AddLimitArea(PlaneType type, Vector2 min, Vector2 max);

        /// <summary>
        /// 删除指定软墙
        /// </summary>
        /// <param name="areaId"></param>
        void RemoveLimitArea(int areaId);

        /// <summary>
        /// 清空软墙
        /// </summary> 
        void ClearLimitArea();

        /// <summary>
        /// Has the same name as ILimitAreaSpeedCalculator.RefreshLimitArea; AddLimitArea above
        /// returns an int, and RemoveLimitArea takes an int areaId.
        /// </summary>
        void RefreshLimitArea();

        /// <summary>
        /// Climb ignore entries are ISREventObject instances, the same type IClimbSpeedCalculator
        /// accepts in AddIgnoreObject and returns from GetIgnoreList.
        /// </summary>
        void AddClimbIgnoreObject(ISREventObject interactiveObject);

        void RemoveClimbIgnoreObject(ISREventObject interactiveObject);

        void ClearClimbIgnoreList();

        /// <summary>
        /// Has the same name and float argument as ISRSpeedTrajectory.SetTimeLengthToGetSpeed.
        /// </summary>
        void SetTimeLengthToGetSpeed(float length);

        void EnableTimespeed(bool enable);

        void SetBreakMove(bool status);
        /// <summary>
        /// Has the same Bounds-plus-two-vectors shape as
        /// IPrisonMotorSpeedCalculator.SetPrisonLimit, where the first vector is named anchor
        /// instead of center; ClearPrisonLimit and IsPrisonLock also have counterparts there.
        /// </summary>
        void SetPrisonLimit(Bounds bounds, Vector3 center, Vector3 angle);
        void ClearPrisonLimit();

        /// <summary>
        /// 是否禁止牢笼
        /// </summary>
        bool IsPrisonLock { get; set; }
    }

    /// <summary>
    /// Init takes no arguments; the agent arrives through SetAgent from ISRBaseManipulate, and
    /// m_cCallBackInfo and dicInteractiveInfo can both be set from outside.
    /// </summary>
    public interface ISRMoveManipulate : ISRBaseManipulate
    {
        void Init();

        SRInteractiveData m_cCallBackInfo { get; set; }

        /// <summary>
        /// Maps string keys to callbacks taking SRInteractiveData; ISRCursorManipulate,
        /// ISRRotateManipulate and ISRPartSliderManipute declare the same settable property.
        /// </summary>
        Dictionary<string, Action<SRInteractiveData>> dicInteractiveInfo { get; set; }

        void OnDown(SRVLCustomEventData eventData);
        void OnBeginDrag(SRVLCustomEventData eventData);
        void OnDrag(SRVLCustomEventData eventData);
        void OnEndDrag(SRVLCustomEventData eventData);

        /// <summary>
        /// Unlike the pointer handlers above, process receives no event data.
        /// </summary>
        void process();
    }

    /// <summary>
    /// Direction and speed are read separately, as a Vector3 from GetDirect and a float from
    /// GetSpeed; Enable has no setter, and the tracked object is given through SetObject.
    /// </summary>
    internal interface ISRSpeedTrajectory
    {
        bool Enable { get; }

        void SetObject(GameObject gObject);
        void Start();
        void End();
        void ResetAllData();
        void Clear();
        void SetTimeLengthToGetSpeed(float length);
        Vector3 GetDirect();
        float GetSpeed();
        void Update();
    }

    /// <summary>
    /// Calculate takes an offset and returns a Vector3; RefreshBounds comes in a parameterless form
    /// and in a form that takes measured bounds plus the offset of their centre.
    /// </summary>
    public interface IMotorSpeedCalculator
    {
        Vector3 Calculate(Vector3 pOffset);
        /// <summary>
        /// The payload is typed as object, so each implementation decides what it expects and has
        /// to cast it.
        /// </summary>
        void Init(object pData);
        void Update();
        void RefreshBounds();
        /// <summary>
        /// Takes the bounds and the offset of their centre from the object that the mover has just measured.
        /// </summary>
        void RefreshBounds(Bounds bounds, Vector3 offset);
        /// <summary>
        /// Takes the same center and size vectors as ISRMoveComponent.SetBounds and
        /// IPrisonMotorSpeedCalculator.RefreshCenterPrison.
        /// </summary>
        void SetBounds(Vector3 center, Vector3 size);
    }

    /// <summary>
    /// isEnterPrison, isMouseEnterPrison and the int fleeDir can only be read; IsPrisonLock is the
    /// one settable member, matching the property of the same name on ISRMoveComponent.
    /// </summary>
    public interface IPrisonMotorSpeedCalculator : IMotorSpeedCalculator
    {
        bool isEnterPrison { get; }
        bool isMouseEnterPrison { get; }
        int fleeDir { get; }

        bool IsPrisonLock { get;set; }


        void SetPrisonLimit(Bounds bounds, Vector3 anchor, Vector3 angle);
        void ClearPrisonLimit();

        void RefreshCenterPrison(Vector3 center, Vector3 size);
    }

    /// <summary>
    /// 鼠标类别
    /// </summary>
    public enum CursorType : int
    {
        /// <summary>
        /// 鼠标进
        /// </summary>
        Enter   = 0,
        /// <summary>
        /// 鼠标拖动
        /// </summary>
        Drag    = 1,
        /// <summary>
        /// 鼠标出去
        /// </summary>
        Exit    = 2,
        /// <summary>
        /// 鼠标选择
        /// </summary>
        Rotate  = 3,
        /// <summary>
        /// 鼠标点击
        /// </summary>
        Click   = 4
    }

    /// <summary>
    /// FocusCamera类型
    /// </summary>
    public enum FocusMode
    {
        /// <summary>
        /// ISRCameraFocus.SetFocusMode takes a plain int, so passing this enum needs a cast; with
        /// these explicit values, (int)FocusMode.Object is 1.
        /// </summary>
        HitPoint = 0,
        Object = 1
    }

    /// <summary>
    /// 拳击人物类型
    /// </summary>
    public enum DragMoveType
    {
        /// <summary>
        /// ISRDragGridMoveComponent.SetDragMoveType takes this enum directly; the explicit values
        /// keep int casts the same even if the members are reordered.
        /// </summary>
        DragMove    =0,
        ClickMove   =1
    }

    /// <summary>
    /// 计算类型
    /// </summary>
    public enum CalculateType
    {
        /// <summary>
        /// ISRKeyPhysicalAxis.SetCalculateType takes one of these values.
        /// </summary>
        OnlyOnce    = 0,    //仅计算一次
        AddUp       = 1     //累加计算
    }

    /// <summary>
    /// Dictionary添加删除类型
    /// </summary>
    public enum DicAddRemoveType
    {
        /// <summary>
        /// Values 1 to 4 match the four raycast operations on ISRGuideLineViewComponent, and each
        /// value n + 4 is the same name with End appended; for example, AddRaycastMethod is 1 and
        /// AddRaycastMethodEnd is 5.
        /// </summary>
        None = 0,
        AddRaycastMethod = 1,
        RemoveRaycastMethod = 2,
        RemoveModelMethod = 3,
        RemoveAll = 4,
        AddRaycastMethodEnd = 5,
        RemoveRaycastMethodEnd = 6,
        RemoveModelMethodEnd = 7,
        RemoveAllEnd = 8,
    }
    /// <summary>
    /// Repeats the setup methods of ISRCameraControl (control object, follow target, theory
    /// position, six axis setters, Reset, Destroy) and adds Init plus OnUpdate, OnFixedUpdate and
    /// OnLateUpdate, named after Unity's Update, FixedUpdate and LateUpdate calls.
    /// </summary>
    public interface ISRCameraControlManipulate : ISRBaseManipulate
    {
        void Init();

        /// <summary>
        /// Both overloads share the optional Action&lt;bool&gt; callback and isDestroyPrev, which
        /// default to null and false; one takes a GameObject, the other the main input interface
        /// directly.
        /// </summary>
        bool SetControlObject(GameObject cameraObject, Action<bool> callback = null, bool isDestroyPrev = false);
        bool SetControlObject(IMinoLixMainInput camera, Action<bool> callback = null, bool isDestroyPrev = false);
        bool SetFollowTarget(GameObject roleObject);
        bool SetFollowTarget(ISRRpgRole role);
        bool SetCameraTheoryPosition(Vector3 pos);
        /// <summary>
        /// The axis setters take params string[], so a call may list any number of axis names; a
        /// call with none receives an empty array, not null.
        /// </summary>
        bool SetHHMoveAxis(params string[] axesName);
        bool SetHVMoveAxis(params string[] axesName);
        bool SetVMoveAxis(params string[] axesName);
        bool SetHRotateAxis(params string[] axesName);
        bool SetVRotateAxis(params string[] axesName);
        bool SetZoomAxis(params string[] axesName);

        void OnUpdate();

        void OnFixedUpdate();

        void OnLateUpdate(); 

        /// <summary>
        /// 重置
        /// </summary>
        /// <returns></returns>
        bool Reset();

        /// <summary>
        /// 销毁
        /// </summary>
        /// <param name="isImmediate"></param>
        /// <returns></returns>
        bool Destroy(bool isImmediate = false);
    }

    /// <summary>
    /// mainInput has no setter, so through this interface the operator object can only be given
    /// with SetOperatorObject; isActive and EventName can be set from outside, and
    /// cameraBehaviourState can only be read.
    /// </summary>
    public interface ISRCameraBehaviour
    {
        bool isActive { get; set; }
        string EventName { get; set; }
        IMinoLixMainInput mainInput { get; }
        SrCameraBehaviourState cameraBehaviourState { get; }

        void SetOperatorObject(IMinoLixMainInput mainInput);
        void Invoke(SRVLCustomEventData eventData);
        void Destroy();
    }

    /// <summary>
    /// Combines a camera behaviour with ISRPerformance; SetTargetPoint takes Vector3?, so null is a
    /// legal argument, and the focus mode and animation type are passed as plain ints.
    /// </summary>
    public interface ISRCameraFocus : ISRCameraBehaviour, ISRPerformance
    {
        void SetIntervalTime(float time);
        void SetFocusMode(int mode);
        void SetAnimation(int type, float duringTime);
        void SetTargetPoint(Vector3? pos);
        void SetFocusDistance(float distance);
        void SetLayerMask(LayerMask layerMask);
        void StartFocus();

        void StopFocus();
        void SetErrorValue(float errorValue);
    }

    /// <summary>
    /// Listeners are Action&lt;SRInteractiveData&gt; delegates added and removed through this pair
    /// of calls; SetDetectionDistance is the one tuning value.
    /// </summary>
    public interface ISRCameraGazeComponet : ISRPerformance
    {
        void SetDetectionDistance(float distance);
        void AddListener(Action<SRInteractiveData> callback);
        void RemoveListener(Action<SRInteractiveData> callback);
    }

    /// <summary>
    /// 鼠标的渲染模块
    /// </summary>
    public interface ISRCursorView
    {
        /// <summary>
        /// Takes the view model as the BindableBase base type; ISRGuideLineView declares the same
        /// SetViewModel and RemoveViewModel pair.
        /// </summary>
        void SetViewModel(BindableBase viewModelue);
        void RemoveViewModel();

         
    }

    /// <summary>
    /// Covers enter, exit, down, up, click and the three drag stages, each with
    /// SRVLCustomEventData, but has no process step, unlike ISRMoveManipulate.
    /// </summary>
    public interface ISRCursorManipulate : ISRBaseManipulate
    {
        Dictionary<string, Action<SRInteractiveData>> dicInteractiveInfo { get; set; }

        void OnBeginDrag(SRVLCustomEventData eventdata);
        void OnDrag(SRVLCustomEventData eventdata);
        void OnEndDrag(SRVLCustomEventData eventdata);

        void OnDown(SRVLCustomEventData eventdata);
        void OnUp(SRVLCustomEventData eventdata);
        void OnClick(SRVLCustomEventData eventdata);
        void OnEnter(SRVLCustomEventData eventdata);
        void OnExit(SRVLCustomEventData eventdata);
    }

    /// <summary>
    /// Cursors are keyed by string name; several calls also take an int type, which defaults to 0
    /// for RemoveCursor and currentCursor. SetCursorLevel takes a uint, while GetCursorLevel
    /// returns an int, and OnChangeAction registers an Action&lt;string, string&gt;.
    /// </summary>
    public interface ICursorUtility
    {
        void AddCursor(string name, CursorInfo info);
        void RemoveCursor(string name, int type = 0);
        int GetCount();
        void SetCursorLevel(string name, uint nLevel);
        int GetCursorLevel(string name);
        void SetActiveCursor(string name, int type);
        void DisactiveCursor(string name, int type);
        string currentCursor(int type = 0);
        void OnChangeAction(Action<string, string> action);
        void SetVRCursorInfo(string name, VRInfo info);
        void SetPCCursorInfo(string name, PCInfo info);
        CursorInfo GetCursorInfo(string name);
    }

    /// <summary>
    /// Set takes two strings, type and name; the view model is an SRPerformanceCursorViewModel, and
    /// the view is chosen by a string name.
    /// </summary>
    public interface ISRCursorComponent : ISRPerformance
    {
        void Set(string type, string name);

        int GetHandIndex();

        SRPerformanceCursorViewModel ViewModel { get; set; }

        void SetView(string view);

        void ResetCursor();
    }

    /// <summary>
    /// Speeds, added speeds and directions are stored per string property name.
    /// </summary>
    public interface ISRKeyMoveSpeed
    {
        /// <summary>
        /// 控件加速度的初始化
        /// </summary>
        void SpeedInit();

        /// <param name="pressTime">按压键的时间</param>
        void SpeedProcess(float pressTime);

        /// <summary>
        /// 设定通过按键的方式来改变控件的相应的速度
        /// </summary>
        void SetMoveSpeed(Vector3 v3speed, Vector3 v3addSpeed, string property);

        /// <summary>
        /// The property string is the key shared with SetMoveSpeed, GetSpeedInfoBypropertyName,
        /// GetSpeedChangedOffset and GetTransformOffsetByTime, which takes the time as an explicit
        /// float.
        /// </summary>
        void SetMoveDirection(Vector3 v3direction, string property);
        SRSpeedInfo GetSpeedInfoBypropertyName(string property);

        Vector3 GetSpeedChangedOffset(string property);

        Vector3 GetTransformOffsetByTime(string property, float iTime);

    }

    /// <summary>
    /// 键盘功能的网格化的接口
    /// </summary> 
    public interface ISRKeyPhysicalAxis
    {

        void SetCalculateType(CalculateType type);
        Vector3 GetPhysicalDirection(string propertyName);
        List<PhysicalAxis> GetPhysicaAxisList();
        void DeletePhysicaAxisList();
        /// <summary>
        /// An axis entry is identified by the pair of propertyName and physicalAxis, which is what
        /// DeletePhysicaAxis and GetPhysicalAxisIndex take; adding an entry also records a main
        /// axis name and a list of combined axis names.
        /// </summary>
        void AddPhysicaAxis(string propertyName, Vector3 physicalAxis, string mainAxis, List<string> combineAxis);
        void DeletePhysicaAxis(string propertyName, Vector3 physicalAxis);
        int GetPhysicalAxisIndex(string propertyName, Vector3 physicalAxis);
    } 

    /// <summary>
    /// Declares the same members, with the same types, as the internal ISRBaseClickComponent.
    /// </summary>
    internal interface ISRCommonClickComponent : ISRPerformance
    {
        bool RaiseOnFinalClick { get; set; }
        float MaxDelayBetweenClick { get; set; }
        float MaxDuration { get; set; }
        float ClickTolerance { get; set; }

        void OnClickBegin(SRVLCustomEventData eventData);

        void OnActive();

        void OnClickEnd();

        OnClickHandle OnClick { get; set; }
        OnDoubleClickHandle OnDoubleClick { get; set; }
    }
    /// <summary>
    /// Sets click timing through methods; RaiseOnFinalClick and ClickTolerance are methods here,
    /// while the click component interfaces expose the same names as properties. ISRCommonComponent
    /// repeats these four methods.
    /// </summary>
    public interface ISRDoubleClickComponent : ISRPerformance
    {
        void SetIntervalTime(float time);
        void SetMaxDuration(float time);

        void RaiseOnFinalClick(bool final);

        void ClickTolerance(float tolerance);
    }

    /// <summary>
    /// Items are bound by GameObject and BindItem returns an int id; the unbind, reset and timing
    /// calls come in pairs, addressed either by that GameObject or by the id. BindItem's
    /// CrossHoverData argument is optional and defaults to null.
    /// </summary>
    public interface ISRCrossHairHoverMgrComponent : ISRPerformance
    {
        /// <summary>
        /// 在绑定项
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        int BindItem(GameObject obj, CrossHoverData data = null); //在SRCrossHairHoverMgrCompnents上进行绑定的项
        /// <summary>
        /// SetCallBack takes one Action&lt;SRInteractiveData&gt;; Start and Pause take no
        /// arguments.
        /// </summary>
        void SetCallBack(Action<SRInteractiveData> data);

        void UnBindItem(GameObject obj);
        void UnBindItem(int id);

        void ResetItemData(GameObject obj, CrossHoverData data);
        void ResetItemData(int id, CrossHoverData data);

        void Start();
        void Pause();

        void SetTriggerTime(int id, float triggerTime);
        void SetTriggerTime(GameObject obj, float triggerTime);
        void SetSpaceTime(int id, float spaceTime);
        void SetSpaceTime(GameObject obj, float spaceTime);

        /// <summary>
        /// SetMaxDistance takes no item id or GameObject, so it applies to the manager as a whole.
        /// </summary>
        void SetMaxDistance(float maxDistance);
    }

    /// <summary>
    /// The item id here is a uint, while BindItem on the manager returns an int; the event callback
    /// receives CrossHairItemInfo.
    /// </summary>
    internal interface ISRCrossHairItem : ISRPerformance
    {
        uint ID { get; set; }

        CrossHoverData ItemData { get; set; }

        void SetEventCB(Action<CrossHairItemInfo> cb);
    }

    /// <summary>
    /// 用于进行平面拖动计算的工具类
    /// </summary>
    public interface ISRDragGridMoveComponent : ISRPerformance
    {
        bool  BeginDrag { get; set; }
        float DeltaScale { get; set; }
        float KeeyDistance { get; set; }
        float TriggerDistance { get; set; }

        int TerrainLayer { get; set; }
        bool EnableEventCtrl { get; set; }
        bool IsKeepOriginalOffset { get; set; }

        /// <summary>
        /// RayLayerMask is a plain int; Unity's LayerMask converts implicitly to and from int, so 1
        /// &lt;&lt; 8 selects layer 8 only.
        /// </summary>
        int RayMaxDistance { get; set; }
        int RayLayerMask { get; set; }
        /// <summary>
        /// GridDrag defaults to false, and PlaneGridSize defaults to default(Vector2), which is (0,
        /// 0).
        /// </summary>
        void SetDragInfo(Vector2 center, Vector2 size, Vector2 objectsize, bool GridDrag = false,
            Vector2 PlaneGridSize = default(Vector2));

        void SetDragMoveType(DragMoveType type);
        void BeginFollowMove();
        void EndFollowMove();

        void SetTouchCombineMoveEnabled(bool enabled);
    }

    /// <summary>
    /// Holds three kinds of registration: blank clicks by string key plus callback, key or axis
    /// combinations with callbacks, and interactive components per GameObject, addressed afterwards
    /// by int id.
    /// </summary>
    public interface ISRInputInteractiveManager
    {
        void AddClickBlank(string key, Action<SRInteractiveData> callback);
        void DelClickBlank(string key, Action<SRInteractiveData> callback);
        void AddDoubleClickBlank(string key, Action<SRInteractiveData> callback);
        void DelDoublicClickBlank(string key, Action<SRInteractiveData> callback);

        /// <summary>
        /// A HashSet holds each key once and keeps no order, so listing a key twice or in another
        /// order describes the same set; pressTriggerTime defaults to 0.
        /// </summary>
        void AddKeysClick(HashSet<VLKeyCode> listKeyCode, Action<SRInteractiveData> action, float pressTriggerTime = 0);
        void AddAxisKeyClick(HashSet<string> listKeyCode, Action<SRInteractiveData> action, float pressTriggerTime = 0);
        void AddInteractiveOnWork(Action<SRInteractiveData> action);
        void RemoveInteractiveOnWork(Action<SRInteractiveData> action);

        /// <summary>
        /// When deleting key or axis-key bindings, the action parameter defaults to null.
        /// </summary>
        void DelKeysClick(HashSet<VLKeyCode> listKeyCode, Action<SRInteractiveData> action = null);
        void DelAxisKeysClick(HashSet<string> listKeyCode, Action<SRInteractiveData> action = null);

        /// <summary>
        /// 输入交互管理器
        /// </summary>
        /// <returns>返回要被加上的该对象的component的ID</returns>
        int AddInteractiveComponent(GameObject obj, string strOjbPath, ISRPerformance component, string strParam = "");

        /// <summary>
        /// This generic form constrains T to ISREventComponent, while the lookups and removals
        /// below constrain T to ISRPerformance; the path and param are optional here but the path
        /// is required in the non-generic form.
        /// </summary>
        T AddInteractiveComponent<T>(GameObject obj, string strObjPath = "", string strParam = "")
            where T : ISREventComponent;

        T GetInteractiveComponent<T>(GameObject obj) where T : ISRPerformance;
        T GetInteractiveComponent<T>(int objId) where T : ISRPerformance;
        /// <summary>
        /// The non-generic lookups name the component type as a string, for callers without a
        /// compile-time type.
        /// </summary>
        ISRPerformance GetInteractiveComponent(int objId, string strType);
        ISRPerformance GetInteractiveComponent(GameObject obj,string strType);
         

        /// <summary>
        /// Removal works either by GameObject or by the int id that AddInteractiveComponent
        /// returns.
        /// </summary>
        void RemoveAllInteractives(GameObject obj);
        void RemoveAllInteractives(int ID);

        void RemoveInterativeComponent<T>(GameObject obj) where T : ISRPerformance;
        void RemoveInterativeComponent(GameObject obj, ISRPerformance com);
        void RemoveInterativeComponent<T>(int id) where T : ISRPerformance;

        /// <summary>
        /// Swaps oldCom for newCom on the same GameObject in one call.
        /// </summary>
        void ReplaceInterativeComponent(GameObject obj, ISRPerformance oldCom, ISRPerformance newCom);

        ISRCrossHairHoverMgrComponent GetSRCrossHairMgr();
    }

    public interface ISRLonePress : ISRPerformance
    {
        void SetIntervalTime(float time);
    }

    /// <summary>
    /// Down, Drag, Up and PointerClick take event data, and Process takes none; the component side,
    /// ISRLonePress, exposes only an interval setting.
    /// </summary>
    public interface ISRLonePressManipute : ISRBaseManipulate
    {
        SRInteractiveData m_cCallBackInfo { get; set; }

        void Down(SRVLCustomEventData data);
        void Drag(SRVLCustomEventData data);
        void Up(SRVLCustomEventData data);
        void Process();
        void PointerClick(SRVLCustomEventData data);
    }

    /// <summary>
    /// 交互组件注册类
    /// </summary>
    public interface ISRPerformanceFactoryMgr
    {
        /// <summary>
        /// Creation returns the component as T and its int id through the out parameter; the second
        /// overload leaves out the param string. Get and Del have GameObject and id overloads, and
        /// Del returns a bool.
        /// </summary>
        T CreatePerformance<T>(GameObject target, string strPath, string param, out int id)
            where T : ISRPerformance;
        T CreatePerformance<T>(GameObject target, string strPath, out int id)
            where T : ISRPerformance;

        /// <summary>
        /// CurrentPlatForm has no setter; the platform changes only through TransformPlatform.
        /// </summary>
        string CurrentPlatForm { get; }
        void TransformPlatform(string platfrom);
        T GetPerformance<T>(GameObject target) where T : ISRPerformance;
        T GetPerformance<T>(int id) where T : ISRPerformance;

        bool DelPerformance<T>(GameObject target) where T : ISRPerformance;
        bool DelPerformance<T>(int id) where T : ISRPerformance;

        /// <summary>
        /// AddManipulateDict pairs a string key with a list of manipulate names, and
        /// RemoveManipulateByKey takes that key.
        /// </summary>
        void AddManipulateDict(string key, List<string> supportManipulates);
        void RemoveManipulateByKey(string key);

        /// <summary>
        /// Read/write flag on the factory, separate from SetClimbEnable on each move component.
        /// </summary>
        bool GlobalEnableClimb { get; set; }
    }

    
    /// <summary>
    /// 旋转目标对象交互组件
    /// </summary>
    public interface ISRTargetObjectRotate : ISRPerformance
    {
        /// <summary>
        /// Rotation is switched per axis by three independent flags; SetConversionRatio takes a
        /// single float.
        /// </summary>
        bool EnableRotateX { get; set; }

        bool EnableRotateY { get; set; }

        bool EnableRotateZ { get; set; }
        
        void SetConversionRatio(float ratio);
    }

    public interface ISRTargetObjectRotateManipulate : ISRBaseManipulate
    {

        SRInteractiveData m_cCallBackInfo { get; set; }
        void OnBeginRotate(SRVLCustomEventData eventData);
        void OnEndRotate(SRVLCustomEventData eventData);
        /// <summary>
        /// OnRotate receives the event data plus three separate floats, h, v and z, while the begin
        /// and end handlers get only the event data.
        /// </summary>
        void OnRotate(SRVLCustomEventData eventData, float h, float v, float z);

    }

    public interface ISRRotateComponent : ISRPerformance
    {
        void SetRotateOffset(float angle);

        void SetRotateMode(RotateMode mode);

        void SetRotateObject(GameObject rotateGo);

        void SetPlaneRotateEnable();

        /// <summary>
        /// The angle range is given per RotateType as a float min and max; SetRotateMode takes a
        /// RotateMode, and SetRotateObject takes a GameObject.
        /// </summary>
        void SetAngleRange(RotateType type, float min, float max);

        void SetRotateAxies(RotateType type);
    }

    public interface ISRRotateManipulate : ISRBaseManipulate
    {
        /// <summary>
        /// support is a settable SupportDevice; OnDown has an isTriggle flag that defaults to
        /// false.
        /// </summary>
        SupportDevice support { get; set; }

        SRInteractiveData m_cCallBackInfo { get; set; }

        Dictionary<string, Action<SRInteractiveData>> dicInteractiveInfo { get; set; }

        void OnDown(SRVLCustomEventData eventData, bool isTriggle = false);
        void OnUp(SRVLCustomEventData eventData);
        void OnBeginDrag(SRVLCustomEventData eventData);
        void OnDrag(SRVLCustomEventData eventData);
        void OnEndDrag(SRVLCustomEventData eventData);
        void process();
    }

    /// <summary>
    /// LimitScaleValue takes a scale and returns a Vector3, next to SetScaleRange with min and max
    /// vectors and a scalar SetScaleSpeed.
    /// </summary>
    public interface ISRScaleComponent : ISRPerformance
    {
        Vector3 LimitScaleValue(Vector3 scale);
        void SetScaleRange(Vector3 min, Vector3 max);
        void SetScaleSpeed(float speed);
    }

    /*
     * 思路：动态创建一个射线的类型
     *   1.AddRaycastMethod
     *       string 类型（白线，黑线）,string 函数名
     *   2.RemoveRaycastMethod
     *       string 类型（白线，黑线）,string 函数名
     *   3.RemoveModelMethod
     *       string 类型（白线，黑线）
     *   4.RemoveAll
     * 方法调用过后向RaycastUtility通知射线方法的调用 
     * RaycastUtility通知射线的类型之后
     *  *  */
    public interface ISRGuideLineViewComponent : ISRPerformance
    {
        /// <summary>
        /// The view can be given by string name or as an ISRGuideLineView instance.
        /// </summary>
        void SetView(string view);

        void SetView(ISRGuideLineView view);

        /// <summary>
        /// The mode is set as a string that defaults to "StraightLine" but is read back by
        /// GetRaycastMode as an SRRaySegmentGeneratorMode.
        /// </summary>
        void SetRaycastMode(string type = "StraightLine");

        void SetShowLineEnable(bool able);

        SRGuideLineViewModel ViewModel { get; set; }

        void SetSegmentLength(float length);

        void SetShowLineOnHit(bool bHit);

        /// <summary>
        /// 添加可选的Raycast方式根据参数（string type,string method）
        /// </summary>
        void AddRaycastMethod(string type, string method);

        /// <summary>
        /// 删除可选的Raycast方式根据参数（string type,string method）
        /// </summary>
        void RemoveRaycastMethod(string type, string method);

        /// <summary>
        /// 删除可选的ModelType根据参数（string type）
        /// </summary>
        void RemoveModelMethod(string type);

        /// <summary>
        /// 删除所有的Raycast
        /// </summary>
        void RemoveAllMethod();

        /// <summary>
        /// 添加/去除对某些层物体的检测
        /// </summary>
        /// <param name="layer"></param>
        /// <param name="oppositeLayer">Ture:将给与layer当做不检测对象;False:将给于layer当做检测对象</param>
        void SetRaycastLayer(LayerMask layer, bool oppositeLayer);

        /// <summary>
        /// Velocity and gravity each have a matching getter below.
        /// </summary>
        void SetRaycastVelocity(float velocity);

        void SetRaycastGravity(Vector3 gravity);

        SRRaySegmentGeneratorMode GetRaycastMode();

        /// <summary>
        /// Returns a Nullable&lt;Vector3&gt;, so callers check HasValue before reading Value;
        /// reading Value when it is empty throws InvalidOperationException.
        /// </summary>
        Nullable<Vector3> GetFirstHitPoint();

        Vector3 GetRaycastGravity();

        float GetRaycastVelocity();

        /// <summary>
        /// RaycastResult is the UnityEngine.EventSystems struct.
        /// </summary>
        RaycastResult GetFirstResult();

        /// <summary>
        /// 设置默认的线颜色
        /// </summary>
        void SetDefaultLineColor(Color color); 
        
        /// <summary>
        /// Overload taking colour components; alpha defaults to 1, which is fully opaque in Unity's
        /// Color.
        /// </summary>
        void SetDefaultLineColor(float r, float g, float b, float a = 1);
        
        /// <summary>
        /// 设置碰撞的线颜色
        /// </summary>
        void SetBarrierLineColor(Color color);
        
        void SetBarrierLineColor(float r, float g, float b, float a = 1);

        /// <summary>
        /// 设置碰撞线的LayerMask
        /// </summary>
        void SetBarrierLayerMask(LayerMask mask);
        
        /// <summary>
        /// 设置碰撞线的TargetLayerMask
        /// </summary>
        void SetTargetLayerMask(LayerMask mask);

        void SetLineWidth(float width); 
        // 设置射线检测的
        void SetRaycastEnable(bool raycastEnable);

        void SetBoundSize(Vector3 center, Vector3 size);

        void SetPointInBoundLabel(bool able);
    }

    /// <summary>
    /// LoadRayResource takes a GameObject and an enable flag; DrawGuideLine takes no arguments.
    /// </summary>
    public interface ISRGuideLineView
    {
        /// <summary>
        /// Only transfer the SRGuideLineViewModel.
        /// </summary>
        /// <param name="viewModel"></param>
        void SetViewModel(BindableBase viewModel);

        void RemoveViewModel();

        void LoadRayResource(GameObject gamePad, bool enable);

        void DrawGuideLine();
    }

    /// <summary>
    /// Its explicit values differ from CursorType, where Exit is 2; casting CrossHairEnterType.Exit
    /// (1) to CursorType by number would give Drag.
    /// </summary>
    internal enum CrossHairEnterType : int
    {
        /// <summary>
        /// 鼠标进
        /// </summary>
        Enter = 0,
        
        /// <summary>
        /// 鼠标出去
        /// </summary>
        Exit = 1,
    }

    
    /// <summary>
    /// Combines blank-click registration and global callbacks with the four click-setting methods
    /// also found on ISRDoubleClickComponent; removal here is named Remove, while
    /// ISRInputInteractiveManager uses Del.
    /// </summary>
    public interface ISRCommonComponent : ISRPerformance
    {
        void AddClickBlank(string key, Action<SRInteractiveData> action);
        void RemoveClickBlank(string key, Action<SRInteractiveData> action);
        void AddDoubleClickBlank(string key, Action<SRInteractiveData> action);
        void RemoveDoubleClickBlank(string key, Action<SRInteractiveData> action);

        void AddInteractiveGlobalCallBack(Action<SRInteractiveData> callback);
        void RemoveInteractiveGlobalCallBack(Action<SRInteractiveData> callback);

        void SetIntervalTime(float time);

        void SetMaxDuration(float time);

        void RaiseOnFinalClick(bool final);

        void ClickTolerance(float tolerance);
    }

    public interface ISRControllerModelComponent : ISRPerformance
    {
        /// <summary>
        /// BlindController ties an Action&lt;SRInteractiveData&gt; to an int index.
        /// </summary>
        void BlindController(int index, Action<SRInteractiveData> action);
    }

    /// <summary>
    /// Ranges are given per SliderType as a float min and max.
    /// </summary>
    public interface ISRPartSliderComponent : ISRPerformance
    { 
        /// <summary>
        /// 设置部件移动组件的X，Y，Z方向的范围
        /// </summary>
        void SetPartSliderRange(SliderType axisIndex, float min, float max);
    }

    /// <summary>
    /// Handles only the three drag stages plus process, with no down or up handler.
    /// </summary>
    public interface ISRPartSliderManipute : ISRBaseManipulate
    {
        SRInteractiveData m_cCallBackInfo { get; set; }

        Dictionary<string, Action<SRInteractiveData>> dicInteractiveInfo { get; set; }

        void OnBeginDrag(SRVLCustomEventData eventData);
        void OnDrag(SRVLCustomEventData eventData);
        void OnEndDrag(SRVLCustomEventData eventData);

        void process();
    }

    /// <summary>
    /// Takes the angle limit as a single float and the object to shake as a GameObject.
    /// </summary>
    public interface ISRShakeComponent : ISRPerformance
    {

        void SetAngleLimit(float angleLimit);

        void SetShakeObject(GameObject rotateGo);
    }
}
