/*
 * Drives gaze-based pointer input for the main device on each frame. Process gets the device
 * camera, can spawn a debug laser, then runs a pointer-ray pass followed by a vision-range pass.
 * The pointer pass raycasts once into one cached event data object. It pairs that object with each
 * configured master-controller button in turn and passes it through press and release, drag, and
 * move handling. Each of these sends both the standard EventSystems callbacks and the
 * gaze-specific ones. The vision-range pass compares this pass's raycast hits with the set kept
 * from the last pass and raises enter and exit events for the difference. eventFrameCount,
 * raycastResults, m_ControllerSate and eventDataGazeProcee are shared by these steps, so the order
 * of calls inside Process matters.
 */
using Autofac;
using MinoLix.VLEventSystems;
using SRInputDeviceLib;
using System.Collections.Generic;
using SRInputEventSystemLib;
using UnityEngine;
using UnityEngine.EventSystems;
using System.IO;
namespace MinoLix.InputModule
{
    /// <summary>
    /// Registers this class as the ISRBaseInputModule for InputModuleType.Gaze; the type property
    /// below reports the same value.
    /// </summary>
    [RegisterAttribute(typeof(ISRBaseInputModule), InputModuleType.Gaze)]
    /// <summary>
    /// 凝视输入模块
    /// </summary>
    public class SRGazeInputModule : ISRBaseInputModule
    {
        /// <summary>
        /// Hit list shared by two methods: GetDeviceVisitonEventData clears and refills it, and
        /// HandleVisionRangeExitAndEnter then reads it in the same pass.
        /// </summary>
        protected List<RaycastResult> raycastResults = new List<RaycastResult>();
        /// <summary>
        /// One ControllerState is reused by every call to GetHandPointerEventData. Button states
        /// are stored in it by axis name, so entries for axes handled earlier stay in it.
        /// </summary>
        protected readonly ControllerState m_ControllerSate = new ControllerState();
        /// <summary>
        /// Event data cached per index key by GetPointerData, so press, drag and hover state on an
        /// entry carries over from frame to frame.
        /// </summary>
        protected Dictionary<int, SRVLCustomEventData> m_PointerData = new Dictionary<int, SRVLCustomEventData>();
        /// <summary>
        /// Per-handle guards for HandlePointerExitAndEnter: once one is set for handle 1 or 2,
        /// later calls with that handle return at once.
        /// </summary>
        protected bool Left, Right;
        /// <summary>
        /// Objects that were inside the vision range at the end of the previous pass, used to tell
        /// new hits apart from objects that have left.
        /// </summary>
        protected List<GameObject> m_VisionRangeData = new List<GameObject>();

        public ISRRaycaster GetRaycast(SRRaycastMode raycastType = SRRaycastMode.Pointer)
        {
            ISRRaycaster raycaster = null;
            // Yields null when there is no main device or it has no raycaster for the requested
            // mode; callers treat null as a reason to skip their pass.
            if (SRVLInputManager.deviceMainInput != null)
            {
                raycaster = SRVLInputManager.deviceMainInput.Raycaster(raycastType);
            }
            return raycaster == null ? null : raycaster;
        }
        public bool GetEnableRaycast
        {
            get
            {
                bool value = false;
                // False whenever no main device is present.
                if (SRVLInputManager.deviceMainInput != null)
                {
                    value = SRVLInputManager.deviceMainInput.EnableRaycaster;
                }
                return value;
            }
        }
        public InputModuleType type
        {
            get
            {
                return InputModuleType.Gaze;
            }
        }

        public int PointerOverLayers { get; set; }

        /// <summary>
        /// 是否是有效的硬件设备
        /// </summary>
        public bool prerequisite
        {
            get
            {
                return SRVLInputManager.SurportVRCamera("");
            }
        }

        /// <summary>
        /// 激活状态
        /// </summary>
        public bool isActive(int handle, bool status)
        {
            // Reports false for every handle and status.
            return false;
        }

