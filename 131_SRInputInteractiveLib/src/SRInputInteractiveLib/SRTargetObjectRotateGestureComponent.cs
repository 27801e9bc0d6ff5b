/*
 * Applies rotations requested by the rotate agent to the agent's GameObject. Horizontal, vertical
 * and roll input become rotations about the camera's up, right and forward axes. Each change is
 * then reported as Rotate, StartRotate or EndRotate through the agent's callbacks. SetAgent and
 * m_cCallBackInfo must both be set before any rotate call, since every call dereferences them.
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
	[RegisterAttribute(typeof (ISRTargetObjectRotateManipulate), "Gesture")]
	public class SRTargetObjectRotateGestureComponent : ISRTargetObjectRotateManipulate, ISRBaseManipulate, ISRTwoFingerDragMove, ISRGestureEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler, ISRGlobalEventSystemHandler, ISRTwoFingerDragBegin, ISRTwoFingerDragEnd, ISRCombineDragBegin, ISRCombineDragMove, ISRCombineDragEnd
	{
		public SRTargetObjectRotateComponentAgent Agent;

		public SRInteractiveData m_cCallBackInfo { get; set; }

		public void SetAgent(ISRPerformance agent)
		{
			// An agent of any other type leaves Agent null.
			Agent = agent as SRTargetObjectRotateComponentAgent;
		}

		public void OnTwoFingerDragBegin(SRVLCustomEventData eventData)
		{
		}

		public void OnTwoFingerDragEnd(SRVLCustomEventData eventData)
		{
		}

		public void OnTwoFingerDragMove(SRVLCustomEventData eventData)
		{
		}

		public void OnCombineDragMove(SRVLCustomEventData eventData)
		{
		}

		public void OnRotate(SRVLCustomEventData eventData, float h, float v, float z)
		{
			// Disabled axes zero their input rather than skipping the call, so the Rotate callback
			// still fires.
			h = ((!Agent.EnableRotateX) ? 0f : h);
			v = ((!Agent.EnableRotateY) ? 0f : v);
			z = ((!Agent.EnableRotateZ) ? 0f : z);
			Vector3 up = Agent.MainInput.CameraGameObject.transform.up;
			Vector3 right = Agent.MainInput.CameraGameObject.transform.right;
			Vector3 forward = Agent.MainInput.CameraGameObject.transform.forward;
			// Horizontal input is negated. With ConversionRatio 1, h = 10 gives a yaw of -10
			// degrees about camera up, and v = 10 gives a pitch of 10 degrees about camera right.
			float yawAngle = (0f - Agent.ConversionRatio) * h;
			float pitchAngle = Agent.ConversionRatio * v;
			float rollAngle = Agent.ConversionRatio * z;
			Quaternion pitch = Quaternion.AngleAxis(pitchAngle, right);
			Quaternion yaw = Quaternion.AngleAxis(yawAngle, up);
			Quaternion roll = Quaternion.AngleAxis(rollAngle, forward);
			Quaternion rotation = Agent.gameobject.transform.rotation;
			// Each quaternion is multiplied on the left, so it acts in world space about the
			// camera axes: pitch first, then yaw, then roll.
			rotation = pitch * rotation;
			rotation = yaw * rotation;
			Agent.gameobject.transform.rotation = roll * rotation;
			// The shared callback data is reset before its type is written, then sent with the
			// event's customButton.
			m_cCallBackInfo.Reset();
			m_cCallBackInfo.m_strType = "Rotate";
			Agent.CallBackInvoke(eventData.customButton, m_cCallBackInfo);
		}

		public void OnBeginRotate(SRVLCustomEventData eventData)
		{
			m_cCallBackInfo.Reset();
			m_cCallBackInfo.m_strType = "StartRotate";
			Agent.CallBackInvoke(eventData.customButton, m_cCallBackInfo);
		}

		public void OnEndRotate(SRVLCustomEventData eventData)
		{
			m_cCallBackInfo.Reset();
			m_cCallBackInfo.m_strType = "EndRotate";
			Agent.CallBackInvoke(eventData.customButton, m_cCallBackInfo);
		}

		public void OnCombineDragBegin(SRVLCustomEventData eventData)
		{
		}

		public void OnCombineDragEnd(SRVLCustomEventData eventData)
		{
		}
	}
}
