/*
 * Maps each pointer, trigger, gaze, multi-finger gesture and vision-range handler interface to one
 * cached delegate of type SRVLExecuteEvents.EventFunction<T>, which callers can pass as the
 * function to run on a handler. Control goes from a public property to its static readonly
 * delegate, then to the matching private Execute overload. That overload casts the incoming
 * BaseEventData to SRVLCustomEventData through ValidateEventData and then calls the handler's
 * callback. The trigger-select entry is the one exception: it passes the event data through
 * uncast. The only shared state is the set of readonly delegates built by the static initializer,
 * and no call order is required.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using CustomTypeInterface;
using SRGaze;
namespace MinoLix.VLEventSystems
{
    /// <summary>
    /// Every member is static and the class cannot be instantiated. The delegate fields are written
    /// once by the type's static field initializers and are only read after that, so each property
    /// hands out the same instance for the lifetime of the program.
    /// </summary>
    public static class SRCustomExcuteEvents
    {
        /// <summary>
        /// Turns a BaseEventData into the concrete type T that a handler callback expects, using an
        /// as-cast. The T : class constraint is what allows as to be used here. A mismatch throws
        /// ArgumentException and never returns null. If data is itself null, data.GetType() inside
        /// the message throws NullReferenceException before the ArgumentException is built.
        /// </summary>
        public static T ValidateEventData<T>(BaseEventData data) where T : class
        {
            // Any object of type T or of a type derived from T passes this check. For example, a
            // plain PointerEventData checked against SRVLCustomEventData gives null here, and the
            // message reads "Invalid type: UnityEngine.EventSystems.PointerEventData passed to
            // event expecting" followed by the full name of SRVLCustomEventData.
            if ((data as T) == null)
                throw new ArgumentException(String.Format("Invalid type: {0} passed to event expecting {1}", data.GetType(), typeof(T)));
            // The cast is repeated rather than stored. It returns the same object reference, now
            // typed as T, so the handler receives the caller's own event data object and can write
            // into it.
            return data as T;
        }


        // 点击事件 普通处理
        private static void Execute(ISRVRPointerEnterHandler handler, BaseEventData eventData)
        {
            // ValidateEventData runs before the handler method is reached. A wrong event-data type
            // therefore throws here, and OnVRPointerEnter is never entered. Every other Execute
            // overload in this class follows the same order except the trigger-select one.
            handler.OnVRPointerEnter(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        /// <summary>
        /// The method group Execute resolves to the overload whose first parameter is
        /// ISRVRPointerEnterHandler, chosen by the compiler from the delegate's type argument. If
        /// that type argument changes, the field binds to whichever overload matches the new
        /// interface, or the code fails to compile when none does.
        /// </summary>
        private static readonly SRVLExecuteEvents.EventFunction<ISRVRPointerEnterHandler> s_PointerEnterHandler = Execute;
        /// <summary>
        /// Returns the cached delegate instead of converting the method group on each read.
        /// Repeated reads give one reference-equal instance and allocate nothing per dispatch.
        /// </summary>
        public static SRVLExecuteEvents.EventFunction<ISRVRPointerEnterHandler> pointerEnterHandler
        {
            get { return s_PointerEnterHandler; }
        }
        /// <summary>
        /// Same pattern as pointer enter, keyed on ISRVRPointerExitHandler. Exit data must also be
        /// SRVLCustomEventData or the call throws before OnVRPointerExit runs.
        /// </summary>
        private static void Execute(ISRVRPointerExitHandler handler, BaseEventData eventData)
        {
            handler.OnVRPointerExit(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        private static readonly SRVLExecuteEvents.EventFunction<ISRVRPointerExitHandler> s_PointerExitHandler = Execute;
        public static SRVLExecuteEvents.EventFunction<ISRVRPointerExitHandler> pointerExitHandler
        {
            get { return s_PointerExitHandler; }
        }
        /// <summary>
        /// Press half of the pointer press and release pair. The event data is validated and passed
        /// on unchanged to OnVRPointerDown.
        /// </summary>
        private static void Execute(ISRVRPointerDownHandler handler, BaseEventData eventData)
        {
            handler.OnVRPointerDown(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        private static readonly SRVLExecuteEvents.EventFunction<ISRVRPointerDownHandler> s_PointerDownHandler = Execute;
        public static SRVLExecuteEvents.EventFunction<ISRVRPointerDownHandler> pointerDownHandler
        {
            get { return s_PointerDownHandler; }
        }
        /// <summary>
        /// Release half of the pair. The event data is validated the same way before OnVRPointerUp
        /// is called.
        /// </summary>
        private static void Execute(ISRVRPointerUpHandler handler, BaseEventData eventData)
        {
            handler.OnVRPointerUp(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        private static readonly SRVLExecuteEvents.EventFunction<ISRVRPointerUpHandler> s_PointerUpHandler = Execute;
        public static SRVLExecuteEvents.EventFunction<ISRVRPointerUpHandler> pointerUpHandler
        {
            get { return s_PointerUpHandler; }
        }
        /// <summary>
        /// Forwards click events to OnVRPointerClick after the same SRVLCustomEventData check.
        /// </summary>
        private static void Execute(ISRVRPointerClickHandler handler, BaseEventData eventData)
        {
            handler.OnVRPointerClick(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        private static readonly SRVLExecuteEvents.EventFunction<ISRVRPointerClickHandler> s_PointerClickHandler = Execute;
        public static SRVLExecuteEvents.EventFunction<ISRVRPointerClickHandler> pointerClickHandler
        {
            get { return s_PointerClickHandler; }
        }
        /// <summary>
        /// Forwards to OnVRPointerClickBlank after validation. The delegate field is declared
        /// below, but the property that exposes it, clickBlankHandler, sits further down the class.
        /// </summary>
        private static void Execute(ISRVRPointerClickBlankHandler handler, BaseEventData eventData)
        {
            handler.OnVRPointerClickBlank(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        /// <summary>
        /// Declared well before its property. This is harmless, because all static field
        /// initializers run before any static property can read this field, so clickBlankHandler
        /// never sees null.
        /// </summary>
        private static readonly SRVLExecuteEvents.EventFunction<ISRVRPointerClickBlankHandler> s_PointerClickBlankHandler = Execute;
        /// <summary>
        /// Forwards to OnVRInitializePotentialDrag after validation. Its property is named
        /// initializePotentialDrag, without the Handler suffix the neighbouring properties carry,
        /// and callers must use that exact name.
        /// </summary>
        private static void Execute(ISRVRInitializePotentialDragHandler handler, BaseEventData eventData)
        {
            handler.OnVRInitializePotentialDrag(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        private static readonly SRVLExecuteEvents.EventFunction<ISRVRInitializePotentialDragHandler> s_InitializePotentialDragHandler = Execute;
        /// <summary>
        /// Returns the shared initialize-potential-drag delegate, built once by the static
        /// initializer.
        /// </summary>
        public static SRVLExecuteEvents.EventFunction<ISRVRInitializePotentialDragHandler> initializePotentialDrag
        {
            get { return s_InitializePotentialDragHandler; }
        }

        /// <summary>
        /// Start of the drag sequence: forwards to OnVRBeginDrag after the SRVLCustomEventData
        /// check.
        /// </summary>
        private static void Execute(ISRVRBeginDragHandler handler, BaseEventData eventData)
        {
            handler.OnVRBeginDrag(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        private static readonly SRVLExecuteEvents.EventFunction<ISRVRBeginDragHandler> s_BeginDragHandler = Execute;
        public static SRVLExecuteEvents.EventFunction<ISRVRBeginDragHandler> beginDragHandler
        {
            get { return s_BeginDragHandler; }
        }

        /// <summary>
        /// Middle of the drag sequence. It is called once per dispatch and forwards to OnVRDrag
        /// after validation, so each call pays for one type check.
        /// </summary>
        private static void Execute(ISRVRDragHandler handler, BaseEventData eventData)
        {
            handler.OnVRDrag(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        private static readonly SRVLExecuteEvents.EventFunction<ISRVRDragHandler> s_DragHandler = Execute;
        public static SRVLExecuteEvents.EventFunction<ISRVRDragHandler> dragHandler
        {
            get { return s_DragHandler; }
        }
        /// <summary>
        /// End of the drag sequence: forwards to OnVREndDrag once the event data has been
        /// validated.
        /// </summary>
        private static void Execute(ISRVREndDragHandler handler, BaseEventData eventData)
        {
            handler.OnVREndDrag(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        private static readonly SRVLExecuteEvents.EventFunction<ISRVREndDragHandler> s_EndDragHandler = Execute;
        public static SRVLExecuteEvents.EventFunction<ISRVREndDragHandler> endDragHandler
        {
            get { return s_EndDragHandler; }
        }

        /// <summary>
        /// Exposes the click-blank delegate stored in s_PointerClickBlankHandler, which is declared
        /// earlier beside its Execute overload.
        /// </summary>
        public static SRVLExecuteEvents.EventFunction<ISRVRPointerClickBlankHandler> clickBlankHandler
        {
            get { return s_PointerClickBlankHandler; }
        }

        /// <summary>
        /// Forwards drop events to OnVRDrop after validating the event data.
        /// </summary>
        private static void Execute(ISRVRDropHandler handler, BaseEventData eventData)
        {
            handler.OnVRDrop(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        private static readonly SRVLExecuteEvents.EventFunction<ISRVRDropHandler> s_DropHandler = Execute;
        public static SRVLExecuteEvents.EventFunction<ISRVRDropHandler> dropHandler
        {
            get { return s_DropHandler; }
        }
        /// <summary>
        /// Forwards to OnVRSelect after validation. Unlike its trigger counterpart further down,
        /// this overload does check the event-data type.
        /// </summary>
        private static void Execute(ISRVRSelectHandler handler, BaseEventData eventData)
        {
            handler.OnVRSelect(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        private static readonly SRVLExecuteEvents.EventFunction<ISRVRSelectHandler> s_SelectHandler = Execute;
        public static SRVLExecuteEvents.EventFunction<ISRVRSelectHandler> selectHandler
        {
            get { return s_SelectHandler; }
        }



        //LANDANIX Trigger 交互
        private static void Execute(ISRVRTriggerPointerEnterHandler handler, BaseEventData eventData)
        {
            // Trigger group: a parallel set of overloads keyed on the ISRVRTrigger interfaces.
            // Each calls an OnVRTrigger method, so one object can implement a pointer interface
            // and its trigger counterpart and tell the two events apart by which method runs.
            handler.OnVRTriggerPointerEnter(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        private static readonly SRVLExecuteEvents.EventFunction<ISRVRTriggerPointerEnterHandler> s_TriggerPointerEnterHandler = Execute;
        public static SRVLExecuteEvents.EventFunction<ISRVRTriggerPointerEnterHandler> triggerPointerEnterHandler
        {
            get { return s_TriggerPointerEnterHandler; }
        }
        /// <summary>
        /// Trigger exit follows the enter overload's pattern: validate, then call
        /// OnVRTriggerPointerExit.
        /// </summary>
        private static void Execute(ISRVRTriggerPointerExitHandler handler, BaseEventData eventData)
        {
            handler.OnVRTriggerPointerExit(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        private static readonly SRVLExecuteEvents.EventFunction<ISRVRTriggerPointerExitHandler> s_TriggerPointerExitHandler = Execute;
        public static SRVLExecuteEvents.EventFunction<ISRVRTriggerPointerExitHandler> triggerPointerExitHandler
        {
            get { return s_TriggerPointerExitHandler; }
        }
        /// <summary>
        /// Forwards trigger press to OnVRTriggerPointerDown after the SRVLCustomEventData check.
        /// </summary>
        private static void Execute(ISRVRTriggerPointerDownHandler handler, BaseEventData eventData)
        {
            handler.OnVRTriggerPointerDown(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        private static readonly SRVLExecuteEvents.EventFunction<ISRVRTriggerPointerDownHandler> s_TriggerPointerDownHandler = Execute;
        public static SRVLExecuteEvents.EventFunction<ISRVRTriggerPointerDownHandler> triggerPointerDownHandler
        {
            get { return s_TriggerPointerDownHandler; }
        }
        /// <summary>
        /// Forwards trigger release to OnVRTriggerPointerUp after the SRVLCustomEventData check.
        /// </summary>
        private static void Execute(ISRVRTriggerPointerUpHandler handler, BaseEventData eventData)
        {
            handler.OnVRTriggerPointerUp(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        private static readonly SRVLExecuteEvents.EventFunction<ISRVRTriggerPointerUpHandler> s_TriggerPointerUpHandler = Execute;
        public static SRVLExecuteEvents.EventFunction<ISRVRTriggerPointerUpHandler> triggerPointerUpHandler
        {
            get { return s_TriggerPointerUpHandler; }
        }
        /// <summary>
        /// Forwards trigger click to OnVRTriggerPointerClick after the SRVLCustomEventData check.
        /// </summary>
        private static void Execute(ISRVRTriggerPointerClickHandler handler, BaseEventData eventData)
        {
            handler.OnVRTriggerPointerClick(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        private static readonly SRVLExecuteEvents.EventFunction<ISRVRTriggerPointerClickHandler> s_TriggerPointerClickHandler = Execute;
        public static SRVLExecuteEvents.EventFunction<ISRVRTriggerPointerClickHandler> triggerPointerClickHandler
        {
            get { return s_TriggerPointerClickHandler; }
        }

        /// <summary>
        /// Forwards to OnVRTriggerPointerClickBlank after validation. Its delegate is exposed
        /// further down by triggerClickBlankHandler.
        /// </summary>
        private static void Execute(ISRVRTriggerPointerClickBlankHandler handler, BaseEventData eventData)
        {
            handler.OnVRTriggerPointerClickBlank(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        private static readonly SRVLExecuteEvents.EventFunction<ISRVRTriggerPointerClickBlankHandler> s_TriggerPointerClickBlankHandler = Execute;

        /// <summary>
        /// Forwards to OnVRTriggerInitializePotentialDrag after validation. The property is named
        /// triggerInitializePotentialDrag, without a Handler suffix.
        /// </summary>
        private static void Execute(ISRVRTriggerInitializePotentialDragHandler handler, BaseEventData eventData)
        {
            handler.OnVRTriggerInitializePotentialDrag(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        private static readonly SRVLExecuteEvents.EventFunction<ISRVRTriggerInitializePotentialDragHandler> s_TriggerInitializePotentialDragHandler = Execute;
        public static SRVLExecuteEvents.EventFunction<ISRVRTriggerInitializePotentialDragHandler> triggerInitializePotentialDrag
        {
            get { return s_TriggerInitializePotentialDragHandler; }
        }

        /// <summary>
        /// Start of the trigger drag sequence: forwards to OnVRTriggerBeginDrag after the
        /// SRVLCustomEventData check.
        /// </summary>
        private static void Execute(ISRVRTriggerBeginDragHandler handler, BaseEventData eventData)
        {
            handler.OnVRTriggerBeginDrag(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        private static readonly SRVLExecuteEvents.EventFunction<ISRVRTriggerBeginDragHandler> s_TriggerBeginDragHandler = Execute;
        public static SRVLExecuteEvents.EventFunction<ISRVRTriggerBeginDragHandler> triggerBeginDragHandler
        {
            get { return s_TriggerBeginDragHandler; }
        }

        /// <summary>
        /// Per-dispatch step of the trigger drag: forwards to OnVRTriggerDrag after validating the
        /// event data.
        /// </summary>
        private static void Execute(ISRVRTriggerDragHandler handler, BaseEventData eventData)
        {
            handler.OnVRTriggerDrag(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        private static readonly SRVLExecuteEvents.EventFunction<ISRVRTriggerDragHandler> s_TriggerDragHandler = Execute;
        public static SRVLExecuteEvents.EventFunction<ISRVRTriggerDragHandler> triggerDragHandler
        {
            get { return s_TriggerDragHandler; }
        }
        /// <summary>
        /// Closes the trigger drag sequence: forwards to OnVRTriggerEndDrag after the
        /// SRVLCustomEventData check.
        /// </summary>
        private static void Execute(ISRVRTriggerEndDragHandler handler, BaseEventData eventData)
        {
            handler.OnVRTriggerEndDrag(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        private static readonly SRVLExecuteEvents.EventFunction<ISRVRTriggerEndDragHandler> s_TriggerEndDragHandler = Execute;
        public static SRVLExecuteEvents.EventFunction<ISRVRTriggerEndDragHandler> triggerEndDragHandler
        {
            get { return s_TriggerEndDragHandler; }
        }

        /// <summary>
        /// Returns the trigger click-blank delegate declared earlier, beside its Execute overload.
        /// </summary>
        public static SRVLExecuteEvents.EventFunction<ISRVRTriggerPointerClickBlankHandler> triggerClickBlankHandler
        {
            get { return s_TriggerPointerClickBlankHandler; }
        }

        /// <summary>
        /// Forwards trigger drop to OnVRTriggerDrop after validating the event data.
        /// </summary>
        private static void Execute(ISRVRTriggerDropHandler handler, BaseEventData eventData)
        {
            handler.OnVRTriggerDrop(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        private static readonly SRVLExecuteEvents.EventFunction<ISRVRTriggerDropHandler> s_TriggerDropHandler = Execute;
        public static SRVLExecuteEvents.EventFunction<ISRVRTriggerDropHandler> triggerDropHandler
        {
            get { return s_TriggerDropHandler; }
        }
        /// <summary>
        /// The only overload here that skips ValidateEventData. The BaseEventData reaches
        /// OnVRTriggerSelect exactly as received, so no ArgumentException comes from this class for
        /// any event-data type. Whatever the handler's parameter type accepts is what gets through.
        /// </summary>
        private static void Execute(ISRVRTriggerSelectHandler handler, BaseEventData eventData)
        {
            handler.OnVRTriggerSelect(eventData);
        }
        private static readonly SRVLExecuteEvents.EventFunction<ISRVRTriggerSelectHandler> s_TriggerSelectHandler = Execute;
        /// <summary>
        /// Returns the trigger-select delegate. Callers of this property get no event-data type
        /// check from this class.
        /// </summary>
        public static SRVLExecuteEvents.EventFunction<ISRVRTriggerSelectHandler> triggerSelectHandler
        {
            get { return s_TriggerSelectHandler; }
        }


        //凝视交互方式
        //Gaze_SR_项目目前使用的凝视方式
        //OnPointerEnter
        private static void Execute(ISRVRGazePointerEnterHandler handler, BaseEventData eventData)
        {
            // Gaze group: overloads keyed on the ISRVRGaze interfaces. They call the OnVRGaze
            // methods with validated SRVLCustomEventData, in the same validate-then-invoke order
            // as the pointer and trigger groups.
            handler.OnVRGazePointerEnter(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        private static readonly SRVLExecuteEvents.EventFunction<ISRVRGazePointerEnterHandler> s_gazeInHandler = Execute;
        public static SRVLExecuteEvents.EventFunction<ISRVRGazePointerEnterHandler> gazeInHandler
        {
            get { return s_gazeInHandler; }
        }

        //OnPointerExit
        private static void Execute(ISRVRGazePointerExitHandler handler, BaseEventData eventData)
        {
            // Forwards gaze exit to OnVRGazePointerExit after the SRVLCustomEventData check.
            handler.OnVRGazePointerExit(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        private static readonly SRVLExecuteEvents.EventFunction<ISRVRGazePointerExitHandler> s_gazeOutHandler = Execute;
        public static SRVLExecuteEvents.EventFunction<ISRVRGazePointerExitHandler> gazeOutHandler
        {
            get { return s_gazeOutHandler; }
        }

        //OnPointerDown
        private static void Execute(ISRVRGazePointerDownHandler handler, BaseEventData eventData)
        {
            // Forwards gaze press to OnVRGazePointerDown after validating the event data.
            handler.OnVRGazePointerDown(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        /// <summary>
        /// The backing field keeps the spelling s_gazeDwonHandler, while callers reach it through
        /// the gazeDownHandler property.
        /// </summary>
        private static readonly SRVLExecuteEvents.EventFunction<ISRVRGazePointerDownHandler> s_gazeDwonHandler = Execute;
        public static SRVLExecuteEvents.EventFunction<ISRVRGazePointerDownHandler> gazeDownHandler
        {
            get { return s_gazeDwonHandler; }
        }

        //OnPointerUp
        private static void Execute(ISRVRGazePointerUpHandler handler, BaseEventData eventData)
        {
            // Forwards gaze release to OnVRGazePointerUp after validating the event data.
            handler.OnVRGazePointerUp(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        private static readonly SRVLExecuteEvents.EventFunction<ISRVRGazePointerUpHandler> s_gazeUpHandler = Execute;
        public static SRVLExecuteEvents.EventFunction<ISRVRGazePointerUpHandler> gazeUpHandler
        {
            get { return s_gazeUpHandler; }
        }

        //OnPointerClick
        private static void Execute(ISRVRGazePointClickHandler handler, BaseEventData eventData)
        {
            // The interface is ISRVRGazePointClickHandler and its callback is OnVRGazeClick. An
            // implementer must use these names, which differ in form from the pointer and trigger
            // click pairs.
            handler.OnVRGazeClick(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        private static readonly SRVLExecuteEvents.EventFunction<ISRVRGazePointClickHandler> s_gazeClickHandler = Execute;
        public static SRVLExecuteEvents.EventFunction<ISRVRGazePointClickHandler> gazeClickHandler
        {
            get { return s_gazeClickHandler; }
        }

        //OnBeginDrag
        private static void Execute(ISRVRGazeBeginDragHandler handler, BaseEventData eventData)
        {
            // Start of the gaze drag sequence: forwards to OnVRGazeBeginDrag after the
            // SRVLCustomEventData check.
            handler.OnVRGazeBeginDrag(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        private static readonly SRVLExecuteEvents.EventFunction<ISRVRGazeBeginDragHandler> s_gazeBeginDragHandler = Execute;
        public static SRVLExecuteEvents.EventFunction<ISRVRGazeBeginDragHandler> gazeBeginDragHandler
        {
            get { return s_gazeBeginDragHandler; }
        }

        //OnDrag
        private static void Execute(ISRVRGazeDragHandler handler, BaseEventData eventData)
        {
            // Per-dispatch step of the gaze drag: forwards to OnVRGazeDrag after validation.
            handler.OnVRGazeDrag(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        private static readonly SRVLExecuteEvents.EventFunction<ISRVRGazeDragHandler> s_gazeDragHandler = Execute;
        public static SRVLExecuteEvents.EventFunction<ISRVRGazeDragHandler> gazeDragHandler
        {
            get { return s_gazeDragHandler; }
        }

        //OnEndDrag
        private static void Execute(ISRVRGazeEndDragHandler handler, BaseEventData eventData)
        {
            // Closes the gaze drag sequence: forwards to OnVRGazeEndDrag after validation.
            handler.OnVRGazeEndDrag(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        private static readonly SRVLExecuteEvents.EventFunction<ISRVRGazeEndDragHandler> s_gazeEndDragHandler = Execute;
        public static SRVLExecuteEvents.EventFunction<ISRVRGazeEndDragHandler> gazeEndDragHandler
        {
            get { return s_gazeEndDragHandler; }
        }

        //OnInitializePotentialDrag
        private static void Execute(ISRVRGazeInitializePotentialDragHandler handler, BaseEventData eventData)
        {
            // The callback name ends in Handler, OnVRGazeInitializePotentialDragHandler, unlike
            // the pointer and trigger initialize-potential-drag callbacks.
            handler.OnVRGazeInitializePotentialDragHandler(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        private static readonly SRVLExecuteEvents.EventFunction<ISRVRGazeInitializePotentialDragHandler> s_gazeInitializePotentialHandler = Execute;
        public static SRVLExecuteEvents.EventFunction<ISRVRGazeInitializePotentialDragHandler> gazeInitializePotentialHandler
        {
            get { return s_gazeInitializePotentialHandler; }
        }

        //OnVRSelect
        private static void Execute(ISRVRGazeSelectHandler handler, BaseEventData eventData)
        {
            // Calls a method named OnVRSelect, the same name the ISRVRSelectHandler overload
            // calls. The overload is still picked by the handler's interface type,
            // ISRVRGazeSelectHandler, not by the method name.
            handler.OnVRSelect(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        private static readonly SRVLExecuteEvents.EventFunction<ISRVRGazeSelectHandler> s_gazeSelectHandler = Execute;






        //双指操作
        //双指捏合 开始
        private static void Execute(ISRTwoFingerPinchBegin handler, BaseEventData eventData)
        {
            // Two-finger pinch group: begin, move and end each get their own interface and
            // delegate. These fields use an m_ prefix but are static readonly like the s_ fields,
            // and are built by the same static initializer.
            handler.OnTwoFingerPinchBegin(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        private static readonly SRVLExecuteEvents.EventFunction<ISRTwoFingerPinchBegin> m_pinchBeginHandler = Execute;
        public static SRVLExecuteEvents.EventFunction<ISRTwoFingerPinchBegin> pinchBeginHandler
        {
            get { return m_pinchBeginHandler; }
        }
        //双指捏合 移动
        private static void Execute(ISRTwoFingerPinchMove handler, BaseEventData eventData)
        {
            // Pinch move is a distinct dispatch from begin and end. Each move call validates the
            // event data before OnTwoFingerPinchMove runs.
            handler.OnTwoFingerPinchMove(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        private static readonly SRVLExecuteEvents.EventFunction<ISRTwoFingerPinchMove> m_pinchMoveHandler = Execute;
        public static SRVLExecuteEvents.EventFunction<ISRTwoFingerPinchMove> pinchMoveHandler
        {
            get { return m_pinchMoveHandler; }
        }
        //双指捏合 结束
        private static void Execute(ISRTwoFingerPinchEnd handler, BaseEventData eventData)
        {
            // Ends the pinch sequence: forwards to OnTwoFingerPinchEnd after the
            // SRVLCustomEventData check.
            handler.OnTwoFingerPinchEnd(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        private static readonly SRVLExecuteEvents.EventFunction<ISRTwoFingerPinchEnd> m_pinchEndHandler = Execute;
        public static SRVLExecuteEvents.EventFunction<ISRTwoFingerPinchEnd> pinchEndHandler
        {
            get { return m_pinchEndHandler; }
        }
        //双指旋转 开始
        private static void Execute(ISRTwoFingerRotationBegin handler, BaseEventData eventData)
        {
            // Two-finger rotation group, with the same begin, move and end split and the same
            // validation as the pinch group.
            handler.OnTwoFingerRotationBegin(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        private static readonly SRVLExecuteEvents.EventFunction<ISRTwoFingerRotationBegin> m_rotationBeginHandler = Execute;
        public static SRVLExecuteEvents.EventFunction<ISRTwoFingerRotationBegin> rotationBeginHandler
        {
            get { return m_rotationBeginHandler; }
        }
        //双指旋转 移动
        private static void Execute(ISRTwoFingerRotationMove handler, BaseEventData eventData)
        {
            // Forwards each rotation move to OnTwoFingerRotationMove after validating the event
            // data.
            handler.OnTwoFingerRotationMove(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        private static readonly SRVLExecuteEvents.EventFunction<ISRTwoFingerRotationMove> m_rotationMoveHandler = Execute;
        public static SRVLExecuteEvents.EventFunction<ISRTwoFingerRotationMove> rotationMoveHandler
        {
            get { return m_rotationMoveHandler; }
        }
        //双指旋转  结束
        private static void Execute(ISRTwoFingerRotationEnd handler, BaseEventData eventData)
        {
            // Ends the rotation sequence: forwards to OnTwoFingerRotationEnd after validation.
            handler.OnTwoFingerRotationEnd(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        private static readonly SRVLExecuteEvents.EventFunction<ISRTwoFingerRotationEnd> m_rotationEndHandler = Execute;
        public static SRVLExecuteEvents.EventFunction<ISRTwoFingerRotationEnd> rotationEndHandler
        {
            get { return m_rotationEndHandler; }
        }
        //双指拖动  开始
        private static void Execute(ISRTwoFingerDragBegin handler, BaseEventData eventData)
        {
            // Two-finger drag group. Its properties carry a twoFinger prefix, which keeps them
            // apart from the single-pointer beginDragHandler, dragHandler and endDragHandler.
            handler.OnTwoFingerDragBegin(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        private static readonly SRVLExecuteEvents.EventFunction<ISRTwoFingerDragBegin> m_twoFingerDragBeginHandler = Execute;
        public static SRVLExecuteEvents.EventFunction<ISRTwoFingerDragBegin> twoFingerDragBeginHandler
        {
            get { return m_twoFingerDragBeginHandler; }
        }
        //双指拖动  移动
        private static void Execute(ISRTwoFingerDragMove handler, BaseEventData eventData)
        {
            // Forwards each two-finger drag move to OnTwoFingerDragMove after the
            // SRVLCustomEventData check.
            handler.OnTwoFingerDragMove(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        private static readonly SRVLExecuteEvents.EventFunction<ISRTwoFingerDragMove> m_twoFingerDragMoveHandler = Execute;
        public static SRVLExecuteEvents.EventFunction<ISRTwoFingerDragMove> twoFingerDragMoveHandler
        {
            get { return m_twoFingerDragMoveHandler; }
        }
        //双指拖动 结束
        private static void Execute(ISRTwoFingerDragEnd handler, BaseEventData eventData)
        {
            // Ends the two-finger drag: forwards to OnTwoFingerDragEnd after validation.
            handler.OnTwoFingerDragEnd(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        private static readonly SRVLExecuteEvents.EventFunction<ISRTwoFingerDragEnd> m_twoFingerDragEndHandler = Execute;
        public static SRVLExecuteEvents.EventFunction<ISRTwoFingerDragEnd> twoFingerDragEndHandler
        {
            get { return m_twoFingerDragEndHandler; }
        }

        //三指拖动
        // 开始
        private static void Execute(ISRThreeFingerDragBegin handler, BaseEventData eventData)
        {
            // Three-finger drag group: the begin, move and end overloads call
            // OnThreeFingerDragBegin, OnThreeFingerDragMove and OnThreeFingerDragEnd with
            // validated event data.
            handler.OnThreeFingerDragBegin(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        private static readonly SRVLExecuteEvents.EventFunction<ISRThreeFingerDragBegin> m_threeFingerDragBeginHandler = Execute;
        public static SRVLExecuteEvents.EventFunction<ISRThreeFingerDragBegin> threeFingerDragBeginHandler
        {
            get { return m_threeFingerDragBeginHandler; }
        }
        // 移动
        private static void Execute(ISRThreeFingerDragMove handler, BaseEventData eventData)
        {
            // Forwards each three-finger move to OnThreeFingerDragMove after validation.
            handler.OnThreeFingerDragMove(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        private static readonly SRVLExecuteEvents.EventFunction<ISRThreeFingerDragMove> m_threeFingerDragMoveHandler = Execute;
        public static SRVLExecuteEvents.EventFunction<ISRThreeFingerDragMove> threeFingerDragMoveHandler
        {
            get { return m_threeFingerDragMoveHandler; }
        }
        // 结束
        private static void Execute(ISRThreeFingerDragEnd handler, BaseEventData eventData)
        {
            // Ends the three-finger drag: forwards to OnThreeFingerDragEnd after validation.
            handler.OnThreeFingerDragEnd(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        private static readonly SRVLExecuteEvents.EventFunction<ISRThreeFingerDragEnd> m_threeFingerDragEndHandler = Execute;
        public static SRVLExecuteEvents.EventFunction<ISRThreeFingerDragEnd> threeFingerDragEndHandler
        {
            get { return m_threeFingerDragEndHandler; }
        }

        //组合拖拽
        //开始
        private static void Execute(ISRCombineDragBegin handler, BaseEventData eventData)
        {
            // Combine-drag group, built like the finger gestures: separate begin, move and end
            // delegates, each validating SRVLCustomEventData first.
            handler.OnCombineDragBegin(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        private static readonly SRVLExecuteEvents.EventFunction<ISRCombineDragBegin> m_combineDragBeginHandler = Execute;
        public static SRVLExecuteEvents.EventFunction<ISRCombineDragBegin> combineDragBeginHandler
        {
            get { return m_combineDragBeginHandler; }
        }
        //移动
        private static void Execute(ISRCombineDragMove handler, BaseEventData eventData)
        {
            // Forwards each combine-drag move to OnCombineDragMove after validation.
            handler.OnCombineDragMove(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        private static readonly SRVLExecuteEvents.EventFunction<ISRCombineDragMove> m_combineDragMoveHandler = Execute;
        public static SRVLExecuteEvents.EventFunction<ISRCombineDragMove> combineDragMoveHandler
        {
            get { return m_combineDragMoveHandler; }
        }
        //结束
        private static void Execute(ISRCombineDragEnd handler, BaseEventData eventData)
        {
            // Ends the combine drag: forwards to OnCombineDragEnd after validation.
            handler.OnCombineDragEnd(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        private static readonly SRVLExecuteEvents.EventFunction<ISRCombineDragEnd> m_combineDragEndHandler = Execute;
        public static SRVLExecuteEvents.EventFunction<ISRCombineDragEnd> combineDragEndHandler
        {
            get { return m_combineDragEndHandler; }
        }

        //离开可视范围
        private static void Execute(ISRVisionRangeExitHandler handler, BaseEventData eventData)
        {
            // The exit overload is written before the enter overload, and the fields below list
            // enter first. Each field still binds by interface type through overload resolution,
            // so this order has no effect.
            handler.OnVisionRangeExit(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        //进入可视范围
        private static void Execute(ISRVisionRangeEnterHandler handler, BaseEventData eventData)
        {
            // Forwards to OnVisionRangeEnter after the same SRVLCustomEventData check the exit
            // overload uses.
            handler.OnVisionRangeEnter(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        private static readonly SRVLExecuteEvents.EventFunction<ISRVisionRangeEnterHandler> s_VisionRangeEnterHandler = Execute;
        public static SRVLExecuteEvents.EventFunction<ISRVisionRangeEnterHandler> visionRangeEnterHandler
        {
            get { return s_VisionRangeEnterHandler; }
        }
        /// <summary>
        /// Binds to the exit overload declared above the enter one. Field initializers run in
        /// textual order, but none of them reads another field, so this order does not matter
        /// either.
        /// </summary>
        private static readonly SRVLExecuteEvents.EventFunction<ISRVisionRangeExitHandler> s_VisionRangeExitHandler = Execute;
        public static SRVLExecuteEvents.EventFunction<ISRVisionRangeExitHandler> visionRangeExitHandler
        {
            get { return s_VisionRangeExitHandler; }
        }
    
    }
}