        public void Process()
        {
            // Both the device and its camera are required; without either the whole frame is
            // skipped and eventFrameCount is not advanced.
            if (SRVLInputManager.deviceMainInput == null)
                return;
            camera = SRVLInputManager.deviceMainInput.CameraComponent;
            if (camera == null)
                return;
            // Stamped onto every event data built in this frame.
            eventFrameCount++;
            GazeProcee(isGazeDebug);


            // The pointer pass runs before the vision-range pass; each checks its own raycaster
            // and returns early if it is missing or disabled.
            ProcessRayPointEvent();
            ProcessVisionRangeEvent();
        }
        /// <summary>
        /// Does nothing, so cached pointer data, hover lists and the vision-range set all survive a
        /// call.
        /// </summary>
        public void Reset()
        {
        }
        private bool bInputModuleEnable = false;
        protected int eventFrameCount = 0;

        /// <summary>
        /// LineRenderer of the debug laser; stays null until the asynchronous load in GazeProcee
        /// completes.
        /// </summary>
        private LineRenderer lr;
        private Camera camera;
        private ISRMasterControllerInput _tAxisConfig;
        /// <summary>
        /// Set through SetDeBugMode and read on each Process call.
        /// </summary>
        private bool isGazeDebug;

        /// <summary>
        /// 手柄配置
        /// </summary>
        private ISRMasterControllerInput tAxisConfig
        {
            get
            {
                // Fetched on first use and kept; while MasterControllerInput returns null, the
                // lookup is retried on each access.
                if (_tAxisConfig == null)
                {
                    _tAxisConfig = SRVLInputManager.MasterControllerInput;
                }
                return _tAxisConfig;
            }
        }

