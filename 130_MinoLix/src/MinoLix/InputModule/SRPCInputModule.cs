/*
 * Drives one mouse pointer each frame through a single event-data object that persists between
 * frames. Process first updates the position, delta and raycast, then runs press and release,
 * hover and drag in that order, so hover and drag see the targets the press just chose. Most
 * events go out twice, once through the engine's handler interface and once through the SR one.
 * Down is the exception: it tries the engine first and the SR handler only as a fallback. Reset
 * drops the data after sending exits, and the next Process builds fresh data.
 */
using Autofac;
using MinoLix.VLEventSystems;
using SRInputDeviceLib;
using SRInputEventSystemLib;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MinoLix.InputModule
{
    /// <summary>
    /// The desktop pointer: the mouse position is cast into the scene through the device camera's raycasters
    /// (canvases at the screen point, then along the camera's ray), and the left button makes pointer enter,
    /// exit, down, up, click, begin drag, drag, end drag and drop. Each goes to the nearest object that handles
    /// it, the SR handlers of registered event objects (ISRVL*, up through upcasting objects) and the engine's
    /// own handlers alike. A press activates the response chain of the object pressed; a click on nothing is a
    /// click on blank for the common event object; the wheel and moves over objects are global events.
    /// </summary>
    [Register(typeof(ISRBaseInputModule), InputModuleType.PC)]
    public class SRPCInputModule : ISRBaseInputModule
    {
        /// <summary>
        /// The only pointer data. It is null until the first Process and again after Reset, which
        /// is why the other members check it.
        /// </summary>
        private SRVLCustomEventData m_data;
        /// <summary>
        /// Counts Process calls and is copied onto the data each frame.
        /// </summary>
        protected int eventFrameCount = 0;

        /// <summary>
        /// Bit mask of the layers that count as being over a pointer object. By default it holds
        /// just the UI layer, so a hit on an object in any other layer does not count.
        /// </summary>
        public int PointerOverLayers { get; set; } = 1 << LayerMask.NameToLayer("UI");

        /// <summary>
        /// Applies only when a main input exists and the active device has no VR camera; the ray
        /// and collider modules require a VR camera.
        /// </summary>
        public bool prerequisite
        {
            get { return SRVLInputManager.deviceMainInput != null && !SRVLInputManager.SurportVRCamera(SRVLInputManager.GetActiveDeviceName()); }
        }

        public InputModuleType type { get { return InputModuleType.PC; } }

        public void init()
        {
        }

        /// <summary>
        /// Hands do not apply to the mouse, so switching one always reports no change.
        /// </summary>
        public bool isActive(int handle, bool status)
        {
            return false;
        }

        public void SetDeBugMode(bool isDebug)
        {
        }

        public void Reset()
        {
            // Exits go out before the data is dropped, so nothing stays hovered.
            if (m_data != null)
                HandlePointerExitAndEnter(m_data, null);
            m_data = null;
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            GameObject go = m_data != null ? m_data.pointerCurrentRaycast.gameObject : null;
            // Example: with UI on layer 5 the mask is 32. A hit on layer 5 gives 32 & 32, which is
            // non-zero, so the result is true; a hit on layer 0 gives 32 & 1 = 0, so it is false.
            return go != null && (PointerOverLayers & (1 << go.layer)) != 0;
        }

        public void Process()
        {
            eventFrameCount++;
            IMinoLixMainInput main = SRVLInputManager.deviceMainInput;
            // The raycaster is switched back on every frame if anything turned it off, since every
            // event depends on the hit.
            if (!main.EnableRaycaster)
                main.EnableRaycaster = true;
            if (m_data == null)
                m_data = new SRVLCustomEventData(EventSystem.current) { pointerId = PointerInputModule.kMouseLeftId };
            SRVLCustomEventData data = m_data;
            // The input manager's position is used when it has one; otherwise the engine's mouse
            // position is used.
            Vector2 position = SRVLInputManager.mousePosition ?? Input.mousePosition;
            // Delta is taken against last frame's position before that position is overwritten. On
            // the very first frame the data starts at zero, so the first delta is the whole
            // position.
            data.delta = position - data.position;
            data.position = position;
            data.eventFrameCount = eventFrameCount;
            data.scrollDelta = Input.mouseScrollDelta;
            data.button = PointerEventData.InputButton.Left;
            data.customButton = "mastercontrol0"; // the left button's name that 131's components key their callbacks by
            data.pointerCurrentRaycast = Raycast(main, position);

            // Press runs before move and drag, so a drag in this same frame sees the targets the
            // press chose.
            ProcessPress(data);
            ProcessMove(data);
            ProcessDrag(data);
            // Scrolling goes to global listeners, not to the hit object.
            if (data.IsScrolling())
                SRGlobalExecuteEvents.Execute(SRGlobalExecuteEvents.Scroll, data);
        }

        /// <summary>The nearest hit at the screen point: canvases there first, then along the camera's ray.</summary>
        private static RaycastResult Raycast(IMinoLixMainInput main, Vector2 position)
        {
            // The screen-space canvas is tried first, then the 3D ray. The first raycaster with a
            // hit wins, even if a 3D hit would be nearer.
            foreach (SRRaycastMode mode in new[] { SRRaycastMode.MODE2D_SCREENPOS, SRRaycastMode.MODE3D })
            {
                ISRRaycaster raycaster = main.Raycaster(mode);
                if (raycaster == null || !raycaster.enabled)
                    continue;
                raycaster.Raycast(position);
                RaycastResult result = raycaster.FirstRaycastResult();
                if (result.gameObject != null)
                {
                    result.screenPosition = position;
                    return result;
                }
            }
            // When nothing is hit, the result is empty with a null gameObject, which the rest of
            // Process treats as over nothing.
            return new RaycastResult { screenPosition = position };
        }

        private void ProcessPress(SRVLCustomEventData data)
        {
            GameObject currentOverGo = data.pointerCurrentRaycast.gameObject;
            // Down and up are read separately, so a press and a release in the same frame run both
            // branches, down first.
            bool pressed = SRVLInputManager.GetKeyDown(VLKeyCode.Mouse0);
            bool released = SRVLInputManager.GetKeyUp(VLKeyCode.Mouse0);
            if (pressed)
            {
                data.eligibleForClick = true;
                // Delta is zeroed so movement up to the press is not carried into this frame's
                // drag check.
                data.delta = Vector2.zero;
                data.dragging = false;
                data.useDragThreshold = true;
                data.pressPosition = data.position;
                data.vrPressPosition = data.pointerCurrentRaycast.worldPosition;
                data.pointerPressRaycast = data.pointerCurrentRaycast;
                // The targets are cleared before the trigger-type check, so a press the object
                // ignores leaves nothing to release, click or drag.
                data.pointerPress = null;
                data.pointerDrag = null;

                // An event object that does not take the mouse ignores the press.
                ISREventObject eventObject = SRVLExecuteEvents.GetSrEventObject(currentOverGo);
                if (eventObject == null || (eventObject.eventTriggerType & (int)SREventTriggerType.Mouse) != 0)
                {
                    SREventFacade.responChainManager.ActiveResponChain(currentOverGo);
                    // Engine down handlers take precedence and the SR one is tried only if none
                    // took the press. The click handler is the last fallback, so a click can
                    // follow even without a down handler.
                    GameObject newPressed = SRVLExecuteEvents.ExecuteHierarchy(currentOverGo, data, ExecuteEvents.pointerDownHandler);
                    if (newPressed == null)
                        newPressed = SRVLExecuteEvents.SRExecuteHierarchy(currentOverGo, data, SRVLExecuteEvents.pointerDownHandler);
                    if (newPressed == null)
                        newPressed = SRVLExecuteEvents.SRGetEventHandler<ISRVLPointerClickHandler, IPointerClickHandler>(currentOverGo);

                    float time = Time.unscaledTime;
                    // Example: a second press on the same target 0.2 s after the first gives
                    // clickCount 2. After 0.3 s or more, or on a different target, the count goes
                    // back to 1.
                    data.clickCount = newPressed != null && newPressed == data.lastPress && time - data.clickTime < 0.3f ? data.clickCount + 1 : 1;
                    data.clickTime = time;
                    data.pressTime = time;
                    data.pointerPress = newPressed;
                    data.rawPointerPress = currentOverGo;
                    data.pointerDrag = SRVLExecuteEvents.SRGetEventHandler<ISRVLDragHandler, IDragHandler>(currentOverGo);
                    if (data.pointerDrag != null)
                    {
                        // The drag target gets potential-drag initialisation from both kinds of
                        // handler at press, before any movement.
                        SRVLExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.initializePotentialDrag);
                        SRVLExecuteEvents.ExcuteEvent(data.pointerDrag, data, SRVLExecuteEvents.initializePotentialDrag);
                    }
                }
            }
            if (released)
            {
                SRVLExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
                SRVLExecuteEvents.ExcuteEvent(data.pointerPress, data, SRVLExecuteEvents.pointerUpHandler);

                GameObject clickHandler = SRVLExecuteEvents.SRGetEventHandler<ISRVLPointerClickHandler, IPointerClickHandler>(currentOverGo);
                // A click needs the same click handler under the pointer and eligibility.
                // ProcessDrag clears eligibility only when the drag target differs from the press
                // target, so dragging an object that is its own click handler and releasing over
                // it still clicks.
                if (data.pointerPress != null && data.pointerPress == clickHandler && data.eligibleForClick)
                {
                    SRVLExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
                    SRVLExecuteEvents.ExcuteEvent(data.pointerPress, data, SRVLExecuteEvents.pointerClickHandler);
                }
                else if (currentOverGo == null && data.eligibleForClick)
                {
                    ISREventObject common = SREventFacade.eventObjManager.GetCommonEventObj();
                    if (common != null)
                        SRVLExecuteEvents.ExcuteCommon(common.gameobject, data, SRVLExecuteEvents.clickBlankHandler);
                }
                if (data.pointerDrag != null && data.dragging)
                {
                    // Drop goes to what is under the pointer at release, then end drag goes to the
                    // drag target.
                    SRVLExecuteEvents.ExecuteHierarchy(currentOverGo, data, ExecuteEvents.dropHandler);
                    SRVLExecuteEvents.SRExecuteHierarchy(currentOverGo, data, SRVLExecuteEvents.dropHandler);
                    SRVLExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
                    SRVLExecuteEvents.ExcuteEvent(data.pointerDrag, data, SRVLExecuteEvents.endDragHandler);
                }
                // All press state is cleared on release, ready for the next press.
                data.eligibleForClick = false;
                data.pointerPress = null;
                data.rawPointerPress = null;
                data.dragging = false;
                data.pointerDrag = null;
            }
        }

        private void ProcessMove(SRVLCustomEventData data)
        {
            GameObject target = data.pointerCurrentRaycast.gameObject;
            // Hover events go out only when the hit object changes. The global ray exit comes
            // before the hierarchy events and the global ray enter after them.
            if (target != data.pointerEnter)
            {
                if (data.pointerEnter != null)
                    SRGlobalExecuteEvents.Execute(SRGlobalExecuteEvents.RayExit, data);
                HandlePointerExitAndEnter(data, target);
                if (target != null)
                    SRGlobalExecuteEvents.Execute(SRGlobalExecuteEvents.RayEnter, data);
            }
            // Move-over fires only while the pointer is over something and moving.
            if (target != null && data.IsPointerMoving())
                SRGlobalExecuteEvents.Execute(SRGlobalExecuteEvents.MoveOver, data);
        }

        private void ProcessDrag(SRVLCustomEventData data)
        {
            // Dragging needs a drag target and the left button held this frame.
            if (data.pointerDrag == null || !SRVLInputManager.GetKey(VLKeyCode.Mouse0))
                return;
            // The threshold is compared in squared pixels. Example: with pixelDragThreshold 10, a
            // move of (6,8) from the press gives 100, which is at least 100, so the drag begins.
            // If useDragThreshold is false, the check is skipped.
            if (!data.dragging && data.IsPointerMoving()
                && (!data.useDragThreshold || (data.position - data.pressPosition).sqrMagnitude >= Mathf.Pow(EventSystem.current.pixelDragThreshold, 2)))
            {
                SRVLExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
                SRVLExecuteEvents.ExcuteEvent(data.pointerDrag, data, SRVLExecuteEvents.beginDragHandler);
                data.dragging = true;
            }
            if (data.dragging && data.IsPointerMoving())
            {
                // When press and drag are different objects, the press gets its up on the first
                // moving drag frame and can no longer click.
                if (data.pointerPress != data.pointerDrag)
                {
                    SRVLExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
                    SRVLExecuteEvents.ExcuteEvent(data.pointerPress, data, SRVLExecuteEvents.pointerUpHandler);
                    data.eligibleForClick = false;
                    data.pointerPress = null;
                    data.rawPointerPress = null;
                }
                SRVLExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
                SRVLExecuteEvents.ExcuteEvent(data.pointerDrag, data, SRVLExecuteEvents.dragHandler);
            }
        }

        /// <summary>Exit up the old target's chain and enter down the new one's, stopping at their common root.</summary>
        private static void HandlePointerExitAndEnter(SRVLCustomEventData data, GameObject newEnterTarget)
        {
            GameObject commonRoot = InputModuleUtil.FindCommonRoot(data.pointerEnter, newEnterTarget);
            for (Transform t = data.pointerEnter != null ? data.pointerEnter.transform : null; t != null; t = t.parent)
            {
                // Exit stops at the common root, so the root and its ancestors stay entered when
                // moving between its children.
                if (commonRoot != null && commonRoot.transform == t)
                    break;
                SRVLExecuteEvents.ExcuteEvent(t.gameObject, data, SRVLExecuteEvents.pointerExitHandler, true);
                SRVLExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerExitHandler);
                data.hovered.Remove(t.gameObject);
            }
            // The new target is set before any enter goes out, so enter handlers see it.
            data.pointerEnter = newEnterTarget;
            // Enter runs from the new target up to, but not including, the common root; with no
            // common root it reaches the scene root.
            for (Transform t = newEnterTarget != null ? newEnterTarget.transform : null; t != null && t.gameObject != commonRoot; t = t.parent)
            {
                SRVLExecuteEvents.ExcuteEvent(t.gameObject, data, SRVLExecuteEvents.pointerEnterHandler, true);
                SRVLExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerEnterHandler);
                data.hovered.Add(t.gameObject);
            }
        }

        public void OnTriggerEnter(Collider other, Transform tran, int index)
        {
            // The mouse has no trigger contact; all three trigger callbacks only log an error.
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
}
