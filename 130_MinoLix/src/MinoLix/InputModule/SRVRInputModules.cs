/*
 * Holds the two VR input modules, a laser pointer and a trigger contact, each keeping one
 * persistent event-data object per hand id. The ray module casts each enabled hand's ray on every
 * Process and updates hover. It then runs press, release and drag for each configured button,
 * through a per-hand ControllerState that yields each button's own event data. The collider module
 * gets its hits from trigger callbacks instead of raycasts. OnTriggerEnter, Exit and Stay keep
 * track of what each hand touches, and Process then handles buttons only for hands that have
 * touched something since the last Reset. In both modules disabled hands are kept in a set and
 * skipped.
 */
using System.Collections.Generic;
using Autofac;
using MinoLix.VLEventSystems;
using SRInputDeviceLib;
using SRInputEventSystemLib;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MinoLix.InputModule
{
    /// <summary>
    /// The controllers' laser pointers: each hand's pad casts its pointer raycaster, and the buttons the master
    /// controller config gives that hand press, release and drag on what the ray hits (ISRVR* handlers and the
    /// engine's), with enter and exit as the hit changes. A press activates the hit object's response chain.
    /// A hand can be switched off (isActive(hand, false)); its hover then ends.
    /// </summary>
    [Register(typeof(ISRBaseInputModule), InputModuleType.VRRay)]
    public class SRVRRayInputModule : ISRBaseInputModule
    {
        /// <summary>
        /// Fixed order: each frame the left hand is processed before the right.
        /// </summary>
        private static readonly int[] s_hands = { HandType.LeftHand, HandType.RightHand };
        /// <summary>
        /// Button state per hand, created the first time a hand has a button config.
        /// </summary>
        private readonly Dictionary<int, ControllerState> m_states = new Dictionary<int, ControllerState>();
        /// <summary>
        /// Hover data per hand, keyed by hand id, which is also its pointer id. It is kept across
        /// frames for enter, exit and controller delta.
        /// </summary>
        private readonly Dictionary<int, SRVLCustomEventData> m_data = new Dictionary<int, SRVLCustomEventData>();
        /// <summary>
        /// Hands switched off through isActive; a hand missing from the set is active.
        /// </summary>
        private readonly HashSet<int> m_disabledHands = new HashSet<int>();
        protected int eventFrameCount = 0;

        public int PointerOverLayers { get; set; } = 1 << LayerMask.NameToLayer("UI");

        public bool prerequisite
        {
            get { return SRVLInputManager.SurportVRCamera(SRVLInputManager.GetActiveDeviceName()); }
        }

        public InputModuleType type { get { return InputModuleType.VRRay; } }

        public void init()
        {
        }

        /// <summary>Switches a hand's ray events on or off; true when the hand's state changed.</summary>
        public bool isActive(int handle, bool status)
        {
            // Switching off first sends exits for what the hand hovers. Adding to or removing from
            // the set is true only on an actual change, so disabling an already disabled hand
            // returns false.
            if (!status && m_data.ContainsKey(handle))
                Exit(m_data[handle]);
            return status ? m_disabledHands.Remove(handle) : m_disabledHands.Add(handle);
        }

        public void SetDeBugMode(bool isDebug)
        {
        }

        public void Reset()
        {
            // Exits go out before clearing, so hovered objects are not left entered.
            foreach (var data in m_data.Values)
                Exit(data);
            m_data.Clear();
            // Button states are dropped too, and the next Process creates them again with nothing
            // pressed.
            m_states.Clear();
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            SRVLCustomEventData data;
            // pointerId here is a hand id; a hand that was never processed gives false.
            if (!m_data.TryGetValue(pointerId, out data))
                return false;
            GameObject go = data.pointerCurrentRaycast.gameObject;
            return go != null && (PointerOverLayers & (1 << go.layer)) != 0;
        }

        public void Process()
        {
            eventFrameCount++;
            ISRMasterControllerInput config = SRVLInputManager.MasterControllerInput;
            foreach (int hand in s_hands)
            {
                if (m_disabledHands.Contains(hand))
                    continue;
                IMinoLixGamePad pad = SRVLInputManager.GetGamePad(hand);
                // The Pointer raycaster is preferred, with the 3D one as fallback. A hand with
                // neither, or with a disabled one, is skipped entirely and keeps its last hover.
                ISRRaycaster raycaster = pad == null ? null : pad.Raycaster(SRRaycastMode.Pointer) ?? pad.Raycaster(SRRaycastMode.Raycaster3D);
                if (raycaster == null || !raycaster.enabled)
                    continue;
                SRVLCustomEventData data = GetData(hand);
                raycaster.Raycast(Vector3.zero);
                data.pointerCurrentRaycast = raycaster.FirstRaycastResult();
                // The data's position follows the hit's screen position, and the press position is
                // later recorded from it.
                data.position = data.pointerCurrentRaycast.screenPosition;
                data.eventFrameCount = eventFrameCount;
                Vector3 world = data.pointerCurrentRaycast.worldPosition;
                // Controller delta is how far the hit point moved since last frame, and zero when
                // nothing is hit. Movements under 0.01 world units count as none; for example, a
                // hit moving from (0,1,2) to (0.005,1,2) leaves delta zero.
                data.controllerDelta = data.pointerCurrentRaycast.gameObject != null ? world - data.previousFramePosition : Vector3.zero;
                if (data.controllerDelta.magnitude < 0.01f)
                    data.controllerDelta = Vector3.zero;
                // The previous position is stored every frame, hit or miss.
                data.previousFramePosition = world;

                // Hover runs before the buttons, so a press this frame finds enter already sent to
                // the hit.
                ProcessMove(data);
                List<MasterControllerConfig> buttons = config != null ? config.GetAxesNameByHand<ISRMasterControllerComponent>(hand) : null;
                // A hand with no button config still gets hover, but no press or drag.
                if (buttons == null)
                    continue;
                ControllerState state;
                if (!m_states.TryGetValue(hand, out state))
                    m_states[hand] = state = new ControllerState();
                foreach (MasterControllerConfig button in buttons)
                {
                    // customButton is overwritten per button, so handlers see which button the
                    // event belongs to.
                    data.customButton = button.AxesName;
                    state.SetButtonState(button.AxesName, StateFor(button.buttonKey), data);
                    // Press and drag work on the button data read back from the state, not on the
                    // hover data directly.
                    ControllerButtonEventData eventData = state.GetButtonState(button.AxesName).eventData;
                    ProcessPress(eventData);
                    ProcessDrag(eventData.buttonData);
                }
            }
        }

        private SRVLCustomEventData GetData(int hand)
        {
            SRVLCustomEventData data;
            // Created on first use, with the hand as pointer id, handle and index.
            if (!m_data.TryGetValue(hand, out data))
                m_data[hand] = data = new SRVLCustomEventData(EventSystem.current) { pointerId = hand, handle = hand, index = hand };
            return data;
        }

        private static PointerEventData.FramePressState StateFor(VLKeyCode key)
        {
            // This frame's down and up for the key map to the engine's press state; both in one
            // frame gives PressedAndReleased.
            bool pressed = SRVLInputManager.GetKeyDown(key), released = SRVLInputManager.GetKeyUp(key);
            if (pressed && released) return PointerEventData.FramePressState.PressedAndReleased;
            if (pressed) return PointerEventData.FramePressState.Pressed;
            if (released) return PointerEventData.FramePressState.Released;
            return PointerEventData.FramePressState.NotChanged;
        }

        private void ProcessPress(ControllerButtonEventData eventData)
        {
            SRVLCustomEventData data = eventData.buttonData;
            GameObject currentOverGo = data.pointerCurrentRaycast.gameObject;
            if (eventData.PressedThisFrame())
            {
                data.eligibleForClick = true;
                data.dragging = false;
                // Press position and raycast are stored before the trigger-type check, so an
                // ignored press still records where it was.
                data.pressPosition = data.position;
                data.vrPressPosition = data.pointerCurrentRaycast.worldPosition;
                data.pointerPressRaycast = data.pointerCurrentRaycast;
                ISREventObject eventObject = SRVLExecuteEvents.GetSrEventObject(currentOverGo);
                // An event object without the Ray trigger type ignores the press: no response
                // chain, no down, and no press or drag target is set.
                if (eventObject != null && (eventObject.eventTriggerType & (int)SREventTriggerType.Ray) == 0)
                    return;
                SREventFacade.responChainManager.ActiveResponChain(currentOverGo);
                // The order is engine down handler, then SR down handler, then the nearest click
                // handler as target.
                GameObject newPressed = SRVLExecuteEvents.ExecuteHierarchy(currentOverGo, data, ExecuteEvents.pointerDownHandler);
                if (newPressed == null)
                    newPressed = SRVLExecuteEvents.SRExecuteHierarchy(currentOverGo, data, SRCustomExcuteEvents.pointerDownHandler);
                if (newPressed == null)
                    newPressed = SRVLExecuteEvents.SRGetEventHandler<ISRVRPointerClickHandler, IPointerClickHandler>(currentOverGo);
                data.clickTime = data.pressTime = Time.unscaledTime;
                // There is no double-click counting here; every press starts at one.
                data.clickCount = 1;
                data.pointerPress = newPressed;
                data.rawPointerPress = currentOverGo;
                data.pointerDrag = SRVLExecuteEvents.SRGetEventHandler<ISRVRDragHandler, IDragHandler>(currentOverGo);
                if (data.pointerDrag != null)
                {
                    SRVLExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.initializePotentialDrag);
                    SRVLExecuteEvents.ExcuteEvent(data.pointerDrag, data, SRCustomExcuteEvents.initializePotentialDrag);
                }
            }
            if (eventData.ReleasedThisFrame())
            {
                SRVLExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
                SRVLExecuteEvents.ExcuteEvent(data.pointerPress, data, SRCustomExcuteEvents.pointerUpHandler);
                GameObject clickHandler = SRVLExecuteEvents.SRGetEventHandler<ISRVRPointerClickHandler, IPointerClickHandler>(currentOverGo);
                // A click needs the same click handler under the ray and no drag begun. Here,
                // beginning a drag always clears eligibility.
                if (data.pointerPress != null && data.pointerPress == clickHandler && data.eligibleForClick)
                {
                    SRVLExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
                    SRVLExecuteEvents.ExcuteEvent(data.pointerPress, data, SRCustomExcuteEvents.pointerClickHandler);
                }
                else if (currentOverGo == null && data.eligibleForClick)
                {
                    ISREventObject common = SREventFacade.eventObjManager.GetCommonEventObj();
                    if (common != null)
                        SRVLExecuteEvents.ExcuteCommon(common.gameobject, data, SRCustomExcuteEvents.clickBlankHandler);
                }
                if (data.pointerDrag != null && data.dragging)
                {
                    // Drop goes to what the ray hits at release, then end drag goes to the drag
                    // target.
                    SRVLExecuteEvents.ExecuteHierarchy(currentOverGo, data, ExecuteEvents.dropHandler);
                    SRVLExecuteEvents.SRExecuteHierarchy(currentOverGo, data, SRCustomExcuteEvents.dropHandler);
                    SRVLExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
                    SRVLExecuteEvents.ExcuteEvent(data.pointerDrag, data, SRCustomExcuteEvents.endDragHandler);
                }
                // All press state is cleared on release.
                data.eligibleForClick = false;
                data.pointerPress = null;
                data.rawPointerPress = null;
                data.dragging = false;
                data.pointerDrag = null;
            }
        }

        private void ProcessDrag(SRVLCustomEventData data)
        {
            // Dragging needs a drag target and IsDrag on the data.
            if (data.pointerDrag == null || !data.IsDrag())
                return;
            // The drag starts once the hit point is 0.1 world units from the press point (0.01
            // squared). Example: a press at (0,0,0) with the hit now at (0.06,0.08,0) gives 0.0036
            // + 0.0064 = 0.01, so the drag begins.
            if (!data.dragging && (data.vrPressPosition - data.pointerCurrentRaycast.worldPosition).sqrMagnitude >= 0.01f)
            {
                SRVLExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
                SRVLExecuteEvents.ExcuteEvent(data.pointerDrag, data, SRCustomExcuteEvents.beginDragHandler);
                data.dragging = true;
                data.eligibleForClick = false;
            }
            // Unlike the mouse, drag fires every frame while dragging, whether or not the ray
            // moved.
            if (data.dragging)
            {
                SRVLExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
                SRVLExecuteEvents.ExcuteEvent(data.pointerDrag, data, SRCustomExcuteEvents.dragHandler);
            }
        }

        private void ProcessMove(SRVLCustomEventData data)
        {
            GameObject target = data.pointerCurrentRaycast.gameObject;
            // Only a change of hit sends exit and enter.
            if (target == data.pointerEnter)
                return;
            GameObject commonRoot = InputModuleUtil.FindCommonRoot(data.pointerEnter, target);
            // Exit runs up from the old target and enter up from the new one, each stopping at the
            // common root, so the root and its ancestors stay hovered.
            for (Transform t = data.pointerEnter != null ? data.pointerEnter.transform : null; t != null && t.gameObject != commonRoot; t = t.parent)
            {
                SRVLExecuteEvents.ExcuteEvent(t.gameObject, data, SRCustomExcuteEvents.pointerExitHandler);
                SRVLExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerExitHandler);
                data.hovered.Remove(t.gameObject);
            }
            data.pointerEnter = target;
            for (Transform t = target != null ? target.transform : null; t != null && t.gameObject != commonRoot; t = t.parent)
            {
                SRVLExecuteEvents.ExcuteEvent(t.gameObject, data, SRCustomExcuteEvents.pointerEnterHandler);
                SRVLExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerEnterHandler);
                data.hovered.Add(t.gameObject);
            }
        }

        private void Exit(SRVLCustomEventData data)
        {
            // An empty raycast makes ProcessMove exit everything the hand was over, without
            // touching press state.
            data.pointerCurrentRaycast = new RaycastResult();
            ProcessMove(data);
        }

        public void OnTriggerEnter(Collider other, Transform tran, int index)
        {
            Debug.LogError("该输入模块不支持OnTriggerEnter方法");
        }

        public void OnTriggerExit(Collider other, Transform tran, int index)
        {
            Debug.LogError("该输入模块不支持OnTriggerExit方法");
        }

        public void OnTriggerStay(Collider other, Transform tran, int index)
        {
            Debug.LogError("该输入模块不支持OnTriggerStay方法");
        }
    }

    /// <summary>
    /// The controllers' own bodies: ControllerEntryWarp's trigger sphere reports what a controller touches;
    /// the touched object gets trigger enter and exit, and the hand's buttons press, release, click and drag
    /// it (ISRVRTrigger* handlers), the touched object's response chain made active on a press.
    /// </summary>
    [Register(typeof(ISRBaseInputModule), InputModuleType.VRCollider)]
    public class SRVRColliderInputModule : ISRBaseInputModule
    {
        /// <summary>
        /// Data per hand, created when the hand first touches something. Process visits only hands
        /// present here.
        /// </summary>
        private readonly Dictionary<int, SRVLCustomEventData> m_data = new Dictionary<int, SRVLCustomEventData>();
        /// <summary>
        /// The object each hand touches now. The entry is removed only when that same object exits.
        /// </summary>
        private readonly Dictionary<int, GameObject> m_touched = new Dictionary<int, GameObject>();
        private readonly HashSet<int> m_disabledHands = new HashSet<int>();
        protected int eventFrameCount = 0;

        public int PointerOverLayers { get; set; }

        public bool prerequisite
        {
            get { return SRVLInputManager.SurportVRCamera(SRVLInputManager.GetActiveDeviceName()); }
        }

        public InputModuleType type { get { return InputModuleType.VRCollider; } }

        public void init()
        {
        }

        public bool isActive(int handle, bool status)
        {
            // Unlike the ray module, disabling sends no exit, and the touch stays recorded.
            return status ? m_disabledHands.Remove(handle) : m_disabledHands.Add(handle);
        }

        public void SetDeBugMode(bool isDebug)
        {
        }

        public void Reset()
        {
            // Clears without sending trigger exit.
            m_touched.Clear();
            m_data.Clear();
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            // True while the hand has a recorded touched object.
            return m_touched.ContainsKey(pointerId) && m_touched[pointerId] != null;
        }

        public void OnTriggerEnter(Collider other, Transform tran, int index)
        {
            // The touch is ignored when the hand is off or the facade reports this object as
            // ignored for the hand.
            if (other == null || m_disabledHands.Contains(index) || SREventFacade.CheckIgnoreTriggerObject(index, other.gameObject))
                return;
            SRVLCustomEventData data = GetData(index);
            GameObject target = other.gameObject;
            // A new enter replaces the recorded object without sending exit to the previous one.
            m_touched[index] = target;
            // The hit point is the controller's position, not a point on the touched object.
            data.pointerCurrentRaycast = new RaycastResult { gameObject = target, worldPosition = tran.position };
            data.pointerEnter = target;
            SRVLExecuteEvents.SRExecuteHierarchy(target, data, SRCustomExcuteEvents.triggerPointerEnterHandler);
        }

        public void OnTriggerExit(Collider other, Transform tran, int index)
        {
            GameObject touched;
            // Exit from any object other than the recorded one is ignored, so overlapping
            // colliders do not clear the current touch.
            if (other == null || !m_touched.TryGetValue(index, out touched) || touched != other.gameObject)
                return;
            SRVLCustomEventData data = GetData(index);
            SRVLExecuteEvents.SRExecuteHierarchy(touched, data, SRCustomExcuteEvents.triggerPointerExitHandler);
            m_touched.Remove(index);
            data.pointerEnter = null;
            data.pointerCurrentRaycast = new RaycastResult();
        }

        public void OnTriggerStay(Collider other, Transform tran, int index)
        {
            // Stay enters again when nothing is recorded for the hand. For example, after the
            // recorded object exits while the hand is still inside a second collider, that
            // collider becomes the touch.
            if (other != null && !m_touched.ContainsKey(index))
                OnTriggerEnter(other, tran, index);
        }

        public void Process()
        {
            eventFrameCount++;
            ISRMasterControllerInput config = SRVLInputManager.MasterControllerInput;
            // The loop iterates a copy of the table, so m_data may gain entries while it runs
            // without breaking it.
            foreach (var pair in new Dictionary<int, SRVLCustomEventData>(m_data))
            {
                int hand = pair.Key;
                SRVLCustomEventData data = pair.Value;
                // The frame count is stamped before the config and disabled checks, so skipped
                // hands still get it.
                data.eventFrameCount = eventFrameCount;
                List<MasterControllerConfig> buttons = config != null ? config.GetAxesNameByHand<ISRMasterControllerComponent>(hand) : null;
                if (buttons == null || m_disabledHands.Contains(hand))
                    continue;
                GameObject touched;
                // touched is null when nothing is touched. A press then does nothing, but drag and
                // release still run on any earlier targets.
                m_touched.TryGetValue(hand, out touched);
                IMinoLixGamePad pad = SRVLInputManager.GetGamePad(hand);
                if (pad != null && pad.gameobject != null)
                {
                    // Controller delta is the pad's movement since the last Process that found the
                    // pad.
                    data.controllerDelta = pad.gameobject.transform.position - data.previousFramePosition;
                    data.previousFramePosition = pad.gameobject.transform.position;
                }
                foreach (MasterControllerConfig button in buttons)
                {
                    data.customButton = button.AxesName;
                    // A press needs a touched object. Down goes up its hierarchy, with the nearest
                    // click handler as fallback target.
                    if (SRVLInputManager.GetKeyDown(button.buttonKey) && touched != null)
                    {
                        data.eligibleForClick = true;
                        // The press position is the pad's position at the moment of the press.
                        data.vrPressPosition = data.previousFramePosition;
                        SREventFacade.responChainManager.ActiveResponChain(touched);
                        data.pointerPress = SRVLExecuteEvents.SRExecuteHierarchy(touched, data, SRCustomExcuteEvents.triggerPointerDownHandler)
                            ?? SRVLExecuteEvents.SRGetEventHandler<ISRVRTriggerPointerClickHandler, IPointerClickHandler>(touched);
                        data.pointerDrag = SRVLExecuteEvents.SRGetEventHandler<ISRVRTriggerDragHandler, IDragHandler>(touched);
                    }
                    // The drag runs while the key is held and IsDrag holds. There is no distance
                    // threshold, so the first such frame begins the drag and ends eligibility for
                    // click.
                    if (data.pointerDrag != null && SRVLInputManager.GetKey(button.buttonKey) && data.IsDrag())
                    {
                        if (!data.dragging)
                        {
                            SRVLExecuteEvents.ExcuteEvent(data.pointerDrag, data, SRCustomExcuteEvents.triggerBeginDragHandler);
                            data.dragging = true;
                            data.eligibleForClick = false;
                        }
                        SRVLExecuteEvents.ExcuteEvent(data.pointerDrag, data, SRCustomExcuteEvents.triggerDragHandler);
                    }
                    if (SRVLInputManager.GetKeyUp(button.buttonKey))
                    {
                        SRVLExecuteEvents.ExcuteEvent(data.pointerPress, data, SRCustomExcuteEvents.triggerPointerUpHandler);
                        // A click needs only a press target and no drag begun; the hand need not
                        // still be touching the pressed object.
                        if (data.eligibleForClick && data.pointerPress != null)
                            SRVLExecuteEvents.ExcuteEvent(data.pointerPress, data, SRCustomExcuteEvents.triggerPointerClickHandler);
                        if (data.dragging)
                            SRVLExecuteEvents.ExcuteEvent(data.pointerDrag, data, SRCustomExcuteEvents.triggerEndDragHandler);
                        // All buttons share the hand's single data, so releasing any configured
                        // button clears a press or drag that another button started.
                        data.eligibleForClick = false;
                        data.dragging = false;
                        data.pointerPress = null;
                        data.pointerDrag = null;
                    }
                }
            }
        }

        private SRVLCustomEventData GetData(int hand)
        {
            SRVLCustomEventData data;
            // Created on first use, with the hand as pointer id, handle and index, as in the ray
            // module.
            if (!m_data.TryGetValue(hand, out data))
                m_data[hand] = data = new SRVLCustomEventData(EventSystem.current) { pointerId = hand, handle = hand, index = hand };
            return data;
        }
    }
}