        /// <summary>
        /// 凝视点处理
        /// </summary>
        /// <param name="isDebug"></param>
        public void GazeProcee(bool isDebug)
        {
            if (isDebug)
            {
                // The laser is loaded only in debug mode, with a camera present, before lr is
                // assigned; turning debug off later leaves an existing laser in place.
                if (camera != null && lr == null)
                {
                    SRAssetBoundleLoader.Instance.DownLoadAssetAsync<GameObject>(
                                  Path.Combine(SRVLInputManager.ResFileManager.ConfigRootPath, "SRInputDeviceLib/CommonPart/Laser Pointer.assetbundle"),
                                  "Laser Pointer.assetbundle",
                                  Cprefab =>
                                  {
                                      // Runs when the bundle finishes loading. The laser is
                                      // parented to the camera with zero local offset and rotation
                                      // so it follows the view, and its LineRenderer goes into lr.
                                      GameObject SRLaser = GameObject.Instantiate<GameObject>(Cprefab);
                                      SRLaser.transform.parent = camera.transform;
                                      SRLaser.transform.localPosition = Vector3.zero;
                                      SRLaser.transform.localEulerAngles = Vector3.zero;
                                      SRLaser.AddComponent<LaserPointer>();
                                      lr = SRLaser.GetComponent<LineRenderer>();
                                      lr.enabled = true;
                                  });
                }
            }
        }
        /// <summary>
        /// 射线点击事件
        /// </summary>
        public void ProcessRayPointEvent()
        {
            // Requires the pointer-mode raycaster to exist and be enabled.
            if (GetRaycast() == null || !GetRaycast().enabled)
            {
                return;
            }
            bool hasPointData = false;
            // A null axes list skips the whole pass, including hover updates. An empty list falls
            // through to the DefaultEmpty path below.
            if (tAxisConfig.GetAxesNameByHand<ISRMasterControllerComponent>(HandType.Default) != null)
            {
                // Raycasts once and returns the cached event data for HandType.Default, so every
                // configured button below shares the same hit and the same press, drag and hover
                // state. The value 3 is stored as index and used for the gamepad lookup.
                SRVLCustomEventData nv = GetDeviceInputEventData((int)HandType.Default, 3);

                foreach (MasterControllerConfig mastercontroller in tAxisConfig.GetAxesNameByHand<ISRMasterControllerComponent>(HandType.Default))
                {
                    // Writes this button's press state into the shared ControllerState under its
                    // axis name, together with the shared event data, then reads that entry back.
                    ControllerState orginEventData = GetHandPointerEventData(nv, mastercontroller.AxesName, mastercontroller.buttonKey, (int)HandType.Default);
                    ControllerButtonEventData eventdata = orginEventData.GetButtonState(mastercontroller.AxesName).eventData;
                    // Stored before ProcessHandControlPress runs because its gaze-down fallback
                    // sends eventDataGazeProcee.
                    eventDataGazeProcee = eventdata.buttonData;
                    // Order matters here: press and release first, then drag, which needs the
                    // pointerDrag set on press, then hover.
                    ProcessHandControlPress(eventdata);
                    ProcessDrag(eventdata.buttonData);
                    ProcessMove(eventdata.buttonData);
                    hasPointData = true;

                }
                if (!hasPointData)
                {
                    // With no configured buttons, a placeholder axis with VLKeyCode.None is used
                    // and only hover and the global gaze event are processed.
                    ControllerState orginEventData = GetHandPointerEventData(nv, "DefaultEmpty", VLKeyCode.None, (int)HandType.Default);
                    ControllerButtonEventData eventdata = orginEventData.GetButtonState("DefaultEmpty").eventData;
                    ProcessMove(eventdata.buttonData);
                    // The global gaze event is raised here through SRGlobalExecuteEvents rather
                    // than up a hierarchy.
                    SRGlobalExecuteEvents.Execute<ISRGazeHandler>(SRGlobalExecuteEvents.Gaze, eventdata.buttonData);
                }

            }
        }
        /// <summary>
        /// 视域事件
        /// </summary>
        public void ProcessVisionRangeEvent()
        {
            if (GetRaycast(SRRaycastMode.VisionRange) == null || !GetRaycast(SRRaycastMode.VisionRange).enabled)
            {
                return;
            }
            // The vision raycast runs even when the axes list is null; only the enter and exit
            // dispatch depends on it.
            SRVLCustomEventData nv = GetDeviceVisitonEventData((int)HandType.Default, GetRaycast(SRRaycastMode.VisionRange), 3);
            if (tAxisConfig.GetAxesNameByHand<ISRMasterControllerComponent>(HandType.Default) != null)
            {
                ProcessVisionRange(nv);
            }
        }
        public void ProcessHandControlPress(ControllerButtonEventData data)
        {
            SRVLCustomEventData pointerEvent = data.buttonData;
            var currentOverGo = pointerEvent.pointerCurrentRaycast.gameObject;
            // Press and release are checked separately, so a state where both report true in one
            // frame runs the press block and then the release block.
            if (data.PressedThisFrame())
            {
                // A fresh press clears drag state and records both the screen and the world press
                // position; ProcessDrag measures its threshold from vrPressPosition.
                pointerEvent.eligibleForClick = true;
                pointerEvent.delta = Vector2.zero;
                pointerEvent.dragging = false;
                pointerEvent.useDragThreshold = true;
                pointerEvent.pressPosition = pointerEvent.position;
                pointerEvent.vrPressPosition = pointerEvent.pointerCurrentRaycast.worldPosition;
                pointerEvent.pointerPressRaycast = pointerEvent.pointerCurrentRaycast;

                ISREventObject baseSREvent = SRVLExecuteEvents.GetSrEventObject(currentOverGo);
                // An object carrying an ISREventObject must have the Gaze bit set in
                // eventTriggerType. Otherwise the press stops here, leaving pointerPress,
                // pointerDrag and the click data unchanged while eligibleForClick is already true.
                if (baseSREvent != null && (baseSREvent.eventTriggerType & (int)InputModuleType.Gaze) == 0)
                {
                    return;
                }

                DeselectIfSelectionChanged<ISRVRGazeSelectHandler>(currentOverGo, pointerEvent);
                // The pressed object is found in this order: a standard pointer-down handler up
                // the hierarchy, then a gaze-down handler, then an object with a click handler.
                // This lets a clickable object without a down handler still become pointerPress.
                GameObject newPressed = SRVLExecuteEvents.ExecuteHierarchy(currentOverGo, pointerEvent, ExecuteEvents.pointerDownHandler, true);
                if (newPressed == null)
                {
                    newPressed = SRVLExecuteEvents.SRExecuteHierarchy(currentOverGo, eventDataGazeProcee, SRCustomExcuteEvents.gazeDownHandler, true);
                }
                //pointerUp
                if (newPressed == null)
                {
                    newPressed = SRVLExecuteEvents.SRGetEventHandler<ISRVRGazePointClickHandler, IPointerClickHandler>(currentOverGo);
                }

                SREventFacade.responChainManager.ActiveResponChain(currentOverGo);
                float time = Time.unscaledTime;
                // Repeat presses on the same target within 0.3 s count as multi-clicks. With
                // clickTime 9.80, a press at 10.00 gives a gap of 0.20 and increments clickCount,
                // while a press at 10.40 resets it to 1.
                if (newPressed == pointerEvent.lastPress)
                {
                    var diffTime = time - pointerEvent.clickTime;
                    if (diffTime < 0.3f)
                        ++pointerEvent.clickCount;
                    else
                        pointerEvent.clickCount = 1;

                    pointerEvent.clickTime = time;
                    pointerEvent.pressTime = time;
                }
                else
                {
                    pointerEvent.clickCount = 1;
                }

                // pointerPress is assigned even when null, and rawPointerPress keeps the object
                // actually under the gaze.
                pointerEvent.pointerPress = newPressed;
                pointerEvent.rawPointerPress = currentOverGo;
                pointerEvent.clickTime = time;

                // The drag target is looked up separately from the pressed object, and
                // initializePotentialDrag is sent to it at press time.
                pointerEvent.pointerDrag = SRVLExecuteEvents.SRGetEventHandler<ISRVRGazeDragHandler, IDragHandler>(currentOverGo);
                if (pointerEvent.pointerDrag != null)
                {
                    //开始拖拽前执行的一个方法
                    SRVLExecuteEvents.Execute(pointerEvent.pointerDrag, pointerEvent, ExecuteEvents.initializePotentialDrag);

                }
            }
            // On release, pointer-up and gaze-up go to the object that took the press; it is null
            // if the press was refused or a drag cancelled it.
            if (data.ReleasedThisFrame())
            {
                //pointerUp
                SRVLExecuteEvents.Execute(pointerEvent.pointerPress, pointerEvent, ExecuteEvents.pointerUpHandler);
                SRVLExecuteEvents.ExcuteEvent<ISRVRGazePointerUpHandler>(pointerEvent.pointerPress, pointerEvent, SRCustomExcuteEvents.gazeUpHandler);


                GameObject pointerUpHandler = SRVLExecuteEvents.SRGetEventHandler<ISRVRGazePointClickHandler, IPointerClickHandler>(currentOverGo);
                // A click fires only when the object now under the gaze resolves to the same click
                // handler that was pressed and no drag cancelled the press. The gaze-specific
                // click is also skipped while dragging.
                if (pointerEvent.pointerPress == pointerUpHandler && pointerEvent.eligibleForClick)
                {
                    //click
                    SRVLExecuteEvents.Execute(pointerEvent.pointerPress, pointerEvent, ExecuteEvents.pointerClickHandler);
                    if (!pointerEvent.dragging)
                    {
                        SRVLExecuteEvents.ExcuteEvent<ISRVRGazePointClickHandler>(pointerEvent.pointerPress, pointerEvent, SRCustomExcuteEvents.gazeClickHandler);
                    }
                }
                else if (pointerEvent.pointerDrag != null && pointerEvent.dragging)
                {
                    // Otherwise a drag in progress sends a final gaze-drag and a drop up the
                    // hierarchy under the current gaze point.
                    SRVLExecuteEvents.SRExecuteHierarchy<ISRVRGazeDragHandler>(currentOverGo, pointerEvent, SRCustomExcuteEvents.gazeDragHandler);
                    SRVLExecuteEvents.ExecuteHierarchy(currentOverGo, pointerEvent, ExecuteEvents.dropHandler);
                }
                //释放时重置相关的变量数据
                pointerEvent.eligibleForClick = false;
                // Press state is cleared before the drag ends, so end-drag handlers see no pressed
                // object.
                pointerEvent.pointerPress = null;
                pointerEvent.rawPointerPress = null;
                if (pointerEvent.pointerDrag != null && pointerEvent.dragging)
                {
                    //结束拖拽
                    SRVLExecuteEvents.Execute(pointerEvent.pointerDrag, pointerEvent, ExecuteEvents.endDragHandler);
                    SRVLExecuteEvents.ExcuteEvent<ISRVRGazeEndDragHandler>(pointerEvent.pointerDrag, pointerEvent, SRCustomExcuteEvents.gazeEndDragHandler);
                }

                pointerEvent.dragging = false;
                pointerEvent.pointerDrag = null;

                // If the hover target changed during the press, hover is rebuilt by exiting
                // everything and then entering the current object. The Left/Right guards in
                // HandlePointerExitAndEnter can make both calls return at once.
                if (currentOverGo != pointerEvent.pointerEnter)
                {
                    HandlePointerExitAndEnter(pointerEvent, null);
                    HandlePointerExitAndEnter(pointerEvent, currentOverGo);
                }

            }
        }

