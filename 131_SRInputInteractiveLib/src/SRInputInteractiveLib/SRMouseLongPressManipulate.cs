/*
 * Mouse variant of the long-press manipulator, in which only the pointer click path does anything.
 * A click whose custom button is "mastercontrol1" sends a LongPressEnd callback through the agent.
 * Down, Drag, Up and Process are empty.
 */
using Autofac;
using MinoLix;
using MinoLix.VLEventSystems;
using SRInputDeviceLib;
using SRInputEventSystemLib;
using SRInputPerformanceLib;
using UnityEngine;

namespace SRInputInteractiveLib
{
	[RegisterAttribute(typeof(ISRLonePressManipute), "Mouse")]
	class SRMouseLongPressManipulate : ISRLonePressManipute, ISRVLPointerClickHandler
	{
		public SRInteractiveData m_cCallBackInfo { get; set; }

		SRLongPressComponentAgent Agent;
		string customButton = "";
		Vector2 screenPos;

		public void SetAgent(ISRPerformance agent)
		{
			Agent = agent as SRLongPressComponentAgent;
		}

		public void Down(SRVLCustomEventData data)
		{

		}

		public void Drag(SRVLCustomEventData data)
		{
			
		}

		public void Up(SRVLCustomEventData data)
		{
			
		}

		public void Process()
		{
			
		}

		/// <summary>
		/// The agent calls this only because the class implements ISRVLPointerClickHandler; clicks
		/// from other buttons send nothing.
		/// </summary>
		public void PointerClick(SRVLCustomEventData data)
		{
			if (data.customButton == "mastercontrol1")
			{
				//发送结束回调
				m_cCallBackInfo.Reset();
				m_cCallBackInfo.m_strInteractiveType = InteractiveType.LonePress;
				m_cCallBackInfo.m_strType = "LongPressEnd";
				m_cCallBackInfo.m_v2ScreenPosition = screenPos;
				Agent.CallBackInvoke(data.customButton, m_cCallBackInfo);
			}

		}

		public void OnPointerClick(SRVLCustomEventData data)
		{

		}
	}
}
