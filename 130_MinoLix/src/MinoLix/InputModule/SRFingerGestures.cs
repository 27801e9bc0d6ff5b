/*
 * Turns finger touches into gesture events for scene objects. The pinch and combined-drag
 * recognizers do two things: they bind their begin, move and end callbacks to handler events, and
 * they pass each finger update to their base recognizer. The single-finger gesture keeps one state
 * per finger id across updates. A finger first seen on the active object is pressed, and every
 * update checks its hover again and moves it. After the loop, a finger whose touch ended, vanished
 * or is no longer on this object is released. Each finger's event data carries its press, drag and
 * enter targets between these steps, and the C# delegates are raised after each object-level
 * event.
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
    /// <summary>The single-finger gesture's own kind, under which SRGesturesManager resolves it.</summary>
    public interface ISRSingleGestrure : ISRGesture
    {
    }

    /// <summary>The two-finger pinch: its begin, move and end go to the selected object (or the common one).</summary>
    [RegisterAttribute(typeof(ISRFingerPinchGesture), "SRFingerPinchGesture")]
    public class SRFingerPinchGesture : SRPinchGestureRecognizer, ISRFingerPinchGesture
    {
        public SRFingerPinchGesture()
        {
            this.ResetMode = GestureResetMode.NextFrame;
            this.Mutual = true;
            // Init runs from the constructor, so a new recognizer already has its three callbacks
            // bound. Calling Init again runs Reset and binds them again.
            Init();
        }

        public void Init()
        {
            Reset();
            // Each lambda reads the selected object and event data from the gesture it receives
            // when it fires. The target is therefore whatever was selected at that moment, not
            // something captured when Init ran.
            this.OnPinchBegin = g => SendGestureEventToSelectedObject<ISRTwoFingerPinchBegin>(g.TouchSelectGameObject, g.TouchSelectEventData, SRCustomExcuteEvents.pinchBeginHandler);
            this.OnPinchMove = g => SendGestureEventToSelectedObject<ISRTwoFingerPinchMove>(g.TouchSelectGameObject, g.TouchSelectEventData, SRCustomExcuteEvents.pinchMoveHandler);
            this.OnPinchEnd = g => SendGestureEventToSelectedObject<ISRTwoFingerPinchEnd>(g.TouchSelectGameObject, g.TouchSelectEventData, SRCustomExcuteEvents.pinchEndHandler);
        }

        public void OnFingersUpdated(GameObject activedObj, ISRFingerList touches)
        {
            // The active object and finger list go to the base recognizer unchanged.
            OnUpdate(activedObj, touches);
        }
    }

    /// <summary>The combined drag (one finger holds, one drags), sent as the pinch and drags are.</summary>
    [RegisterAttribute(typeof(ISRFingerCombineGesture), "SRFingerCombineGesture")]
    public class SRFingerCombineGesture : SRCombineDragGestureRecognizer, ISRFingerCombineGesture
    {
        public SRFingerCombineGesture()
        {
            this.ResetMode = GestureResetMode.NextFrame;
            this.Mutual = true;
            Init();
        }

        public void Init()
        {
            Reset();
            // Bound the same way as the pinch: each callback reads the gesture's selection at the
            // moment it fires.
            this.OnCombineDragBegin = g => SendGestureEventToSelectedObject<ISRCombineDragBegin>(g.TouchSelectGameObject, g.TouchSelectEventData, SRCustomExcuteEvents.combineDragBeginHandler);
            this.OnCombineDragMove = g => SendGestureEventToSelectedObject<ISRCombineDragMove>(g.TouchSelectGameObject, g.TouchSelectEventData, SRCustomExcuteEvents.combineDragMoveHandler);
            this.OnCombineDragEnd = g => SendGestureEventToSelectedObject<ISRCombineDragEnd>(g.TouchSelectGameObject, g.TouchSelectEventData, SRCustomExcuteEvents.combineDragEndHandler);
        }

        public void OnFingersUpdated(GameObject activedObj, ISRFingerList touches)
        {
            OnUpdate(activedObj, touches);
        }
    }

    /// <summary>
    /// One finger at a time, as a mouse would be: down, up, click (up on the object pressed, not dragged),
    /// click on blank (up where nothing was hit), begin drag / drag / end drag (past the drag threshold), enter
    /// and exit (the finger's hit changes). A finger is handled by the manager of the object it went down on
    /// (or the whole-screen manager for a finger on no object), so it is handled once. It never excludes the
    /// multi-finger gestures (not Mutual) and is active while a finger drags.
    /// </summary>
    [RegisterAttribute(typeof(ISRSingleGestrure), "SRSingleFingerGesture")]
    public class SRSingleFingerGesture : ISRSingleFingerGesture
    {
        /// <summary>
        /// Holds the event data for one finger id, so release can still be sent after the touch has
        /// left the list.
        /// </summary>
        private class FingerState
        {
            public SRVLCustomEventData data;
        }

        /// <summary>
        /// Fingers currently pressed, keyed by finger id. An entry exists from the update that
        /// pressed the finger until the update that released it.
        /// </summary>
        private readonly Dictionary<int, FingerState> m_fingers = new Dictionary<int, FingerState>();
        /// <summary>
        /// Scratch list reused each update, because m_fingers cannot have entries removed while it
        /// is being enumerated.
        /// </summary>
        private readonly List<int> m_lifted = new List<int>();
        private bool m_enabled = true;

        public SRSingleFingerGesture()
        {
            Mutual = false;
            Init();
        }

        public EventDelegate OnTouchDown { get; set; }
        public EventDelegate OnTouchUp { get; set; }
        public EventDelegate OnTouchClick { get; set; }
        public EventDelegate OnTouchClickBlank { get; set; }
        public EventDelegate OnTouchBeginDrag { get; set; }
        public EventDelegate OnTouchDrag { get; set; }
        public EventDelegate OnTouchEndDrag { get; set; }
        public EventDelegate OnTouchEnter { get; set; }
        public EventDelegate OnTouchExit { get; set; }

        public bool Mutual { get; set; }
        /// <summary>
        /// True only for an update in which a click or an end drag was sent; OnFingersUpdated
        /// clears it at its start.
        /// </summary>
        public bool IsSucceed { get; private set; }
        /// <summary>
        /// True while any held finger has passed the drag threshold; false when no finger is held.
        /// </summary>
        public bool IsActive
        {
            get
            {
                foreach (var finger in m_fingers.Values)
                    if (finger.data.dragging)
                        return true;
                return false;
            }
        }
        public bool IsEnabled
        {
            get { return m_enabled; }
            set
            {
                // Disabling ends every held finger at once: dragging fingers get end drag, pressed
                // ones get down cancel, and the table is emptied. Enabling only sets the flag.
                m_enabled = value;
                if (!value)
                    ProcessTouchCancel(null, true);
            }
        }

        public GameObject TouchSelectGameObject { get; set; }
        public SRVLCustomEventData TouchSelectEventData { get; set; }

        public void SetGestureSupport(SRGestureSupportType supportType, List<int> supportIndex)
        {
        }

        public void Init()
        {
            // Clears held fingers without sending any release or cancel events, unlike
            // ProcessTouchCancel.
            m_fingers.Clear();
            IsSucceed = false;
        }

        public void OnFingersUpdated(GameObject activedObj, ISRFingerList touches)
        {
            TouchSelectGameObject = activedObj;
            IsSucceed = false;
            // Finger ids handled in this update; a held finger missing from this set is released
            // below.
            var seen = new HashSet<int>();
            foreach (SRTouch touch in touches)
            {
                // Fingers whose object is not the active one belong to another manager. They are
                // skipped here, and if held they are released below because they are not in seen.
                if (touches.GetGameObjectByFingerId(touch.fingerId) != activedObj)
                    continue;
                SRVLCustomEventData data = touches.GetPointerDataByFingerId(touch.fingerId);
                if (data == null)
                    continue;
                seen.Add(touch.fingerId);
                FingerState finger;
                // The first update that sees a finger creates its state and sends down before
                // hover and move, so enter and drag always follow a press.
                if (!m_fingers.TryGetValue(touch.fingerId, out finger))
                {
                    m_fingers[touch.fingerId] = finger = new FingerState { data = data };
                    Press(data);
                }
                // When several fingers are handled, the last one's data becomes the selection
                // data.
                TouchSelectEventData = data;
                // Hover runs even for an ended touch, so its last hit gets enter or exit before
                // the release.
                Hover(data, data.pointerCurrentRaycast.gameObject);
                // Ended or cancelled touches are not moved; they are released after the loop in
                // this same update.
                if (touch.phase == SRTouchPhase.Ended || touch.phase == SRTouchPhase.Canceled)
                    continue;
                Move(data);
            }
            // A finger is released when its touch has ended or is gone.
            m_lifted.Clear();
            foreach (var pair in m_fingers)
            {
                // A finger is lifted if it was not handled this update, is no longer in the list,
                // or has the Ended or Canceled phase. Example: finger 3 ends this update, so it is
                // seen in the loop, but IsEnded returns true and it is released in the same
                // update.
                if (!seen.Contains(pair.Key) || !touches.IsFingerIdExist(pair.Key) || IsEnded(touches, pair.Key))
                    m_lifted.Add(pair.Key);
            }
            foreach (int id in m_lifted)
            {
                // Release uses the stored data, which still holds the last raycast and the press
                // and drag targets.
                Release(m_fingers[id].data);
                m_fingers.Remove(id);
            }
        }

        public void ProcessTouchCancel(ISRFingerList touches, bool force = false)
        {
            foreach (var finger in m_fingers.Values)
            {
                SRVLCustomEventData data = finger.data;
                // Cancel sends end drag and down cancel only; no up and no click go out.
                if (data.dragging)
                {
                    SRVLExecuteEvents.ExcuteEvent(data.pointerDrag, data, SRTouchExcuteEvents.touchEndDragHandler);
                    Raise(OnTouchEndDrag, data);
                }
                if (data.pointerPress != null)
                    SRVLExecuteEvents.ExcuteEvent(data.pointerPress, data, SRTouchExcuteEvents.touchDownCancelHandle);
                data.dragging = false;
                data.pointerPress = null;
                data.pointerDrag = null;
            }
            m_fingers.Clear();
        }

        /// <summary>
        /// Reports the phase of the first touch with this id; returns false when no touch has it.
        /// </summary>
        private static bool IsEnded(ISRFingerList touches, int fingerId)
        {
            foreach (SRTouch touch in touches)
                if (touch.fingerId == fingerId)
                    return touch.phase == SRTouchPhase.Ended || touch.phase == SRTouchPhase.Canceled;
            return false;
        }

        private void Press(SRVLCustomEventData data)
        {
            GameObject hit = data.pointerCurrentRaycast.gameObject;
            data.eligibleForClick = true;
            data.dragging = false;
            data.pressPosition = data.position;
            data.pointerPressRaycast = data.pointerCurrentRaycast;
            // Down goes up the hierarchy from the hit. If nothing takes it, the press target falls
            // back to the nearest click handler so a click can still fire.
            GameObject pressed = SRVLExecuteEvents.SRExecuteHierarchy(hit, data, SRTouchExcuteEvents.touchDownHandler);
            data.pointerPress = pressed ?? Handler<ISRTouchClickHandler>(hit);
            data.rawPointerPress = hit;
            // The drag target is chosen independently of the press target, so the two may be
            // different objects.
            data.pointerDrag = Handler<ISRTouchDragHandler>(hit);
            Raise(OnTouchDown, data);
        }

        private void Move(SRVLCustomEventData data)
        {
            if (data.pointerDrag == null)
                return;
            // The drag begins once the finger is at least the manager's threshold from where it
            // went down. Example: with threshold 10, a press at (100,100) and the finger now at
            // (106,108), the distance is 10, so begin drag fires and the finger can no longer
            // click.
            if (!data.dragging && (data.position - data.pressPosition).magnitude >= SREventFacade.GestureMgr.GestureDragThreshold)
            {
                SRVLExecuteEvents.ExcuteEvent(data.pointerDrag, data, SRTouchExcuteEvents.touchBeginDragHandler);
                Raise(OnTouchBeginDrag, data);
                data.dragging = true;
                data.eligibleForClick = false;
            }
            // A drag event goes out only when the finger moved this update; the update that begins
            // a drag also sends one if delta is non-zero.
            if (data.dragging && data.delta.sqrMagnitude > 0f)
            {
                SRVLExecuteEvents.ExcuteEvent(data.pointerDrag, data, SRTouchExcuteEvents.touchDragHandler);
                Raise(OnTouchDrag, data);
            }
        }

        private void Release(SRVLCustomEventData data)
        {
            GameObject hit = data.pointerCurrentRaycast.gameObject;
            if (data.pointerPress != null)
            {
                SRVLExecuteEvents.ExcuteEvent(data.pointerPress, data, SRTouchExcuteEvents.touchUpHandler);
                Raise(OnTouchUp, data);
            }
            // A click needs no drag and a release over the same click handler that was pressed.
            // Example: pressing a button and lifting over its child label still clicks, because
            // Handler walks up from the child to that button.
            if (data.eligibleForClick && data.pointerPress != null && data.pointerPress == Handler<ISRTouchClickHandler>(hit))
            {
                SRVLExecuteEvents.ExcuteEvent(data.pointerPress, data, SRTouchExcuteEvents.touchClickHandler);
                Raise(OnTouchClick, data);
                IsSucceed = true;
            }
            else if (data.eligibleForClick && hit == null)
            {
                ISREventObject common = SREventFacade.eventObjManager.GetCommonEventObj();
                if (common != null)
                    SRVLExecuteEvents.ExcuteCommon(common.gameobject, data, SRTouchExcuteEvents.touchClickBlankHandle);
                Raise(OnTouchClickBlank, data);
            }
            if (data.dragging)
            {
                SRVLExecuteEvents.ExcuteEvent(data.pointerDrag, data, SRTouchExcuteEvents.touchEndDragHandler);
                Raise(OnTouchEndDrag, data);
                IsSucceed = true;
            }
            // Exit for whatever the finger was over goes out after up, click and end drag.
            Hover(data, null);
            data.eligibleForClick = false;
            data.dragging = false;
            data.pointerPress = null;
            data.rawPointerPress = null;
            data.pointerDrag = null;
        }

        private void Hover(SRVLCustomEventData data, GameObject target)
        {
            // The enter target is the nearest ancestor with an enter handler, or the hit itself.
            // Moving between children of the same handler therefore sends no exit or enter.
            GameObject enter = target == null ? null : Handler<ISRTouchEnterHandler>(target) ?? target;
            if (data.pointerEnter == enter)
                return;
            if (data.pointerEnter != null)
            {
                SRVLExecuteEvents.SRExecuteHierarchy(data.pointerEnter, data, SRTouchExcuteEvents.touchExitHandler);
                Raise(OnTouchExit, data);
            }
            data.pointerEnter = enter;
            if (enter != null)
            {
                SRVLExecuteEvents.SRExecuteHierarchy(enter, data, SRTouchExcuteEvents.touchEnterHandler);
                Raise(OnTouchEnter, data);
            }
        }

        /// <summary>The nearest object at or above go whose event object has a T handler.</summary>
        private static GameObject Handler<T>(GameObject go) where T : ISRVLEventSystemHandler
        {
            // Walks from go up to the root; a null go gives null.
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
            {
                if (SRVLExecuteEvents.SRCanHandleEvent<T>(t.gameObject))
                    return t.gameObject;
            }
            return null;
        }

        private static void Raise(EventDelegate handler, PointerEventData data)
        {
            // Unset delegates are skipped.
            if (handler != null)
                handler(data);
        }
    }
}