        protected void ProcessDrag(SRVLCustomEventData pointerEvent)
        {
            // IsDrag gates both starting and continuing a drag in this frame.
            bool hasDeltaThisFrame = pointerEvent.IsDrag();
            // A drag starts only when there is a drag target, no drag is in progress, and the hit
            // is at least 0.1 world units from vrPressPosition, compared as squares. A hit 0.05
            // away gives 0.0025 < 0.01 and waits; a hit 0.2 away gives 0.04 and starts. With
            // useDragThreshold false the drag starts at once.
            if (hasDeltaThisFrame && pointerEvent.pointerDrag != null && !pointerEvent.dragging &&
                ShouldStartDrag(pointerEvent.vrPressPosition, pointerEvent.pointerCurrentRaycast.worldPosition, 0.1f, pointerEvent.useDragThreshold))
            {
                //开始拖拽
                SRVLExecuteEvents.Execute(pointerEvent.pointerDrag, pointerEvent, ExecuteEvents.beginDragHandler);
                SRVLExecuteEvents.ExcuteEvent<ISRVRGazeBeginDragHandler>(pointerEvent.pointerDrag, pointerEvent, SRCustomExcuteEvents.gazeBeginDragHandler);

                pointerEvent.dragging = true;

            }
            //Drag notification
            //拖拽进行时
            if (pointerEvent.dragging && hasDeltaThisFrame && pointerEvent.pointerDrag != null)
            {
                // Before doing drag we should cancel any pointer down state
                // And clear selection!
                if (pointerEvent.pointerPress != pointerEvent.pointerDrag)
                {
                    //第一次拖拽时，将pointerup执行，修改对应参数
                    SRVLExecuteEvents.Execute(pointerEvent.pointerPress, pointerEvent, ExecuteEvents.pointerUpHandler);
                    SRVLExecuteEvents.ExcuteEvent<ISRVRGazePointerUpHandler>(pointerEvent.pointerPress, pointerEvent, SRCustomExcuteEvents.gazeUpHandler);
                    // When the dragged object is not the pressed one, clearing the press here
                    // means the later release sends no pointer-up to it and no click.
                    pointerEvent.eligibleForClick = false;
                    pointerEvent.pointerPress = null;
                    pointerEvent.rawPointerPress = null;
                }
                //拖拽事件
                SRVLExecuteEvents.Execute(pointerEvent.pointerDrag, pointerEvent, ExecuteEvents.dragHandler);
                SRVLExecuteEvents.ExcuteEvent<ISRVRGazeDragHandler>(pointerEvent.pointerDrag, pointerEvent, SRCustomExcuteEvents.gazeDragHandler);
            }
        }

