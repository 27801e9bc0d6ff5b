/*
 * Adapts each touch handler interface to the shared SRVLExecuteEvents.EventFunction delegate
 * shape, so touch events can be delivered to objects that implement them. Each static field holds
 * a delegate built once from the matching private Execute overload, and the properties hand those
 * cached delegates to callers. When invoked, a delegate checks that the event data is an
 * SRVLCustomEventData, throwing ArgumentException otherwise, and then calls the one method of that
 * interface, such as OnTouchDown. Unlike the global broadcaster, this class keeps no listener
 * registry.
 */
using SRInputEventSystemLib;
using System;
using UnityEngine.EventSystems;

namespace MinoLix.VLEventSystems
{
    public class SRTouchExcuteEvents
    {
        /// <summary>
        /// Built once during type initialization, with overload resolution picking the Execute
        /// whose first parameter matches each type argument; adding a touch event therefore needs a
        /// field, an overload and a property together.
        /// </summary>
        private static readonly SRVLExecuteEvents.EventFunction<ISRTouchDownHandler> s_TouchDown = Execute;
        private static readonly SRVLExecuteEvents.EventFunction<ISRTouchUpHandler> s_TouchUp = Execute;
        private static readonly SRVLExecuteEvents.EventFunction<ISRTouchClickHandler> s_TouchClick = Execute;
        private static readonly SRVLExecuteEvents.EventFunction<ISRTouchEnterHandler> s_TouchEnter = Execute;
        private static readonly SRVLExecuteEvents.EventFunction<ISRTouchExitHandler> s_TouchExit = Execute;
        private static readonly SRVLExecuteEvents.EventFunction<ISRTouchBeginDragHandler> s_TouchBeginDrag = Execute;
        private static readonly SRVLExecuteEvents.EventFunction<ISRTouchDragHandler> s_TouchDrag = Execute;
        private static readonly SRVLExecuteEvents.EventFunction<ISRTouchEndDragHandler> s_TouchEndDrag = Execute;
        private static readonly SRVLExecuteEvents.EventFunction<ISRTouchClickBlankHandler> s_TouchClickBlank = Execute;
        private static readonly SRVLExecuteEvents.EventFunction<ISRTouchDownCancelHandler> s_TouchDownCancel = Execute;

        /// <summary>
        /// Returns data as T, or throws ArgumentException naming the received and expected types;
        /// since the throw happens inside the delegate, it reaches whoever invoked that delegate.
        /// </summary>
        public static T ValidateEventData<T>(BaseEventData data) where T : class
        {
            if ((data as T) == null)
                throw new ArgumentException(string.Format("Invalid type: {0} passed to event expecting {1}", data.GetType(), typeof(T)));
            return data as T;
        }

        /// <summary>
        /// Throws before OnTouchDown runs if eventData is any BaseEventData other than an
        /// SRVLCustomEventData, so senders must build the custom subtype; every overload below
        /// behaves the same way.
        /// </summary>
        private static void Execute(ISRTouchDownHandler handler, BaseEventData eventData)
        {
            handler.OnTouchDown(ValidateEventData<SRVLCustomEventData>(eventData));
        }

        private static void Execute(ISRTouchUpHandler handler, BaseEventData eventData)
        {
            handler.OnTouchUp(ValidateEventData<SRVLCustomEventData>(eventData));
        }

        private static void Execute(ISRTouchClickHandler handler, BaseEventData eventData)
        {
            handler.OnTouchClick(ValidateEventData<SRVLCustomEventData>(eventData));
        }

        private static void Execute(ISRTouchEnterHandler handler, BaseEventData eventData)
        {
            handler.OnTouchEnter(ValidateEventData<SRVLCustomEventData>(eventData));
        }

        private static void Execute(ISRTouchExitHandler handler, BaseEventData eventData)
        {
            handler.OnTouchExit(ValidateEventData<SRVLCustomEventData>(eventData));
        }

        private static void Execute(ISRTouchBeginDragHandler handler, BaseEventData eventData)
        {
            handler.OnTouchBeginDrag(ValidateEventData<SRVLCustomEventData>(eventData));
        }

        private static void Execute(ISRTouchDragHandler handler, BaseEventData eventData)
        {
            handler.OnTouchDrag(ValidateEventData<SRVLCustomEventData>(eventData));
        }

        private static void Execute(ISRTouchEndDragHandler handler, BaseEventData eventData)
        {
            handler.OnTouchEndDrag(ValidateEventData<SRVLCustomEventData>(eventData));
        }

        private static void Execute(ISRTouchClickBlankHandler handler, BaseEventData eventData)
        {
            handler.OnTouchClickBlank(ValidateEventData<SRVLCustomEventData>(eventData));

        }

        private static void Execute(ISRTouchDownCancelHandler handler, BaseEventData eventData)
        {
            handler.OnTouchDownCancel(ValidateEventData<SRVLCustomEventData>(eventData));
        }

        /// <summary>
        /// Read-only accessors for the cached delegates; the last two are spelled
        /// touchClickBlankHandle and touchDownCancelHandle, without the trailing r, and callers
        /// must use those names.
        /// </summary>
        public static SRVLExecuteEvents.EventFunction<ISRTouchDownHandler> touchDownHandler
        {
            get => s_TouchDown;
        }

        public static SRVLExecuteEvents.EventFunction<ISRTouchUpHandler> touchUpHandler
        {
            get => s_TouchUp;
        }

        public static SRVLExecuteEvents.EventFunction<ISRTouchClickHandler> touchClickHandler
        {
            get => s_TouchClick;
        }

        public static SRVLExecuteEvents.EventFunction<ISRTouchEnterHandler> touchEnterHandler
        {
            get => s_TouchEnter;
        }

        public static SRVLExecuteEvents.EventFunction<ISRTouchExitHandler> touchExitHandler
        {
            get => s_TouchExit;
        }

        public static SRVLExecuteEvents.EventFunction<ISRTouchBeginDragHandler> touchBeginDragHandler
        {
            get => s_TouchBeginDrag;
        }

        public static SRVLExecuteEvents.EventFunction<ISRTouchEndDragHandler> touchEndDragHandler
        {
            get => s_TouchEndDrag;
        }

        public static SRVLExecuteEvents.EventFunction<ISRTouchDragHandler> touchDragHandler
        {
            get => s_TouchDrag;
        }

        public static SRVLExecuteEvents.EventFunction<ISRTouchClickBlankHandler> touchClickBlankHandle
        {
            get => s_TouchClickBlank;
        }

        public static SRVLExecuteEvents.EventFunction<ISRTouchDownCancelHandler> touchDownCancelHandle
        {
            get => s_TouchDownCancel;
        }
    }
}
