/*
 * Broadcasts global input events to every registered listener, whatever the pointer is over.
 * AddListener files a listener under every interface name in the static table that its runtime
 * type implements, and RemoveListener undoes that. A caller passes one of the cached delegates
 * exposed by the properties, such as Scroll, together with the event data to Execute<T>.
 * Execute<T> looks up the list for T's name and invokes the delegate on each active listener. Each
 * delegate checks that the data is an SRVLCustomEventData and then calls the matching interface
 * method, and listeners whose gameobject has become null are pruned during dispatch.
 */
using SRInputEventSystemLib;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MinoLix.VLEventSystems
{
    public class SRGlobalExecuteEvents
    {
        #region GlobalEvent
        public delegate void GlobalEventFunction(PointerEventData data);

        /// <summary>
        /// Registry keyed by the short interface name, as returned by Type.Name and matched by
        /// Type.GetInterface, not by the full namespace-qualified name. Only names listed here can
        /// hold listeners; an interface missing from this table is ignored by both AddListener and
        /// Execute&lt;T&gt;. Every key starts with an empty list, so lookups never have to create
        /// one.
        /// </summary>
        private static Dictionary<string, List<ISREventComponent>> m_dicGlobalComponent = new Dictionary<string, List<ISREventComponent>>()
                                                                                      {
                                                                                              {"ISRVLScrollHandler",new List<ISREventComponent>()},
                                                                                              {"ISRVLKeyDownHandler",new List<ISREventComponent>()},
                                                                                              {"ISRVLKeyUpHandler",new List<ISREventComponent>()},
                                                                                              {"ISRVLMoveOverHandler",new List<ISREventComponent>()},
                                                                                              {"ISRGazeHandler",new List<ISREventComponent>()},
                                                                                              {"ISRGlobalRayEnterHandler",new List<ISREventComponent>()},
                                                                                              {"ISRGlobalRayExitHandler",new List<ISREventComponent>()},
                                                                                              {"ISRTouchBeginDragHandler",new List<ISREventComponent>()},
                                                                                              {"ISRTouchDragHandler",new List<ISREventComponent>()},
                                                                                              {"ISRTouchEndDragHandler",new List<ISREventComponent>()},
                                                                                              {"ISRTwoFingerPinchBegin",new List<ISREventComponent>()},
                                                                                              {"ISRTwoFingerPinchMove",new List<ISREventComponent>()},
                                                                                              {"ISRTwoFingerPinchEnd",new List<ISREventComponent>()},
                                                                                              {"ISRTwoFingerRotationBegin",new List<ISREventComponent>()},
                                                                                              {"ISRTwoFingerRotationMove",new List<ISREventComponent>()},
                                                                                              {"ISRTwoFingerRotationEnd",new List<ISREventComponent>()},
                                                                                              {"ISRTwoFingerDragBegin",new List<ISREventComponent>()},
                                                                                              {"ISRTwoFingerDragMove",new List<ISREventComponent>()},
                                                                                              {"ISRTwoFingerDragEnd",new List<ISREventComponent>()},
                                                                                              {"ISRThreeFingerDragBegin",new List<ISREventComponent>()},
                                                                                              {"ISRThreeFingerDragMove",new List<ISREventComponent>()},
                                                                                              {"ISRThreeFingerDragEnd",new List<ISREventComponent>()},
                                                                                              {"ISRCombineDragBegin",new List<ISREventComponent>()},
                                                                                              {"ISRCombineDragMove",new List<ISREventComponent>()},
                                                                                              {"ISRCombineDragEnd",new List<ISREventComponent>()},
                                                                                              {"ISRTouchDragCancelHandler",new List<ISREventComponent>()}, 
                                                                                      };
        #endregion

        /// <summary>
        /// Each delegate is built once from the method group and then reused, so dispatch does not
        /// allocate a new delegate per event; overload resolution picks the private Execute whose
        /// first parameter matches the delegate's type argument.
        /// </summary>
        private static readonly SRVLExecuteEvents.EventFunction<ISRVLScrollHandler> s_Scroll = Execute;
        private static readonly SRVLExecuteEvents.EventFunction<ISRVLKeyDownHandler> s_KeyDown = Execute;
        private static readonly SRVLExecuteEvents.EventFunction<ISRVLKeyUpHandler> s_KeyUp = Execute;
        private static readonly SRVLExecuteEvents.EventFunction<ISRVLMoveOverHandler> s_MoveOver = Execute;
        private static readonly SRVLExecuteEvents.EventFunction<ISRGazeHandler> s_GazeHandler = Execute;
        private static readonly SRVLExecuteEvents.EventFunction<ISRGlobalRayEnterHandler> s_RayEnterHandler = Execute;
        private static readonly SRVLExecuteEvents.EventFunction<ISRGlobalRayExitHandler> s_RayExitHandler = Execute;

        // 后续如果有人想添加自己的某种事件可以参照这里添加一个ExecuteEvents
        #region 通用广播事件的方法
        public static void Execute<T>(SRVLExecuteEvents.EventFunction<T> handler, PointerEventData data) where T : ISRVLEventSystemHandler
        {
            // The lookup uses the short name, so for T = ISRVLScrollHandler the key is
            // "ISRVLScrollHandler"; if T has no entry in the table, the call does nothing.
            Type _type = typeof(T);
            if (m_dicGlobalComponent.ContainsKey(_type.Name))
            {
                List<ISREventComponent> globalMonoComponent = m_dicGlobalComponent[_type.Name];
                // Dead entries are gathered here and removed after the loop, because removing from
                // the list while foreach enumerates it would throw; the list stays unallocated on
                // passes where nothing is dead.
                List<ISREventComponent> _willformat = null;
                foreach (var monoComponent in globalMonoComponent)
                {
                    bool _isObjNull = monoComponent.gameobject == null;
                    if (!_isObjNull)
                    {
                        // Only the object's own active flag is checked, so a listener under an
                        // inactive parent still receives events, while an inactive listener is
                        // skipped but stays registered and gets events again once reactivated.
                        if (monoComponent.gameobject.activeSelf)
                        {
                            T t;
                            try
                            {
                                // The cast goes through object because there is no static
                                // conversion from ISREventComponent to T; if a listener filed
                                // under T's name is not a T, the error is logged and only that
                                // listener is skipped.
                                t = (T)(object)(monoComponent);
                            }
                            catch (Exception e)
                            {
                                Debug.LogException(
                                    new Exception(
                                        $"Type {typeof(T).Name} expected {monoComponent.GetType().Name} received.",
                                        e));
                                continue;
                            }

                            // Each handler runs in its own try, so an exception in one listener is
                            // logged and the rest still receive the event. This includes the
                            // ArgumentException from ValidateEventData when the data is not an
                            // SRVLCustomEventData, which is then logged once per listener.
                            try
                            {
                                handler((T)t, data);
                            }
                            catch (Exception e)
                            {
                                Debug.LogException(e);
                            }
                        }
                    }
                    else
                    {
                        if (_willformat == null)
                        {
                            _willformat = new List<ISREventComponent>();
                        }
                        _willformat.Add(monoComponent);
                    }
                }
                if (_willformat != null)
                {
                    foreach (var item in _willformat)
                    {
                        // List.Remove drops the first match, so a component registered twice and
                        // found dead twice is removed both times.
                        globalMonoComponent.Remove(item);
                    }
                }

            }
        }
        #endregion

        #region 添加移除全局广播监听
        /// <summary>
        /// Files the listener under every key whose interface its runtime type implements, so a
        /// class implementing ISRVLKeyDownHandler and ISRVLKeyUpHandler lands in both lists. There
        /// is no duplicate check: registering twice delivers each event twice. Dispatch reads the
        /// listener's gameobject, so it must also be an ISREventComponent. Do not call this from
        /// inside a handler, since Execute&lt;T&gt; may be enumerating the same list.
        /// </summary>
        public static void AddListener(ISRGlobalEventSystemHandler globalEvent)
        {
            foreach (var item in m_dicGlobalComponent)
            {
                if (globalEvent.GetType().GetInterface(item.Key) != null)
                {
                    item.Value.Add(globalEvent as ISREventComponent);
                }
            }
        }

        /// <summary>
        /// Returns data as T, or throws ArgumentException naming the received and expected types
        /// when data is of another type.
        /// </summary>
        public static T ValidateEventData<T>(BaseEventData data) where T : class
        {
            if ((data as T) == null)
                throw new ArgumentException(string.Format("Invalid type: {0} passed to event expecting {1}", data.GetType(), typeof(T)));
            return data as T;
        }

        /// <summary>
        /// Mirrors AddListener; List.Remove takes out one occurrence per key, so a listener added
        /// twice needs two calls to be fully removed.
        /// </summary>
        public static void RemoveListener(ISRGlobalEventSystemHandler globalEvent)
        {
            foreach (var item in m_dicGlobalComponent)
            {
                if (globalEvent.GetType().GetInterface(item.Key) != null)
                {
                    item.Value.Remove(globalEvent as ISREventComponent);
                }
            }
        }
        #endregion
        #region 每一种广播事件分别的广播方法来启动通用广播方法
        /// <summary>
        /// Each overload adapts one interface to the shared EventFunction shape: it validates the
        /// data type, then calls the one method of that interface.
        /// </summary>
        private static void Execute(ISRVLScrollHandler handler, BaseEventData eventData)
        {
            handler.OnScroll(ValidateEventData<SRVLCustomEventData>(eventData));
        }

        private static void Execute(ISRVLKeyDownHandler handler, BaseEventData eventData)
        {
            handler.OnKeyDown(ValidateEventData<SRVLCustomEventData>(eventData));
        }

        private static void Execute(ISRVLKeyUpHandler handler, BaseEventData eventData)
        {
            handler.OnKeyUp(ValidateEventData<SRVLCustomEventData>(eventData));
        }

        private static void Execute(ISRVLMoveOverHandler handler, BaseEventData eventData)
        {
            handler.OnMoveOver(ValidateEventData<SRVLCustomEventData>(eventData));
        }

        private static void Execute(ISRGazeHandler handler, BaseEventData eventData)
        {
            handler.OnGaze(ValidateEventData<SRVLCustomEventData>(eventData));
        }

        private static void Execute(ISRGlobalRayEnterHandler handler, BaseEventData eventData)
        {
            handler.OnGlobalRayEnter(ValidateEventData<SRVLCustomEventData>(eventData));
        }

        private static void Execute(ISRGlobalRayExitHandler handler, BaseEventData eventData)
        {
            handler.OnGlobalRayExit(ValidateEventData<SRVLCustomEventData>(eventData));
        }
        #endregion
        /// <summary>
        /// Pass the delegate whose type matches T, e.g.
        /// Execute&lt;ISRVLScrollHandler&gt;(SRGlobalExecuteEvents.Scroll, data).
        /// </summary>
        public static SRVLExecuteEvents.EventFunction<ISRVLScrollHandler> Scroll
        {
            get => s_Scroll;
        }

        public static SRVLExecuteEvents.EventFunction<ISRVLKeyDownHandler> KeyDown
        {
            get => s_KeyDown;
        }

        public static SRVLExecuteEvents.EventFunction<ISRVLKeyUpHandler> KeyUp
        {
            get => s_KeyUp;
        }

        public static SRVLExecuteEvents.EventFunction<ISRVLMoveOverHandler> MoveOver
        {
            get => s_MoveOver;
        }

        public static SRVLExecuteEvents.EventFunction<ISRGazeHandler> Gaze
        {
            get => s_GazeHandler;
        }

        public static SRVLExecuteEvents.EventFunction<ISRGlobalRayEnterHandler> RayEnter
        {
            get => s_RayEnterHandler;
        }

        public static SRVLExecuteEvents.EventFunction<ISRGlobalRayExitHandler> RayExit
        {
            get => s_RayExitHandler;
        }
    }
}