        //射线移动处理
        protected void ProcessMove(SRVLCustomEventData pointerEvent)
        {
            GameObject originEnter = pointerEvent.pointerEnter;
            GameObject newEnterTarget = pointerEvent.pointerCurrentRaycast.gameObject;
            // pointerEnter is written back unchanged; HandlePointerExitAndEnter does the
            // comparison and returns early when the target is the same.
            pointerEvent.pointerEnter = originEnter;
            //新老不一致时，执行
            HandlePointerExitAndEnter(pointerEvent, newEnterTarget);
        }

        public void OnTriggerEnter(Collider other, Transform trans, int index)
        {
            // Trigger-collider input is not handled by gaze; the three trigger callbacks only log
            // an error.
            Debug.LogError("该输入模块不支持OnTriggerEnter方法");
        }
        public void OnTriggerExit(Collider other, Transform trans, int index)
        {
            Debug.LogError("该输入模块不支持OnTriggerExit方法");
        }

        public void SetDeBugMode(bool isDebug)
        {
            isGazeDebug = isDebug;
        }
        #region 辅助方法
        /// <summary>
        /// 视域事件
        /// </summary>
        /// <param name="indexKey"></param>
        /// <param name="raycaster"></param>
        /// <param name="hand"></param>
        /// <returns></returns>
        protected virtual SRVLCustomEventData GetDeviceVisitonEventData(int indexKey, ISRRaycaster raycaster, int hand)
        {
            // Builds a new event data object on each call, so it carries no state from one frame
            // to the next. The set of visible objects is kept in m_VisionRangeData instead.
            SRVLCustomEventData eventData = new SRVLCustomEventData(EventSystem.current);
            eventData.Reset();
            raycaster.Raycast(Vector3.zero);
            eventData.eventFrameCount = eventFrameCount;
            eventData.index = hand;
            raycastResults.Clear();
            // Copies the hits into the shared raycastResults list that
            // HandleVisionRangeExitAndEnter reads.
            raycaster.RaycastResults.ForEach(x => raycastResults.Add(x));
            return eventData;
        }

