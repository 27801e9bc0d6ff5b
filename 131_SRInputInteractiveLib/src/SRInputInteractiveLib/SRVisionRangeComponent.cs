/*
 * Fires registered interaction callbacks when a vision-range ray enters or leaves this object, and
 * registers renderers and bounds with the raycast renderer manager. Enter and exit share one
 * frame-count guard and one distance threshold. Callbacks run only while enabled and only when the
 * hit distance is below the threshold. Renderers added here are tracked so that Destroy can
 * unregister them.
 */
using System;
using System.Collections.Generic;
using Autofac;
using MinoLix.VLEventSystems;
using SRInputDeviceLib;
using SRInputPerformanceLib;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SRInputInteractiveLib
{
	[RegisterAttribute(Singleton = false)]
	internal class SRVisionRangeComponent : SRInteractiveComponent, ISRVisionRangeComponent, ISRPerformance, ISRVisionRangeEnterHandler, ISRVRRayEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler, ISRVisionRangeExitHandler
	{
		/// <summary>
		/// Threshold distance: events fire only for nearer hits. The default float.MaxValue lets
		/// any finite hit through, while SetVisionRangeDistance(5) ignores hits at 5 or more.
		/// </summary>
		private float distance = float.MaxValue;

		/// <summary>
		/// Frame of the last accepted enter or exit, shared by both handlers.
		/// </summary>
		private float eventFrameCount;

		/// <summary>
		/// When true the frame check is bypassed, so several events in one frame all fire. When
		/// false only the first enter or exit in a frame passes; an exit in the same frame as an
		/// accepted enter is dropped.
		/// </summary>
		private bool callbacktime = true;

		private bool bEnable = true;

		private List<Renderer> rendererList = new List<Renderer>();

		public void OnVisionRangeEnter(SRVLCustomEventData eventData)
		{
			if (eventData != null && bEnable && (eventFrameCount != eventData.eventFrameCount || callbacktime)) {
				eventFrameCount = eventData.eventFrameCount;
				if (distance > eventData.pointerCurrentRaycast.distance) {
					m_cCallBackInfo.Reset();
					m_cCallBackInfo.m_strInteractiveType = InteractiveType.RangeEnter;
					m_cCallBackInfo.m_bEnter = true;
					m_cCallBackInfo.m_goInteractiveObj = gameobject;
					m_cCallBackInfo.m_strPath = objPath;
					m_cCallBackInfo.m_strParam = strParam;
					// Only enter records the hit distance in the callback data.
					m_cCallBackInfo.m_distance = eventData.pointerCurrentRaycast.distance;
					// Every registered callback gets the same shared data object; null entries are
					// skipped.
					foreach (KeyValuePair<string, Action<SRInteractiveData>> item in _dicInteractiveInfo) {
						item.Value?.Invoke(m_cCallBackInfo);
					}
				}
			}
		}

		public void OnVisionRangeExit(SRVLCustomEventData eventData)
		{
			if (eventData != null && bEnable && (eventFrameCount != eventData.eventFrameCount || callbacktime)) {
				eventFrameCount = eventData.eventFrameCount;
				if (distance > eventData.pointerCurrentRaycast.distance) {
					m_cCallBackInfo.Reset();
					m_cCallBackInfo.m_strInteractiveType = InteractiveType.RangeExit;
					m_cCallBackInfo.m_bEnter = false;
					m_cCallBackInfo.m_goInteractiveObj = gameobject;
					m_cCallBackInfo.m_strPath = objPath;
					m_cCallBackInfo.m_strParam = strParam;
					foreach (KeyValuePair<string, Action<SRInteractiveData>> item in _dicInteractiveInfo) {
						item.Value?.Invoke(m_cCallBackInfo);
					}
				}
			}
		}

		public override void Init()
		{
		}

		public void Enable(bool enble)
		{
			bEnable = enble;
		}

		public void SetVisionRangeDistance(float dis)
		{
			distance = dis;
		}

		public void SetCallBackOnceMore(bool able)
		{
			callbacktime = able;
		}

		public override void Destroy()
		{
			base.Destroy();
			// Unregisters every renderer that AddRenderer tracked.
			for (int i = 0; i < rendererList.Count; i++) {
				SRRaycastFacade.RendererManager.RemoveRendererObj(rendererList[i]);
			}
		}

		public void AddRenderer(Renderer renderer)
		{
			if (renderer != null) {
				SRRaycastFacade.RendererManager.AddRendererObject(renderer);
				// The manager call runs for each non-null renderer, but the list keeps only one
				// entry per renderer.
				if (!rendererList.Contains(renderer)) {
					rendererList.Add(renderer);
				}
			}
		}

		public bool RemoveRenderer(Renderer renderer)
		{
			if (renderer != null) {
				// Returns true for any non-null renderer, whether or not it was added before.
				SRRaycastFacade.RendererManager.RemoveRendererObj(renderer);
				return true;
			}
			return false;
		}

		public void AddDistrictBound(GameObject obj, Bounds bound)
		{
			// A null obj is ignored. Bounds are not kept in rendererList, so Destroy does not
			// remove them.
			if (obj != null) {
				SRRaycastFacade.RendererManager.AddBoundObject(obj, bound);
			}
		}

		public void RemoveDistrictBound(GameObject obj)
		{
			if (obj != null) {
				SRRaycastFacade.RendererManager.RemoveBoundObject(obj);
			}
		}
	}
}
