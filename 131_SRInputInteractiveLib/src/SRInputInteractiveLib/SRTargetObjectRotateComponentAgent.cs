/*
 * Receives drag, scroll, two-finger and combined-drag events for one object and turns each into a
 * rotation request on its registered rotate manipulates. Two-finger drags and drags send delta.x
 * and delta.y as horizontal and vertical input. Combined drags send delta.x as roll, and scroll
 * sends scrollDelta.y times 10 as roll, but only when a ray from the mouse hits this object. Begin
 * and end events become OnBeginRotate and OnEndRotate. The axis enable flags and ConversionRatio
 * are kept here for the manipulates to read when they apply the rotation.
 */
using Autofac;
using MinoLix.VLEventSystems;
using SRInputDeviceLib;
using SRInputEventSystemLib;
using SRInputPerformanceLib;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SRInputInteractiveLib
{
	[RegisterAttribute(typeof (ISRTargetObjectRotate), "Agent")]
	public class SRTargetObjectRotateComponentAgent : BaseComponentAgent<ISRTargetObjectRotateManipulate>, ISRTargetObjectRotate, ISRPerformance, ISRVLDragHandler, ISRPCEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler, ISRVLScrollHandler, ISRGlobalEventSystemHandler, ISRTwoFingerDragBegin, ISRGestureEventSystemHandler, ISRTwoFingerDragMove, ISRTwoFingerDragEnd, ISRCombineDragBegin, ISRCombineDragMove, ISRCombineDragEnd
	{
		private IMinoLixMainInput mainInput;

		/// <summary>
		/// Resolved from SRVLInputManager.deviceMainInput on first access and cached; while that
		/// source is null, each access tries again.
		/// </summary>
		public IMinoLixMainInput MainInput {
			get {
				if (mainInput == null) {
					mainInput = SRVLInputManager.deviceMainInput;
				}
				return mainInput;
			}
		}

		public bool EnableRotateX { get; set; } = true;


		public bool EnableRotateY { get; set; } = true;


		public bool EnableRotateZ { get; set; } = true;


		/// <summary>
		/// Scale applied by the manipulate to each input before it becomes an angle in degrees.
		/// With the default 1, a drag delta of 5 turns into 5 degrees.
		/// </summary>
		public float ConversionRatio = 1f;

		public SRTargetObjectRotateComponentAgent()
		{
			IgnoreGlobalEvent = true;
		}

		public void SetConversionRatio(float ratio)
		{
			ConversionRatio = ratio;
		}

		public override void Init()
		{
			base.Init();
			// Every manipulate receives the callback data object from
			// SRInteractiveComponent.m_cCallBackInfo, which the manipulates overwrite on each
			// event.
			foreach (ISRTargetObjectRotateManipulate value in manipulates.Values) {
				value.m_cCallBackInfo = SRInteractiveComponent.m_cCallBackInfo;
			}
		}

		public void OnTwoFingerDragBegin(SRVLCustomEventData eventData)
		{
			foreach (ISRTargetObjectRotateManipulate value in manipulates.Values) {
				// Each event is forwarded only to manipulates that also implement the matching
				// handler interface.
				if (value as ISRTwoFingerDragBegin != null) {
					value.OnBeginRotate(eventData);
				}
			}
		}

		public void OnTwoFingerDragEnd(SRVLCustomEventData eventData)
		{
			foreach (ISRTargetObjectRotateManipulate value in manipulates.Values) {
				if (value as ISRTwoFingerDragEnd != null) {
					value.OnEndRotate(eventData);
				}
			}
		}

		public void OnTwoFingerDragMove(SRVLCustomEventData eventData)
		{
			foreach (ISRTargetObjectRotateManipulate value in manipulates.Values) {
				if (value as ISRTwoFingerDragMove != null) {
					value.OnRotate(eventData, eventData.delta.x, eventData.delta.y, 0f);
				}
			}
		}

		public void OnCombineDragBegin(SRVLCustomEventData eventData)
		{
			foreach (ISRTargetObjectRotateManipulate value in manipulates.Values) {
				if (value as ISRCombineDragBegin != null) {
					value.OnBeginRotate(eventData);
				}
			}
		}

		public void OnCombineDragEnd(SRVLCustomEventData eventData)
		{
			foreach (ISRTargetObjectRotateManipulate value in manipulates.Values) {
				if (value as ISRCombineDragEnd != null) {
					value.OnEndRotate(eventData);
				}
			}
		}

		public void OnCombineDragMove(SRVLCustomEventData eventData)
		{
			foreach (ISRTargetObjectRotateManipulate value in manipulates.Values) {
				if (value as ISRCombineDragMove != null) {
					// A combined drag maps horizontal movement to roll alone; pitch and yaw inputs
					// are zero.
					value.OnRotate(eventData, 0f, 0f, eventData.delta.x);
				}
			}
		}

		public void OnDrag(SRVLCustomEventData eventData)
		{
			foreach (ISRTargetObjectRotateManipulate value in manipulates.Values) {
				if (value as ISRVLScrollHandler != null) {
					value.OnRotate(eventData, eventData.delta.x, eventData.delta.y, 0f);
				}
			}
		}

		public void OnScroll(SRVLCustomEventData eventData)
		{
			RaycastHit hit = default(RaycastHit);
			// IsChildOf is also true for the object's own transform, so hits on the object or any
			// descendant count. A scrollDelta.y of 1 becomes a roll input of 10.
			if (Physics.Raycast(MainInput.CameraComponent.ScreenPointToRay(Input.mousePosition), out hit) && hit.transform.IsChildOf(gameobject.transform)) {
				foreach (ISRTargetObjectRotateManipulate value in manipulates.Values) {
					if (value as ISRVLScrollHandler != null) {
						value.OnRotate(eventData, 0f, 0f, eventData.scrollDelta.y * 10f);
					}
				}
			}
		}
	}
}