        /// <summary>
        /// 视域事件处理
        /// </summary>
        /// <param name="pointerEvent"></param>
        protected void ProcessVisionRange(SRVLCustomEventData pointerEvent)
        {
            HandleVisionRangeExitAndEnter(pointerEvent);
        }

        /// <summary>
        /// 视域处理 视域事件 视域事件是一个对象可以被多个视域包含，之间没有相应关系
        /// 每一帧获取整个领域范围的结果，存储到一个集合中，
        /// 第二帧获取时，判断结果中是否是存储到集合中，如果没有触发VisionRangeEnter，存入集合，
        /// 第二帧结果在第一帧中存在，从集合中移除一个，当集合中有剩余时，执行VisionRangeExit
        /// </summary>
        /// <param name="currentPointerData"></param>
        public void HandleVisionRangeExitAndEnter(SRVLCustomEventData currentPointerData)
        {
            // On the first pass, or after a pass with no hits, every current hit gets an enter
            // event and is recorded.
            if (m_VisionRangeData.Count == 0)
            {
                for (int i = 0; i < raycastResults.Count; i++)
                {
                    m_VisionRangeData.Add(raycastResults[i].gameObject);
                    currentPointerData.pointerCurrentRaycast = raycastResults[i];
                    currentPointerData.pointerEnter = raycastResults[i].gameObject;
                    SRVLExecuteEvents.SRExecuteHierarchy(raycastResults[i].gameObject, currentPointerData, SRCustomExcuteEvents.visionRangeEnterHandler);
                }
                return;
            }

            // On later passes, hits not seen last pass get an enter event, and hits seen last pass
            // are removed from the old set, so whatever remains in it has left the range. For last
            // pass {A, B} and this pass {B, C}: C enters, B is removed, A gets an exit, and the
            // set becomes {B, C}.
            for (int i = 0; i < raycastResults.Count; i++)
            {
                if (!m_VisionRangeData.Contains(raycastResults[i].gameObject))
                {
                    currentPointerData.pointerCurrentRaycast = raycastResults[i];
                    currentPointerData.pointerEnter = raycastResults[i].gameObject;
                    SRVLExecuteEvents.SRExecuteHierarchy(raycastResults[i].gameObject, currentPointerData, SRCustomExcuteEvents.visionRangeEnterHandler);
                }
                else
                {
                    m_VisionRangeData.Remove(raycastResults[i].gameObject);
                }
            }

            if (m_VisionRangeData.Count > 0)
            {
                for (int i = 0; i < m_VisionRangeData.Count; i++)
                {
                    SRVLExecuteEvents.SRExecuteHierarchy(m_VisionRangeData[i], currentPointerData, SRCustomExcuteEvents.visionRangeExitHandler);
                }
            }
            m_VisionRangeData.Clear();
            raycastResults.ForEach(x=>m_VisionRangeData.Add(x.gameObject));
        }
        /// <summary>
        /// 射线进入、退出处理 从旧目标向上发送退出事件直到共同父节点，再向新目标发送进入事件
        /// </summary>
        /// <param name="currentPointerData"></param>
        /// <param name="newEnterTarget"></param>
        public void HandlePointerExitAndEnter(SRVLCustomEventData currentPointerData, GameObject newEnterTarget)
        {
            // Each gaze exit or enter is sent before the matching standard pointer exit or enter,
            // and hovered is kept in step with those calls.
            if (currentPointerData.handle == 1 && Left ||
                currentPointerData.handle == 2 && Right)
                return;
            if (currentPointerData.handle == 1)
                Left = true;
            else if (currentPointerData.handle == 2)
                Right = true;
            // if we have no target / pointerEnter has been deleted
            // just send exit events to anything we are tracking
            // and then exit
            if (newEnterTarget == null || currentPointerData.pointerEnter == null)
            {
                // With no new target, or no previous one, every tracked hovered object gets exit
                // events and the list is emptied. A null target ends the method there; otherwise
                // it goes on to the enter step.
                for (var i = 0; i < currentPointerData.hovered.Count; ++i)
                {
                    SRVLExecuteEvents.ExcuteEvent<ISRVRGazePointerExitHandler>(currentPointerData.hovered[i], currentPointerData, SRCustomExcuteEvents.gazeOutHandler);
                    SRVLExecuteEvents.Execute(currentPointerData.hovered[i], currentPointerData, ExecuteEvents.pointerExitHandler);
                }

                currentPointerData.hovered.Clear();

                if (newEnterTarget == null)
                {
                    currentPointerData.pointerEnter = newEnterTarget;
                    return;
                }
            }

            // if we have not changed hover target
            if (currentPointerData.pointerEnter == newEnterTarget && newEnterTarget)
                return;
            // 利用新老数据对比，找到共同的父集 避免多次执行错误的进入退出事件
            GameObject commonRoot = InputModuleUtil.FindCommonRoot(currentPointerData.pointerEnter, newEnterTarget);

            // and we already an entered object from last time
            if (currentPointerData.pointerEnter != null)
            {
                // send exit handler call to all elements in the chain
                // until we reach the new target, or null!
                Transform t = currentPointerData.pointerEnter.transform;

                // The method returns early when the target is unchanged. Otherwise exits walk from
                // the old target up through its parents and stop before the common root, so shared
                // ancestors keep their hover.
                while (t != null)
                {
                    // if we reach the common root break out!
                    if (commonRoot != null && commonRoot.transform == t)
                        break;

                    SRVLExecuteEvents.ExcuteEvent<ISRVRGazePointerExitHandler>(t.gameObject, currentPointerData, SRCustomExcuteEvents.gazeOutHandler);
                    SRVLExecuteEvents.Execute(t.gameObject, currentPointerData, ExecuteEvents.pointerExitHandler);
                    currentPointerData.hovered.Remove(t.gameObject);
                    t = t.parent;
                }
            }

            // now issue the enter call up to but not including the common root
            currentPointerData.pointerEnter = newEnterTarget;
            if (newEnterTarget != null)
            {
                Transform t = newEnterTarget.transform;

                // Enters walk from the new target upward and stop at the common root. For example,
                // moving from child A to sibling B under parent P exits A, enters B, and P
                // receives neither event.
                while (t != null && t.gameObject != commonRoot) //将对应转换指向到真正转换到的位置，而不是相对的转换位置 gameObject != commonRoot
                {
                    SRVLExecuteEvents.ExcuteEvent<ISRVRGazePointerEnterHandler>(t.gameObject, currentPointerData, SRCustomExcuteEvents.gazeInHandler);
                    SRVLExecuteEvents.Execute(t.gameObject, currentPointerData, ExecuteEvents.pointerEnterHandler);
                    currentPointerData.hovered.Add(t.gameObject);
                    t = t.parent;
                }
            }
        }


