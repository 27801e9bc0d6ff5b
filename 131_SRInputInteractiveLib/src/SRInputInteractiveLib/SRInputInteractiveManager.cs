/*
 * Routes input-interaction registrations into the event-object system owned by
 * SREventFacade.eventObjManager. Global registrations go to one shared common event object: blank
 * clicks, key combinations, on-work callbacks and the crosshair hover manager. That object is
 * created lazily with trigger type TriggerSolution and stored back with SetCommonEventObj, so
 * later calls find it. Each kind of registration then lazily adds its own component to it:
 * SRCommonComponent, SRKeyComponent or SRCrossHairHoverMgrComponent. Per-object calls instead look
 * up or bind an event object for a GameObject or numeric id, then add, fetch, remove or swap
 * components on it, logging when none exists.
 */
using System;
using System.Collections.Generic;
using Autofac;
using MinoLix.VLEventSystems;
using SRInputDeviceLib;
using SRInputEventSystemLib;
using SRInputPerformanceLib;
using UnityEngine;

namespace SRInputInteractiveLib
{
	/// <summary>
	/// The class holds no fields; all registration state lives on event objects owned by
	/// SREventFacade.eventObjManager, so it is shared with anything else using that manager.
	/// </summary>
	[RegisterAttribute(Singleton = true)]
	internal class SRInputInteractiveManager : ISRInputInteractiveManager
	{
		/// <summary>
		/// The key and callback go to SRCommonComponent unchanged; DelClickBlank hands the same
		/// pair to RemoveClickBlank.
		/// </summary>
		public void AddClickBlank(string key, Action<SRInteractiveData> callback)
		{
			// Get-or-create the common object. SetCommonEventObj has to run before any later
			// lookup, otherwise the next GetCommonEventObj returns null and a second object would
			// be created.
			ISREventObject eventObject = SREventFacade.eventObjManager.GetCommonEventObj();
			if (eventObject == null) {
				eventObject = SREventFacade.eventObjManager.CreateEventObj();
				eventObject.eventTriggerType = (int)SREventTriggerType.TriggerSolution;
				SREventFacade.eventObjManager.SetCommonEventObj(eventObject);
			}
			// The component is added only on first use, so repeated registrations collect on one
			// SRCommonComponent.
			SRCommonComponent commonComponent = eventObject.GetEventComponent<SRCommonComponent>();
			if (commonComponent == null) {
				commonComponent = new SRCommonComponent();
				eventObject.AddEventComponent(commonComponent);
			}
			commonComponent.AddClickBlank(key, callback);
		}

		public void DelClickBlank(string key, Action<SRInteractiveData> callback)
		{
			// Removal never creates anything: with no common object or no SRCommonComponent the
			// call does nothing.
			ISREventObject commonEventObj = SREventFacade.eventObjManager.GetCommonEventObj();
			if (commonEventObj == null) {
				return;
			}
			SRCommonComponent commonComponent = commonEventObj.GetEventComponent<SRCommonComponent>();
			if (commonComponent != null) {
				commonComponent.RemoveClickBlank(key, callback);
			}
		}

		/// <summary>
		/// Same get-or-create path as AddClickBlank, but the pair lands in the double-click list of
		/// SRCommonComponent.
		/// </summary>
		public void AddDoubleClickBlank(string key, Action<SRInteractiveData> callback)
		{
			ISREventObject eventObject = SREventFacade.eventObjManager.GetCommonEventObj();
			if (eventObject == null) {
				eventObject = SREventFacade.eventObjManager.CreateEventObj();
				eventObject.eventTriggerType = (int)SREventTriggerType.TriggerSolution;
				SREventFacade.eventObjManager.SetCommonEventObj(eventObject);
			}
			SRCommonComponent commonComponent = eventObject.GetEventComponent<SRCommonComponent>();
			if (commonComponent == null) {
				commonComponent = new SRCommonComponent();
				eventObject.AddEventComponent(commonComponent);
			}
			commonComponent.AddDoubleClickBlank(key, callback);
		}

		public void DelDoublicClickBlank(string key, Action<SRInteractiveData> callback)
		{
			// As in DelClickBlank, a missing object or component makes this a no-op.
			ISREventObject commonEventObj = SREventFacade.eventObjManager.GetCommonEventObj();
			if (commonEventObj == null) {
				return;
			}
			SRCommonComponent commonComponent = commonEventObj.GetEventComponent<SRCommonComponent>();
			if (commonComponent != null) {
				commonComponent.RemoveDoubleClickBlank(key, callback);
			}
		}

