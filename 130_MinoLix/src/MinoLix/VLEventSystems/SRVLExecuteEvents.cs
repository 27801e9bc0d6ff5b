/*
 * Dispatches pointer, drag, select and move events to handlers in two ways. Execute,
 * ExecuteHierarchy and CanHandleEvent look at the Unity components on a GameObject, while
 * ExcuteEvent, SRExecuteHierarchy and SRCanHandleEvent look at the components of the
 * ISREventObject that SREventFacade.eventObjManager has registered for it. The hierarchy variants
 * try the root first, then each parent, and stop at the first object with a matching handler. When
 * a handled target's event object has AllowUpcast set, the same event is sent again to the nearest
 * ancestor event object that holds a matching component.
 */
using System;
using System.Collections.Generic;
using SRInputEventSystemLib;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MinoLix.VLEventSystems
{
	public static class SRVLExecuteEvents
	{
		/// <summary>
		/// Each cached delegate wraps the private Execute overload for its handler type, and that
		/// overload checks the event data's type before calling the handler method. These delegates
		/// are what callers pass as functor.
		/// </summary>
		private static readonly SRVLExecuteEvents.EventFunction<ISRVLPointerEnterHandler> s_PointerEnterHandler = new SRVLExecuteEvents.EventFunction<ISRVLPointerEnterHandler>(SRVLExecuteEvents.Execute);

		private static readonly SRVLExecuteEvents.EventFunction<ISRVLPointerExitHandler> s_PointerExitHandler = new SRVLExecuteEvents.EventFunction<ISRVLPointerExitHandler>(SRVLExecuteEvents.Execute);

		private static readonly SRVLExecuteEvents.EventFunction<ISRVLPointerDownHandler> s_PointerDownHandler = new SRVLExecuteEvents.EventFunction<ISRVLPointerDownHandler>(SRVLExecuteEvents.Execute);

		private static readonly SRVLExecuteEvents.EventFunction<ISRVLPointerUpHandler> s_PointerUpHandler = new SRVLExecuteEvents.EventFunction<ISRVLPointerUpHandler>(SRVLExecuteEvents.Execute);

		private static readonly SRVLExecuteEvents.EventFunction<ISRVLPointerClickHandler> s_PointerClickHandler = new SRVLExecuteEvents.EventFunction<ISRVLPointerClickHandler>(SRVLExecuteEvents.Execute);

		private static readonly SRVLExecuteEvents.EventFunction<ISRVLPointerClickBlankHandler> s_PointerClickBlankHandler = new SRVLExecuteEvents.EventFunction<ISRVLPointerClickBlankHandler>(SRVLExecuteEvents.Execute);

		private static readonly SRVLExecuteEvents.EventFunction<ISRVLInitializePotentialDragHandler> s_InitializePotentialDragHandler = new SRVLExecuteEvents.EventFunction<ISRVLInitializePotentialDragHandler>(SRVLExecuteEvents.Execute);

		private static readonly SRVLExecuteEvents.EventFunction<ISRVLBeginDragHandler> s_BeginDragHandler = new SRVLExecuteEvents.EventFunction<ISRVLBeginDragHandler>(SRVLExecuteEvents.Execute);

		private static readonly SRVLExecuteEvents.EventFunction<ISRVLDragHandler> s_DragHandler = new SRVLExecuteEvents.EventFunction<ISRVLDragHandler>(SRVLExecuteEvents.Execute);

		private static readonly SRVLExecuteEvents.EventFunction<ISRVLEndDragHandler> s_EndDragHandler = new SRVLExecuteEvents.EventFunction<ISRVLEndDragHandler>(SRVLExecuteEvents.Execute);

		private static readonly SRVLExecuteEvents.EventFunction<ISRVLDropHandler> s_DropHandler = new SRVLExecuteEvents.EventFunction<ISRVLDropHandler>(SRVLExecuteEvents.Execute);

		private static readonly SRVLExecuteEvents.EventFunction<ISRVLUpdateSelectedHandler> s_UpdateSelectedHandler = new SRVLExecuteEvents.EventFunction<ISRVLUpdateSelectedHandler>(SRVLExecuteEvents.Execute);

		private static readonly SRVLExecuteEvents.EventFunction<ISRVLSelectHandler> s_SelectHandler = new SRVLExecuteEvents.EventFunction<ISRVLSelectHandler>(SRVLExecuteEvents.Execute);

		private static readonly SRVLExecuteEvents.EventFunction<ISRVLDeselectHandler> s_DeselectHandler = new SRVLExecuteEvents.EventFunction<ISRVLDeselectHandler>(SRVLExecuteEvents.Execute);

		private static readonly SRVLExecuteEvents.EventFunction<ISRVLMoveHandler> s_MoveHandler = new SRVLExecuteEvents.EventFunction<ISRVLMoveHandler>(SRVLExecuteEvents.Execute);

		private static readonly SRVLExecuteEvents.EventFunction<ISRVLSubmitHandler> s_SubmitHandler = new SRVLExecuteEvents.EventFunction<ISRVLSubmitHandler>(SRVLExecuteEvents.Execute);

		private static readonly SRVLExecuteEvents.EventFunction<ISRVLCancelHandler> s_CancelHandler = new SRVLExecuteEvents.EventFunction<ISRVLCancelHandler>(SRVLExecuteEvents.Execute);

		/// <summary>
		/// Pools of handler lists. The release action clears a list, so a list taken again from the
		/// pool starts empty.
		/// </summary>
		private static readonly SRObjectPool<List<ISRVLEventSystemHandler>> s_SRHandlerListPool = new SRObjectPool<List<ISRVLEventSystemHandler>>(null , delegate(List<ISRVLEventSystemHandler> l)
		{
			l.Clear();
		});

		/// <summary>
		/// Used by Execute and CanHandleEvent. Because release clears the list, GetEventList can
		/// append to it without clearing first.
		/// </summary>
		private static readonly SRObjectPool<List<IEventSystemHandler>> s_HandlerListPool = new SRObjectPool<List<IEventSystemHandler>>(null , delegate(List<IEventSystemHandler> l)
		{
			l.Clear();
		});

		/// <summary>
		/// Scratch list for the ancestor event objects that GetEventChainEX collects during an
		/// upcast. Execute and ExcuteEvent share it, and it is refilled on every upcast.
		/// </summary>
		private static readonly List<ISREventObject> s_InternalEventObjList = new List<ISREventObject>(30);

		/// <summary>
		/// Scratch list of the entries from s_InternalEventObjList that have a component of the
		/// event type. Index 0 is the nearest such ancestor.
		/// </summary>
		private static readonly List<ISREventObject> s_InternalEventObjComList = new List<ISREventObject>(30);

		/// <summary>
		/// Self-then-parents chain that GetEventChain fills for both hierarchy walks.
		/// </summary>
		private static readonly List<Transform> s_InternalTransformList = new List<Transform>(30);

		/// <summary>
		/// Scratch results for SRCanHandleEvent, cleared at the start of each call.
		/// </summary>
		private static List<ISRVLEventSystemHandler> _listEventHandleObj = new List<ISRVLEventSystemHandler>();

		/// <summary>
		/// Backing list returned by GetParentContain. Every call clears and refills it, so a caller
		/// can rely on the result only until the next call.
		/// </summary>
		private static List<ISREventComponent> targetCom = new List<ISREventComponent>();

		/// <summary>
		/// The public accessors hand out the cached delegates, so every dispatch of one event kind
		/// uses the same delegate instance.
		/// </summary>
		public static SRVLExecuteEvents.EventFunction<ISRVLPointerEnterHandler> pointerEnterHandler
		{
			get
			{
				return SRVLExecuteEvents.s_PointerEnterHandler;
			}
		}

		public static SRVLExecuteEvents.EventFunction<ISRVLPointerExitHandler> pointerExitHandler
		{
			get
			{
				return SRVLExecuteEvents.s_PointerExitHandler;
			}
		}

		public static SRVLExecuteEvents.EventFunction<ISRVLPointerDownHandler> pointerDownHandler
		{
			get
			{
				return SRVLExecuteEvents.s_PointerDownHandler;
			}
		}

		public static SRVLExecuteEvents.EventFunction<ISRVLPointerUpHandler> pointerUpHandler
		{
			get
			{
				return SRVLExecuteEvents.s_PointerUpHandler;
			}
		}
		
		public static SRVLExecuteEvents.EventFunction<ISRVLPointerClickHandler> pointerClickHandler
		{
			get
			{
				return SRVLExecuteEvents.s_PointerClickHandler;
			}
		}
		
		public static SRVLExecuteEvents.EventFunction<ISRVLInitializePotentialDragHandler> initializePotentialDrag
		{
			get
			{
				return SRVLExecuteEvents.s_InitializePotentialDragHandler;
			}
		}

		public static SRVLExecuteEvents.EventFunction<ISRVLBeginDragHandler> beginDragHandler
		{
			get
			{
				return SRVLExecuteEvents.s_BeginDragHandler;
			}
		}

		public static SRVLExecuteEvents.EventFunction<ISRVLDragHandler> dragHandler
		{
			get
			{
				return SRVLExecuteEvents.s_DragHandler;
			}
		}

		public static SRVLExecuteEvents.EventFunction<ISRVLEndDragHandler> endDragHandler
		{
			get
			{
				return SRVLExecuteEvents.s_EndDragHandler;
			}
		}

		public static SRVLExecuteEvents.EventFunction<ISRVLPointerClickBlankHandler> clickBlankHandler
		{
			get
			{
				return SRVLExecuteEvents.s_PointerClickBlankHandler;
			}
		}

		public static SRVLExecuteEvents.EventFunction<ISRVLDropHandler> dropHandler
		{
			get
			{
				return SRVLExecuteEvents.s_DropHandler;
			}
		}

		public static SRVLExecuteEvents.EventFunction<ISRVLUpdateSelectedHandler> updateSelectedHandler
		{
			get
			{
				return SRVLExecuteEvents.s_UpdateSelectedHandler;
			}
		}

		public static SRVLExecuteEvents.EventFunction<ISRVLSelectHandler> selectHandler
		{
			get
			{
				return SRVLExecuteEvents.s_SelectHandler;
			}
		}

		public static SRVLExecuteEvents.EventFunction<ISRVLDeselectHandler> deselectHandler
		{
			get
			{
				return SRVLExecuteEvents.s_DeselectHandler;
			}
		}
		
		public static SRVLExecuteEvents.EventFunction<ISRVLMoveHandler> moveHandler
		{
			get
			{
				return SRVLExecuteEvents.s_MoveHandler;
			}
		}
		
		public static SRVLExecuteEvents.EventFunction<ISRVLSubmitHandler> submitHandler
		{
			get
			{
				return SRVLExecuteEvents.s_SubmitHandler;
			}
		}

		public static SRVLExecuteEvents.EventFunction<ISRVLCancelHandler> cancelHandler
		{
			get
			{
				return SRVLExecuteEvents.s_CancelHandler;
			}
		}
		
		/// <summary>
		/// Fills eventObject with the registered event objects of root's ancestors, nearest parent
		/// first. Root itself is left out, and unregistered parents are skipped. For C under B
		/// under A, where only A is registered, the result is [A]. The list is cleared first, so a
		/// null root leaves it empty.
		/// </summary>
		public static void GetEventChainEX(GameObject root, IList<ISREventObject> eventObject)
		{
			eventObject.Clear();
			if (root == null)
			{
				return;
			}
			for (Transform transform = root.transform.parent; transform != null; transform = transform.parent)
			{
				ISREventObject eventObjectByGameObject = SREventFacade.eventObjManager.GetEventObjectByGameObject(transform.gameObject);
				if (eventObjectByGameObject != null)
				{
					eventObject.Add(eventObjectByGameObject);
				}
			}
		}

		/// <summary>
		/// Keeps, in input order, the event objects that have at least one component implementing
		/// T. With GetEventChainEX's ordering, the first entry kept is the nearest matching
		/// ancestor. The output is cleared first, so an empty input gives an empty output.
		/// </summary>
		public static void GetEventByHandler<T>(IList<ISREventObject> ineventObject, IList<ISREventObject> outeventObject) where T : IEventSystemHandler
		{
			outeventObject.Clear();
			if (ineventObject.Count <= 0)
			{
				return;
			}
			foreach (ISREventObject srEventObject in ineventObject)
			{
				List<ISREventComponent> allComponent = srEventObject.GetAllComponent();
				// Only the count is read, before the next iteration overwrites the shared list.
				List<ISREventComponent> parentContain = SRVLExecuteEvents.GetParentContain<T>(null, allComponent);
				if (parentContain.Count > 0)
				{
					outeventObject.Add(srEventObject);
				}
			}
		}

		/// <summary>
		/// Unlike GetEventChainEX, this includes root itself and every parent as Transforms, with
		/// no registration check.
		/// </summary>
		private static void GetEventChain(GameObject root, IList<Transform> eventChain)
		{
			eventChain.Clear();
			if (root == null)
			{
				return;
			}
			for (Transform transform = root.transform; transform != null; transform = transform.parent)
			{
				eventChain.Add(transform);
			}
		}

		/// <summary>
		/// Calls functor on every active, enabled Unity component of target that implements T. A
		/// cast or handler exception is logged and skipped, so the remaining handlers still run.
		/// With isExcute false nothing is invoked, but the result is worked out the same way.
		/// Returns true when target itself had a matching component, and the upcast never changes
		/// that result.
		/// </summary>
		public static bool Execute<T>(GameObject target, BaseEventData eventData, ExecuteEvents.EventFunction<T> functor, bool isExcute = true) where T : IEventSystemHandler
		{
			List<IEventSystemHandler> list = SRVLExecuteEvents.s_HandlerListPool.Get();
			SRVLExecuteEvents.GetEventList<T>(target, list);
			for (int i = 0; i < list.Count; i++)
			{
				T t;
				try
				{
					t = (T)((object)list[i]);
				}
				catch (Exception e)
				{
					Debug.LogException(new Exception(string.Format("Type {0} expected {1} received.", typeof(T).Name, list[i].GetType().Name), e));
					continue;
				}
				try
				{
					if (isExcute)
					{
						functor(t, eventData);
					}
				}
				catch (Exception exception)
				{
					Debug.LogException(exception);
				}
			}
			// The upcast only follows a target that had a handler. The recursive call repeats this
			// check, so the ancestor's own AllowUpcast decides whether the event climbs further.
			// Example: C allows upcast, B has no matching component and A has one, so the event is
			// handled on C and then on A.
			if (list.Count > 0)
			{
				try
				{
					ISREventObject eventObjectByGameObject = SREventFacade.eventObjManager.GetEventObjectByGameObject(target);
					if (eventObjectByGameObject != null && eventObjectByGameObject.AllowUpcast)
					{
						SRVLExecuteEvents.GetEventChainEX(target, SRVLExecuteEvents.s_InternalEventObjList);
						SRVLExecuteEvents.GetEventByHandler<T>(SRVLExecuteEvents.s_InternalEventObjList, SRVLExecuteEvents.s_InternalEventObjComList);
						if (SRVLExecuteEvents.s_InternalEventObjComList.Count > 0)
						{
							SRVLExecuteEvents.Execute<T>(SRVLExecuteEvents.s_InternalEventObjComList[0].gameobject, eventData, functor, isExcute);
						}
					}
				}
				catch (Exception exception)
				{
					Debug.LogException(exception);
				}
			}
			// Count is read before Release because the release action clears the list.
			int count = list.Count;
			SRVLExecuteEvents.s_HandlerListPool.Release(list);
			return count > 0;
		}

		/// <summary>
		/// Tries root, then each parent in turn, and returns the first GameObject on which Execute
		/// found a handler. Returns null when none did or when root is null. Each object tried may
		/// also upcast on its own through Execute.
		/// </summary>
		public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, ExecuteEvents.EventFunction<T> callbackFunction, bool isExcute = true) where T : IEventSystemHandler
		{
			SRVLExecuteEvents.GetEventChain(root, SRVLExecuteEvents.s_InternalTransformList);
			for (int i = 0; i < SRVLExecuteEvents.s_InternalTransformList.Count; i++)
			{
				Transform transform = SRVLExecuteEvents.s_InternalTransformList[i];
				if (SRVLExecuteEvents.Execute<T>(transform.gameObject, eventData, callbackFunction, isExcute))
				{
					return transform.gameObject;
				}
			}
			return null;
		}

		/// <summary>
		/// Same walk as ExecuteHierarchy, but each step uses ExcuteEvent, so only an object with a
		/// registered event object holding a T component can end the walk.
		/// </summary>
		public static GameObject SRExecuteHierarchy<T>(GameObject root, BaseEventData eventData, SRVLExecuteEvents.EventFunction<T> callbackFunction, bool isExcute = true) where T : ISRVLEventSystemHandler
		{
			SRVLExecuteEvents.GetEventChain(root, SRVLExecuteEvents.s_InternalTransformList);
			for (int i = 0; i < SRVLExecuteEvents.s_InternalTransformList.Count; i++)
			{
				Transform transform = SRVLExecuteEvents.s_InternalTransformList[i];
				if (SRVLExecuteEvents.ExcuteEvent<T>(transform.gameObject, eventData, callbackFunction, isExcute))
				{
					return transform.gameObject;
				}
			}
			return null;
		}

		/// <summary>
		/// A component qualifies if it implements T and is either not a Behaviour or is a Behaviour
		/// that is active and enabled. A disabled script receives nothing.
		/// </summary>
		private static bool ShouldSendToComponent<T>(Component component) where T : IEventSystemHandler
		{
			if (!(component is T))
			{
				return false;
			}
			Behaviour behaviour = component as Behaviour;
			return !(behaviour != null) || behaviour.isActiveAndEnabled;
		}

		/// <summary>
		/// Event components are matched on type alone. Unlike ShouldSendToComponent, there is no
		/// enabled check.
		/// </summary>
		private static bool SRShouldSendToComponent<T>(ISREventComponent component) where T : ISRVLEventSystemHandler
		{
			if (!(component is T))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Appends rather than clears, so callers pass an empty list. A null or inactive go adds
		/// nothing, while a null results list throws ArgumentException.
		/// </summary>
		private static void GetEventList<T>(GameObject go, IList<IEventSystemHandler> results) where T : IEventSystemHandler
		{
			if (results == null)
			{
				throw new ArgumentException("Results array is null", "results");
			}
			if (go == null || !go.activeInHierarchy)
			{
				return;
			}
			// The component buffer comes from a pool and is released before returning.
			List<Component> list = SRListPool<Component>.Get();
			go.GetComponents<Component>(list);
			for (int i = 0; i < list.Count; i++)
			{
				if (SRVLExecuteEvents.ShouldSendToComponent<T>(list[i]))
				{
					results.Add(list[i] as IEventSystemHandler);
				}
			}
			SRListPool<Component>.Release(list);
		}

		/// <summary>
		/// Appends the components of go's registered event object that implement T. If go is null,
		/// inactive or unregistered, nothing is added.
		/// </summary>
		private static void SRGetEventList<T>(GameObject go, IList<ISRVLEventSystemHandler> results) where T : ISRVLEventSystemHandler
		{
			if (results == null)
			{
				throw new ArgumentException("Results array is null", "results");
			}
			if (go == null || !go.activeInHierarchy)
			{
				return;
			}
			ISREventObject eventObjectByGameObject = SREventFacade.eventObjManager.GetEventObjectByGameObject(go);
			if (eventObjectByGameObject == null)
			{
				return;
			}
			List<ISREventComponent> allComponent = eventObjectByGameObject.GetAllComponent();
			for (int i = 0; i < allComponent.Count; i++)
			{
				if (SRVLExecuteEvents.SRShouldSendToComponent<T>(allComponent[i]))
				{
					results.Add(allComponent[i] as ISRVLEventSystemHandler);
				}
			}
		}

		/// <summary>
		/// True when go is active and has at least one active, enabled Unity component implementing
		/// T. The pooled list is released before the count is compared.
		/// </summary>
		public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler
		{
			List<IEventSystemHandler> list = SRVLExecuteEvents.s_HandlerListPool.Get();
			SRVLExecuteEvents.GetEventList<T>(go, list);
			int count = list.Count;
			SRVLExecuteEvents.s_HandlerListPool.Release(list);
			return count != 0;
		}

		/// <summary>
		/// Returns root or its nearest parent that CanHandleEvent accepts, or null. The check uses
		/// Unity components, not registered event components.
		/// </summary>
		public static GameObject GetEventHandler<T>(GameObject root) where T : ISRVLEventSystemHandler
		{
			if (root == null)
			{
				return null;
			}
			for (Transform transform = root.transform; transform != null; transform = transform.parent)
			{
				if (SRVLExecuteEvents.CanHandleEvent<T>(transform.gameObject))
				{
					return transform.gameObject;
				}
			}
			return null;
		}

		/// <summary>
		/// Works on the shared _listEventHandleObj, so only the count is returned.
		/// </summary>
		public static bool SRCanHandleEvent<T>(GameObject go) where T : ISRVLEventSystemHandler
		{
			SRVLExecuteEvents._listEventHandleObj.Clear();
			SRVLExecuteEvents.SRGetEventList<T>(go, SRVLExecuteEvents._listEventHandleObj);
			return SRVLExecuteEvents._listEventHandleObj.Count != 0;
		}

		/// <summary>
		/// Finds two candidates on root's chain: uiObj is the nearest object whose registered event
		/// object has a T1 component, and eventObj is Unity's own nearest T2 handler. When both
		/// exist, the one closer to root wins. For a button with a T2 handler inside a panel with a
		/// T1 component, the button is returned. If the panel held the T2 handler and the button
		/// the T1 component, the button is still returned, as uiObj. Otherwise whichever one was
		/// found is returned, or null.
		/// </summary>
		public static GameObject SRGetEventHandler<T1, T2>(GameObject root) where T1 : ISRVLEventSystemHandler where T2 : IEventSystemHandler
		{
			if (root == null)
			{
				return null;
			}
			
			GameObject uiObj = null;
			Transform transform;
			for (transform = root.transform; transform != null; transform = transform.parent)
			{
				if (SRVLExecuteEvents.SRCanHandleEvent<T1>(transform.gameObject))
				{
					uiObj = transform.gameObject;
					break;
				}
			}
			GameObject eventObj = ExecuteEvents.GetEventHandler<T2>(root);
			
			GameObject eventDeal = null;
			if (eventObj != null && uiObj != null)
			{
				eventDeal = eventObj.transform.IsChildOf(uiObj.transform) ? eventObj : uiObj;
			}
			else if (eventObj != null)
			{
				eventDeal = eventObj;
			}
			else if (uiObj != null)
			{
				eventDeal = uiObj;
			}

			return eventDeal;
		}

		/// <summary>
		/// Collects every registered event object from responeOb up through its parents, nearest
		/// first, into a new list. A null input gives null, not an empty list.
		/// </summary>
		private static List<ISREventObject> GetRootTarget(GameObject responeOb)
		{
			if (responeOb == null)
			{
				return null;
			}
			List<ISREventObject> list = new List<ISREventObject>();
			do
			{
				ISREventObject eventObjectByGameObject = SREventFacade.eventObjManager.GetEventObjectByGameObject(responeOb);
				if (eventObjectByGameObject != null)
				{
					list.Add(eventObjectByGameObject);
				}
				responeOb = ((responeOb.transform.parent != null) ? responeOb.transform.parent.gameObject : null);
			}
			while (responeOb != null);
			return list;
		}

		/// <summary>
		/// Returns responeOb when it has a registered event object, otherwise the nearest parent
		/// that has one. Running out of parents returns null.
		/// </summary>
		public static GameObject GetEventObject(GameObject responeOb)
		{
			if (responeOb == null)
			{
				return null;
			}
			ISREventObject eventObjectByGameObject = SREventFacade.eventObjManager.GetEventObjectByGameObject(responeOb);
			while (eventObjectByGameObject == null && responeOb.transform.root != responeOb)
			{
				responeOb = ((responeOb.transform.parent != null) ? responeOb.transform.parent.gameObject : null);
				if (responeOb == null)
				{
					return null;
				}
				eventObjectByGameObject = SREventFacade.eventObjManager.GetEventObjectByGameObject(responeOb);
				if (eventObjectByGameObject != null)
				{
					return responeOb;
				}
			}
			return responeOb;
		}

		/// <summary>
		/// Extension-method form of the same upward search as GetEventObject, returning the
		/// ISREventObject found instead of its GameObject.
		/// </summary>
		public static ISREventObject GetSrEventObject(this GameObject responeOb)
		{
			if (responeOb == null)
			{
				return null;
			}
			ISREventObject eventObjectByGameObject = SREventFacade.eventObjManager.GetEventObjectByGameObject(responeOb);
			while (eventObjectByGameObject == null && responeOb.transform.root != responeOb)
			{
				responeOb = ((responeOb.transform.parent != null) ? responeOb.transform.parent.gameObject : null);
				if (responeOb == null)
				{
					return null;
				}
				eventObjectByGameObject = SREventFacade.eventObjManager.GetEventObjectByGameObject(responeOb);
				if (eventObjectByGameObject != null)
				{
					return eventObjectByGameObject;
				}
			}
			return eventObjectByGameObject;
		}

		/// <summary>
		/// Sends the event to the components of the manager's common event object that implement T,
		/// whatever target is, as long as target is not null. It never upcasts and has no isExcute
		/// switch. Returns false for a null target or a missing common object, otherwise whether
		/// any component matched.
		/// </summary>
		public static bool ExcuteCommon<T>(GameObject target, PointerEventData pointerEventData, SRVLExecuteEvents.EventFunction<T> functor) where T : ISRVLEventSystemHandler
		{
			if (target == null)
			{
				return false;
			}
			int handlerCount = 0;

			var eventObject = SREventFacade.eventObjManager.GetCommonEventObj();
			if (eventObject == null)
			{
				return false;
			}
			
			List<ISREventComponent> allComponent = eventObject.GetAllComponent();
			List<ISREventComponent> parentContain = SRVLExecuteEvents.GetParentContain<T>(target, allComponent);
			// Matches are counted before invoking, so a failing cast or handler still counts
			// toward the true result.
			handlerCount += parentContain.Count;
			for (int i = 0; i < parentContain.Count; i++)
			{
				T arg;
				try
				{
					arg = (T)((object)parentContain[i]);
				}
				catch (Exception e)
				{
					Debug.LogException(new Exception(string.Format("Type {0} expected {1} received.", typeof(T).Name, parentContain[i].GetType().Name), e));
					continue;
				}
				try
				{
					functor(arg, pointerEventData);
				}
				catch (Exception exception)
				{
					Debug.LogException(exception);
				}
			}
			return handlerCount > 0;
		}

		/// <summary>
		/// Registered-component counterpart of Execute. Calls functor on each component of target's
		/// registered event object that implements T, logging each handler's exception, then
		/// upcasts the same way Execute does. Returns false for a null or unregistered target,
		/// otherwise whether target itself had a match. There is no activeInHierarchy check here.
		/// </summary>
		public static bool ExcuteEvent<T>(GameObject target, BaseEventData pointerEventData, SRVLExecuteEvents.EventFunction<T> functor, bool isExcute = true) where T : ISRVLEventSystemHandler
		{
			int handlerCount = 0;
			if (target == null)
			{
				return false;
			}
			ISREventObject eventObjectByGameObject = SREventFacade.eventObjManager.GetEventObjectByGameObject(target);
			if (eventObjectByGameObject == null)
			{
				return false;
			}
			List<ISREventComponent> allComponent = eventObjectByGameObject.GetAllComponent();
			// A copy, because the upcast below calls GetParentContain again and refills the shared
			// targetCom.
			List<ISREventComponent> parentContain = new List<ISREventComponent>(SRVLExecuteEvents.GetParentContain<T>(target, allComponent));
			handlerCount += parentContain.Count;
			for (int i = 0; i < parentContain.Count; i++)
			{
				T arg;
				try
				{
					arg = (T)((object)parentContain[i]);
				}
				catch (Exception e)
				{
					Debug.LogException(new Exception(string.Format("Type {0} expected {1} received.", typeof(T).Name, parentContain[i].GetType().Name), e));
					continue;
				}
				try
				{
					if (isExcute)
					{
						functor(arg, pointerEventData);
					}
				}
				catch (Exception exception)
				{
					Debug.LogException(exception);
				}
			}
			// Only a target that had a match passes the event up. Upcast errors are logged and do
			// not change the return value.
			if (parentContain.Count > 0)
			{
				try
				{
					if (eventObjectByGameObject != null && eventObjectByGameObject.AllowUpcast)
					{
						GetEventChainEX(target, s_InternalEventObjList);
						GetEventByHandler<T>(s_InternalEventObjList, s_InternalEventObjComList);
						if (s_InternalEventObjComList.Count > 0)
						{
							ExcuteEvent<T>(s_InternalEventObjComList[0].gameobject, pointerEventData, functor, isExcute);
						}
					}
				}
				catch (Exception exception)
				{
					Debug.LogException(exception);
				}
			}
			return handlerCount > 0;
		}

		/// <summary>
		/// Filters components by type T into targetCom, keeping input order, and returns that
		/// shared list itself. A caller that needs the result across another call must copy it
		/// first.
		/// </summary>
		public static List<ISREventComponent> GetParentContain<T>(GameObject endNode, List<ISREventComponent> components) where T : IEventSystemHandler
		{
			targetCom.Clear();
			for (int i = 0; i < components.Count; i++)
			{
				if (components[i] is T)
				{
					targetCom.Add(components[i]);
				}
			}
			return targetCom;
		}

		/// <summary>
		/// Builds a new SRVLCustomEventData bound to EventSystem.current and copies the pointer
		/// state across field by field, including world position and normal. Fields not listed keep
		/// the new object's defaults.
		/// </summary>
		private static SRVLCustomEventData CopyFromTo(PointerEventData from)
		{
			return new SRVLCustomEventData(EventSystem.current)
			{
				eligibleForClick = from.eligibleForClick,
				position = from.position,
				delta = from.delta,
				pressPosition = from.pressPosition,
				clickTime = from.clickTime,
				clickCount = from.clickCount,
				scrollDelta = from.scrollDelta,
				useDragThreshold = from.useDragThreshold,
				dragging = from.dragging, 
				pointerDrag = from.pointerDrag,
				pointerEnter = from.pointerEnter,
				rawPointerPress = from.rawPointerPress,
				pointerPress = from.pointerPress,
				pointerCurrentRaycast = from.pointerCurrentRaycast,
				pointerPressRaycast = from.pointerPressRaycast,
				hovered = from.hovered,
				pointerId = from.pointerId,
				worldPosition = from.worldPosition,
				worldNormal = from.worldNormal
			};
		}

		/// <summary>
		/// Each overload adapts one handler interface to EventFunction. ValidateEventData throws
		/// ArgumentException when the data is not SRVLCustomEventData, and the dispatchers catch
		/// and log that like any handler error, so the next handler still runs.
		/// </summary>
		private static void Execute(ISRVLPointerEnterHandler handler, BaseEventData eventData)
		{
			handler.OnPointerEnter(SRVLExecuteEvents.ValidateEventData<SRVLCustomEventData>(eventData));
		}

		private static void Execute(ISRVLPointerExitHandler handler, BaseEventData eventData)
		{
			handler.OnPointerExit(SRVLExecuteEvents.ValidateEventData<SRVLCustomEventData>(eventData));
		}

		private static void Execute(ISRVLPointerDownHandler handler, BaseEventData eventData)
		{
			handler.OnPointerDown(SRVLExecuteEvents.ValidateEventData<SRVLCustomEventData>(eventData));
		}

		private static void Execute(ISRVLPointerUpHandler handler, BaseEventData eventData)
		{
			handler.OnPointerUp(SRVLExecuteEvents.ValidateEventData<SRVLCustomEventData>(eventData));
		}

		private static void Execute(ISRVLPointerClickHandler handler, BaseEventData eventData)
		{
			handler.OnPointerClick(SRVLExecuteEvents.ValidateEventData<SRVLCustomEventData>(eventData));
		}

		private static void Execute(ISRVLPointerClickBlankHandler handler, BaseEventData eventData)
		{
			handler.OnPointerClickBlank(SRVLExecuteEvents.ValidateEventData<SRVLCustomEventData>(eventData));
		}

		private static void Execute(ISRVLInitializePotentialDragHandler handler, BaseEventData eventData)
		{
			handler.OnInitializePotentialDrag(SRVLExecuteEvents.ValidateEventData<SRVLCustomEventData>(eventData));
		}

		private static void Execute(ISRVLBeginDragHandler handler, BaseEventData eventData)
		{
			handler.OnBeginDrag(SRVLExecuteEvents.ValidateEventData<SRVLCustomEventData>(eventData));
		}

		private static void Execute(ISRVLDragHandler handler, BaseEventData eventData)
		{
			handler.OnDrag(SRVLExecuteEvents.ValidateEventData<SRVLCustomEventData>(eventData));
		}

		private static void Execute(ISRVLEndDragHandler handler, BaseEventData eventData)
		{
			handler.OnEndDrag(SRVLExecuteEvents.ValidateEventData<SRVLCustomEventData>(eventData));
		}

		private static void Execute(ISRVLDropHandler handler, BaseEventData eventData)
		{
			handler.OnDrop(SRVLExecuteEvents.ValidateEventData<SRVLCustomEventData>(eventData));
		}

		private static void Execute(ISRVLUpdateSelectedHandler handler, BaseEventData eventData)
		{
			handler.OnUpdateSelected(SRVLExecuteEvents.ValidateEventData<SRVLCustomEventData>(eventData));
		}

		private static void Execute(ISRVLSelectHandler handler, BaseEventData eventData)
		{
			handler.OnSelect(SRVLExecuteEvents.ValidateEventData<SRVLCustomEventData>(eventData));
		}

		private static void Execute(ISRVLDeselectHandler handler, BaseEventData eventData)
		{
			handler.OnDeselect(SRVLExecuteEvents.ValidateEventData<SRVLCustomEventData>(eventData));
		}

		/// <summary>
		/// Move is the only handler here that takes AxisEventData rather than SRVLCustomEventData.
		/// </summary>
		private static void Execute(ISRVLMoveHandler handler, BaseEventData eventData)
		{
			handler.OnMove(SRVLExecuteEvents.ValidateEventData<AxisEventData>(eventData));
		}

		private static void Execute(ISRVLSubmitHandler handler, BaseEventData eventData)
		{
			handler.OnSubmit(SRVLExecuteEvents.ValidateEventData<SRVLCustomEventData>(eventData));
		}

		private static void Execute(ISRVLCancelHandler handler, BaseEventData eventData)
		{
			handler.OnCancel(SRVLExecuteEvents.ValidateEventData<SRVLCustomEventData>(eventData));
		}

		/// <summary>
		/// Returns data cast to T, or throws ArgumentException naming both types when data is not a
		/// T.
		/// </summary>
		public static T ValidateEventData<T>(BaseEventData data) where T : class
		{
			if (data as T == null)
			{
				throw new ArgumentException(string.Format("Invalid type: {0} passed to event expecting {1}", data.GetType(), typeof(T)));
			}
			return data as T;
		}

		/// <summary>
		/// Handler-invoking delegate for the SR handler interfaces. It has the same shape as
		/// Unity's ExecuteEvents.EventFunction but is a distinct delegate type, so one cannot be
		/// passed where the other is expected.
		/// </summary>
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);
	}
}