        public bool IsPointerOverGameObject(int pointerId)
        {
            // Reports false for every pointer id.
            return false;
        }

        public void OnTriggerStay(Collider other, Transform tran, int index)
        {
            Debug.LogError("该输入模块不支持OnTriggerStay方法");
        }

        public bool ShouldStartDrag(Vector3 pressPos, Vector3 currentPos, float threshold, bool useDragThreshold)
        {
            // Returns true at once when the threshold is off; otherwise it compares squared
            // distance with the squared threshold, which avoids a square root.
            if (!useDragThreshold) return true;
            return (pressPos - currentPos).sqrMagnitude >= threshold * threshold;
        }

        protected virtual ControllerState GetHandPointerEventData(SRVLCustomEventData data, string axisname, VLKeyCode keyButton, int hand)
        {
            // nv and data are the same object, so the axis name and handle are written onto the
            // shared event data, and the last button processed leaves its values there.
            SRVLCustomEventData nv = data;
            data.customButton = axisname;
            nv.handle = hand;
            m_ControllerSate.SetButtonState(axisname, StateForControlButton(keyButton, hand), nv);
            return m_ControllerSate;
        }

        /// <summary>
        /// Built from EventSystem.current when the module is constructed; ProcessRayPointEvent
        /// replaces it for each configured button, and it is passed to gaze-down handlers.
        /// </summary>
        private SRVLCustomEventData eventDataGazeProcee = new SRVLCustomEventData(EventSystem.current);