		/// <summary>
		/// The key set and pressTriggerTime, default 0, are forwarded unchanged to
		/// SRKeyComponent.AddKeysClick, which decides how the keys in the set combine.
		/// </summary>
		public void AddKeysClick(HashSet<VLKeyCode> listKeyCode, Action<SRInteractiveData> action, float pressTriggerTime = 0f)
		{
			ISREventObject eventObject = SREventFacade.eventObjManager.GetCommonEventObj();
			if (eventObject == null) {
				eventObject = SREventFacade.eventObjManager.CreateEventObj();
				eventObject.eventTriggerType = (int)SREventTriggerType.TriggerSolution;
				SREventFacade.eventObjManager.SetCommonEventObj(eventObject);
			}
			SRKeyComponent keyComponent = eventObject.GetEventComponent<SRKeyComponent>();
			if (keyComponent == null) {
				keyComponent = new SRKeyComponent();
				eventObject.AddEventComponent(keyComponent);
			}
			keyComponent.AddKeysClick(listKeyCode, action, pressTriggerTime);
		}

		/// <summary>
		/// Same get-or-create path as AddKeysClick, but keys are named by strings and routed to
		/// AddAxisClick.
		/// </summary>
		[Obsolete("即将废弃，下个版本删除！")]
		public void AddAxisKeyClick(HashSet<string> listKeyCode, Action<SRInteractiveData> action, float pressTriggerTime = 0f)
		{
			ISREventObject eventObject = SREventFacade.eventObjManager.GetCommonEventObj();
			if (eventObject == null) {
				eventObject = SREventFacade.eventObjManager.CreateEventObj();
				eventObject.eventTriggerType = (int)SREventTriggerType.TriggerSolution;
				SREventFacade.eventObjManager.SetCommonEventObj(eventObject);
			}
			SRKeyComponent keyComponent = eventObject.GetEventComponent<SRKeyComponent>();
			if (keyComponent == null) {
				keyComponent = new SRKeyComponent();
				eventObject.AddEventComponent(keyComponent);
			}
			keyComponent.AddAxisClick(listKeyCode, action, pressTriggerTime);
		}

		public void AddInteractiveOnWork(Action<SRInteractiveData> action)
		{
			// A null action returns before the common object is touched, so registering null never
			// creates it.
			if (action == null) {
				return;
			}
			ISREventObject eventObject = SREventFacade.eventObjManager.GetCommonEventObj();
			if (eventObject == null) {
				eventObject = SREventFacade.eventObjManager.CreateEventObj();
				eventObject.eventTriggerType = (int)SREventTriggerType.TriggerSolution;
				SREventFacade.eventObjManager.SetCommonEventObj(eventObject);
			}
			SRCommonComponent commonComponent = eventObject.GetEventComponent<SRCommonComponent>();
			if (commonComponent == null) {
				commonComponent = new SRCommonComponent();
				eventObject.AddEventComponent(commonComponent);
			}
			commonComponent.AddInteractiveGlobalCallBack(action);
		}

		public void RemoveInteractiveOnWork(Action<SRInteractiveData> action)
		{
			if (action == null) {
				return;
			}
			ISREventObject eventObject = SREventFacade.eventObjManager.GetCommonEventObj();
			if (eventObject == null) {
				eventObject = SREventFacade.eventObjManager.CreateEventObj();
				eventObject.eventTriggerType = (int)SREventTriggerType.TriggerSolution;
				SREventFacade.eventObjManager.SetCommonEventObj(eventObject);
			}
			SRCommonComponent commonComponent = eventObject.GetEventComponent<SRCommonComponent>();
			// Without an SRCommonComponent no global callback can be stored on this object, so
			// there is nothing to remove.
			if (commonComponent == null) {
				return;
			}
			commonComponent.RemoveInteractiveGlobalCallBack(action);
		}

		/// <summary>
		/// The action defaults to null; what a null action removes is decided by
		/// SRKeyComponent.DelKeysClick.
		/// </summary>
		public void DelKeysClick(HashSet<VLKeyCode> listKeyCode, Action<SRInteractiveData> action = null)
		{
			ISREventObject eventObject = SREventFacade.eventObjManager.GetCommonEventObj();
			if (eventObject == null) {
				eventObject = SREventFacade.eventObjManager.CreateEventObj();
				eventObject.eventTriggerType = (int)SREventTriggerType.TriggerSolution;
				SREventFacade.eventObjManager.SetCommonEventObj(eventObject);
			}
			SRKeyComponent keyComponent = eventObject.GetEventComponent<SRKeyComponent>();
			// A missing SRKeyComponent is not created here; the removal is simply skipped.
			if (keyComponent != null) {
				keyComponent.DelKeysClick(listKeyCode, action);
			}
		}

		[Obsolete("即将废弃，下个版本删除！")]
		public void DelAxisKeysClick(HashSet<string> listKeyCode, Action<SRInteractiveData> action = null)
		{
			ISREventObject eventObject = SREventFacade.eventObjManager.GetCommonEventObj();
			if (eventObject == null) {
				eventObject = SREventFacade.eventObjManager.CreateEventObj();
				eventObject.eventTriggerType = (int)SREventTriggerType.TriggerSolution;
				SREventFacade.eventObjManager.SetCommonEventObj(eventObject);
			}
			SRKeyComponent keyComponent = eventObject.GetEventComponent<SRKeyComponent>();
			if (keyComponent != null) {
				keyComponent.DelAxisClick(listKeyCode, action);
			}
		}

		/// <summary>
		/// Returns the id of obj's event object: a fresh id from BindEventObject when obj has none
		/// yet, otherwise the existing one from GetEventObjectId. The component is cast with as, so
		/// a component that does not implement ISREventComponent is passed on as null.
		/// </summary>
		public int AddInteractiveComponent(GameObject obj, string strOjbPath, ISRPerformance component, string strParam = "")
		{
			ISREventObject eventObject = SREventFacade.eventObjManager.GetEventObjectByGameObject(obj);
			int objectId = 0;
			if (eventObject == null) {
				objectId = SREventFacade.eventObjManager.BindEventObject(obj, out eventObject);
				eventObject.eventTriggerType = (int)SREventTriggerType.TriggerSolution;
			} else {
				objectId = SREventFacade.eventObjManager.GetEventObjectId(obj);
			}
			eventObject.AddEventComponent(component as ISREventComponent, strOjbPath, strParam);
			return objectId;
		}

		/// <summary>
		/// T is created with Activator.CreateInstance, so it needs a public parameterless
		/// constructor; an interface or abstract T throws instead. Unlike the non-generic overload,
		/// this returns the new component rather than the id, and the GetEventObjectId result is
		/// discarded.
		/// </summary>
		public T AddInteractiveComponent<T>(GameObject obj, string strObjPath = "", string strParam = "") where T : ISREventComponent
		{
			ISREventObject eventObject = SREventFacade.eventObjManager.GetEventObjectByGameObject(obj);
			if (eventObject == null) {
				SREventFacade.eventObjManager.BindEventObject(obj, out eventObject);
				eventObject.eventTriggerType = (int)SREventTriggerType.TriggerSolution;
			} else {
				SREventFacade.eventObjManager.GetEventObjectId(obj);
			}
			ISREventComponent eventComponent = Activator.CreateInstance(typeof(T)) as ISREventComponent;
			eventObject.AddEventComponent(eventComponent, strObjPath, strParam);
			return (T)(object)eventComponent;
		}

		/// <summary>
		/// Looks the component up by type. With no event object for obj the result is default(T),
		/// which is null for a reference T.
		/// </summary>
		public T GetInteractiveComponent<T>(GameObject obj) where T : ISRPerformance
		{
			ISREventObject eventObject = SREventFacade.eventObjManager.GetEventObjectByGameObject(obj);
			if (eventObject != null) {
				return (T)(object)eventObject.GetEventComponent(typeof(T));
			}
			return default(T);
		}

		/// <summary>
		/// Same type lookup, but the event object is found by the id that AddInteractiveComponent
		/// returned.
		/// </summary>
		public T GetInteractiveComponent<T>(int objId) where T : ISRPerformance
		{
			ISREventObject eventObject = SREventFacade.eventObjManager.GetEventObjectByID(objId);
			if (eventObject != null) {
				return (T)(object)eventObject.GetEventComponent(typeof(T));
			}
			return default(T);
		}

		/// <summary>
		/// Both string-type lookups log and return null when the event object is missing. A
		/// component that is found but does not implement ISRPerformance makes the final cast throw
		/// InvalidCastException.
		/// </summary>
		public ISRPerformance GetInteractiveComponent(int objId, string strType)
		{
			ISREventObject eventObject = SREventFacade.eventObjManager.GetEventObjectByID(objId);
			if (eventObject == null) {
				Debug.Log("GetInteractiveComponent iObject == null");
			}
			ISREventComponent result;
			if (eventObject != null) {
				result = eventObject.GetEventComponent(strType);
			} else {
				result = null;
			}
			return (ISRPerformance)result;
		}