        #region 辅助方法

        /// <summary>
        /// Picks the selection owner under the gaze, preferring a T handler over ISelectHandler,
        /// and clears the selection when it differs from the current one. EventSystem.current must
        /// exist.
        /// </summary>
        public void DeselectIfSelectionChanged<T>(GameObject currentOverGo, BaseEventData pointerEvent)
            where T : ISRVLEventSystemHandler
        {
            // Selection tracking
            var selectHandlerGO = SRVLExecuteEvents.GetEventHandler<T>(currentOverGo) ?? ExecuteEvents.GetEventHandler<ISelectHandler>(currentOverGo);

            // if we have clicked something new, deselect the old thing
            // leave 'selection handling' up to the press event though.
            if (selectHandlerGO != EventSystem.current.currentSelectedGameObject)
                EventSystem.current.SetSelectedGameObject(null, pointerEvent);
        }

        protected virtual SRVLCustomEventData GetDeviceInputEventData(int indexKey, int hand)
        {
            // GetPointerData returns true only when it had to create the entry for this index key.
            var pointerData = GetPointerData(indexKey, out var leftData, true);
            leftData.Reset();
            leftData.eventFrameCount = eventFrameCount;
            // Requires the pointer raycaster, which ProcessRayPointEvent checks first; only the
            // first hit is used.
            GetRaycast().Raycast(Vector3.zero);
            var raycast = GetRaycast().FirstRaycastResult();

            leftData.pointerCurrentRaycast = raycast;

            if (pointerData)
            {
                leftData.position = raycast.screenPosition;
            }
            var raycastScreenpos = raycast.screenPosition;
            // Index -1 zeroes the deltas. Any other index, with a gamepad that has a GameObject,
            // takes controllerDelta from the gamepad's movement and stores the gamepad's position
            // in previousFramePosition.
            if (indexKey == -1)
            {
                leftData.position = raycast.screenPosition;
                leftData.delta = Vector2.zero;
                leftData.controllerDelta = Vector3.zero;
            }
            else
            {
                leftData.position = raycastScreenpos;
                var device = SRVLInputManager.GetGamePad(hand);
                if (device != null && device.gameobject != null)
                {
                    leftData.controllerDelta = device.gameobject.transform.position - leftData.previousFramePosition;
                    leftData.previousFramePosition = device.gameobject.transform.position;
                }
            }
            // controllerDelta is then set to previousFramePosition minus this frame's world hit,
            // replacing the values above, and is zeroed below 0.01 units. With no gamepad, a hit
            // moving from (0,0,1) to (0,0.005,1) gives a length of 0.005 and becomes zero.
            leftData.controllerDelta = leftData.previousFramePosition - leftData.pointerCurrentRaycast.worldPosition;
            if (leftData.controllerDelta.magnitude < 0.01f)
            {
                leftData.controllerDelta = Vector3.zero;
            }
            // The world hit is kept for the next frame's delta.
            leftData.previousFramePosition = leftData.pointerCurrentRaycast.worldPosition;
            leftData.position = raycast.screenPosition;
            leftData.index = hand;
            return leftData;
        }

        protected bool GetPointerData(int id, out SRVLCustomEventData data, bool create)
        {
            // Looks up the entry for id; when it is missing and create is true, an entry with that
            // pointerId is added. With create false, a missing id leaves data null.
            if (!m_PointerData.TryGetValue(id, out data) && create)
            {
                data = new SRVLCustomEventData(EventSystem.current)
                {
                    pointerId = id
                };
                m_PointerData.Add(id, data);
                return true;
            }
            return false;
        }

        protected PointerEventData.FramePressState StateForControlButton(VLKeyCode keycode, int hand)
        {
            // Maps this frame's key-down and key-up for the key into a FramePressState; both in
            // one frame gives PressedAndReleased.
            var pressed = SRVLInputManager.GetKeyDown(keycode);
            var released = SRVLInputManager.GetKeyUp(keycode);
            if (pressed && released)
                return PointerEventData.FramePressState.PressedAndReleased;
            if (pressed)
                return PointerEventData.FramePressState.Pressed;
            if (released)
                return PointerEventData.FramePressState.Released;
            return PointerEventData.FramePressState.NotChanged;
        }
        public void init()
        {
        }
        #endregion
        #endregion
    }
}