		public ISRPerformance GetInteractiveComponent(GameObject obj, string strType)
		{
			ISREventObject eventObject = SREventFacade.eventObjManager.GetEventObjectByGameObject(obj);
			if (eventObject == null) {
				Debug.Log("GetInteractiveComponent iObject == null");
			}
			ISREventComponent result;
			if (eventObject != null) {
				result = eventObject.GetEventComponent(strType);
			} else {
				result = null;
			}
			return (ISRPerformance)result;
		}

		/// <summary>
		/// RemoveAllEvent clears everything on obj's event object; an unknown obj only produces a
		/// log line.
		/// </summary>
		public void RemoveAllInteractives(GameObject obj)
		{
			ISREventObject eventObject = SREventFacade.eventObjManager.GetEventObjectByGameObject(obj);
			eventObject?.RemoveAllEvent();
			if (eventObject == null) {
				Debug.Log("RemoveAllInteractives iObject == null");
			}
		}

		public void RemoveAllInteractives(int ID)
		{
			ISREventObject eventObject = SREventFacade.eventObjManager.GetEventObjectByID(ID);
			eventObject?.RemoveAllEvent();
			if (eventObject == null) {
				Debug.Log("RemoveAllInteractives iObject == null");
			}
		}

		/// <summary>
		/// Removes by type, whereas the overload below removes one specific component instance.
		/// </summary>
		public void RemoveInterativeComponent<T>(GameObject obj) where T : ISRPerformance
		{
			ISREventObject eventObject = SREventFacade.eventObjManager.GetEventObjectByGameObject(obj);
			eventObject?.RemoveEventComponent(typeof(T));
			if (eventObject == null) {
				Debug.Log("RemoveInterativeComponent iObject == null");
			}
		}

		public void RemoveInterativeComponent(GameObject obj, ISRPerformance com)
		{
			ISREventObject eventObject = SREventFacade.eventObjManager.GetEventObjectByGameObject(obj);
			eventObject?.RemoveEventComponent(com as ISREventComponent);
			if (eventObject == null) {
				Debug.Log("RemoveInterativeComponent iObject == null");
			}
		}

		public void RemoveInterativeComponent<T>(int id) where T : ISRPerformance
		{
			ISREventObject eventObject = SREventFacade.eventObjManager.GetEventObjectByID(id);
			eventObject?.RemoveEventComponent(typeof(T));
			if (eventObject == null) {
				Debug.Log("RemoveInterativeComponent iObject == null");
			}
		}

		/// <summary>
		/// Removes oldCom before adding newCom, and newCom is added without the path and parameter
		/// strings that AddInteractiveComponent accepts. With no event object both steps are
		/// skipped through ?. and only a log line is written.
		/// </summary>
		public void ReplaceInterativeComponent(GameObject obj, ISRPerformance oldCom, ISRPerformance newCom)
		{
			ISREventObject eventObject = SREventFacade.eventObjManager.GetEventObjectByGameObject(obj);
			eventObject?.RemoveEventComponent(oldCom as ISREventComponent);
			eventObject?.AddEventComponent(newCom as ISREventComponent);
			if (eventObject == null) {
				Debug.Log("RemoveInterativeComponent iObject == null");
			}
		}

		/// <summary>
		/// Returns the crosshair hover manager on the common object, creating the object and the
		/// component on first call. Later calls get back the component added here.
		/// </summary>
		public ISRCrossHairHoverMgrComponent GetSRCrossHairMgr()
		{
			ISREventObject eventObject = SREventFacade.eventObjManager.GetCommonEventObj();
			if (eventObject == null) {
				eventObject = SREventFacade.eventObjManager.CreateEventObj();
				eventObject.eventTriggerType = (int)SREventTriggerType.TriggerSolution;
				SREventFacade.eventObjManager.SetCommonEventObj(eventObject);
			}
			SRCrossHairHoverMgrComponent crossHairComponent = eventObject.GetEventComponent<SRCrossHairHoverMgrComponent>();
			if (crossHairComponent == null) {
				crossHairComponent = new SRCrossHairHoverMgrComponent();
				eventObject.AddEventComponent(crossHairComponent);
			}
			return crossHairComponent;
		}
	}
}
