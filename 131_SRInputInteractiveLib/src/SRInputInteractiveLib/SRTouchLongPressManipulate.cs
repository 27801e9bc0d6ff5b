/*
 * Touch long-press state machine driven by the agent. Down records the time and position, starts
 * the agent's updates and sends PressDown. Process then runs on each update while the touch is
 * held and sends LongPressNotify once intervalTime has passed. It also ends the press when the
 * touch count, position or drag distance no longer fit. Up and Drag end it too. Each end path
 * sends LongPressEnd only while a press is active, then resets the state and stops the agent's
 * updates.
 */
using Autofac;
using MinoLix;
using MinoLix.VLEventSystems;
using SRInputDeviceLib;
using SRInputEventSystemLib;
using SRInputPerformanceLib;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SRInputInteractiveLib
{
	[RegisterAttribute(typeof(ISRLonePressManipute), "Touch")]
	class SRTouchLongPressManipulate : ISRLonePressManipute, ISRTouchDownHandler, ISRTouchDragHandler, ISRTouchUpHandler, ISREventUpdateHandler
	{
		public SRInteractiveData m_cCallBackInfo { get; set; }

		SRLongPressComponentAgent Agent;
		string customButton = "";
		Vector2 screenPos;

		/// <summary>
		/// isClickDown marks a press in progress, and isLongPress records that the notify was
		/// already sent, so it fires once per press.
		/// </summary>
		bool isClickDown = false;
		bool isLongPress = false;
		float pressTime;

		public void SetAgent(ISRPerformance agent)
		{
			Agent = agent as SRLongPressComponentAgent;
		}

		public void Down(SRVLCustomEventData data)
		{
			isClickDown = true;
			isLongPress = false;
			// Real time since startup is not scaled by Time.timeScale, so pausing the game does
			// not stretch the press timing.
			pressTime = Time.realtimeSinceStartup;

			//callback variable init
			customButton = data.customButton;
			screenPos = data.position;

			//if add continuous update in Process method, it need this function
			Agent.StartUpdate(-1);  // -1 is always update

			//发送按下回调
			m_cCallBackInfo.Reset();
			m_cCallBackInfo.m_strInteractiveType = InteractiveType.LonePress;
			m_cCallBackInfo.m_strType = LongPressStrType.PressDown;
			m_cCallBackInfo.m_v2ScreenPosition = screenPos;
			Agent.CallBackInvoke(customButton, m_cCallBackInfo);
		}

		public void Up(SRVLCustomEventData data)
		{
			// The reset below also runs without an active press, so a stray Up sends no callback.
			if (isClickDown)
			{
				//发送结束回调
				m_cCallBackInfo.Reset();
				m_cCallBackInfo.m_strInteractiveType = InteractiveType.LonePress;
				m_cCallBackInfo.m_strType = LongPressStrType.LongPressEnd;
				m_cCallBackInfo.m_v2ScreenPosition = screenPos;
				Agent.CallBackInvoke(customButton, m_cCallBackInfo);
			}
			isClickDown = false;
			isLongPress = false;
			customButton = "";
			screenPos = Vector2.zero;
			Agent.StopUpdate();
		}

		public void Drag(SRVLCustomEventData data)
		{
			// Any drag the agent reports cancels the long press the same way Up does.
			if (isClickDown)
			{
				//发送结束回调
				m_cCallBackInfo.Reset();
				m_cCallBackInfo.m_strInteractiveType = InteractiveType.LonePress;
				m_cCallBackInfo.m_strType = LongPressStrType.LongPressEnd;
				m_cCallBackInfo.m_v2ScreenPosition = screenPos;
				Agent.CallBackInvoke(customButton, m_cCallBackInfo);
			}
			isClickDown = false;
			isLongPress = false;
			customButton = "";
			screenPos = Vector2.zero;
			Agent.StopUpdate();
		}

		public void Process()
		{
			if (isClickDown)
			{
				if (!isLongPress)
				{
					nowTime = Time.realtimeSinceStartup;
					// Example: with intervalTime 1 and a press at 10.0, a Process at 11.0 sends
					// nothing because the test is strictly greater, and one at 11.2 sends the
					// notify.
					if (nowTime - pressTime >Agent.intervalTime)
					{
						isLongPress = true;
						//发送长按回调
						m_cCallBackInfo.Reset();
						m_cCallBackInfo.m_strInteractiveType = InteractiveType.LonePress;
						m_cCallBackInfo.m_strType = LongPressStrType.LongPressNotify;
						m_cCallBackInfo.m_v2ScreenPosition = screenPos;
						Agent.CallBackInvoke(customButton, m_cCallBackInfo);
					}
				}
				//解决长按过程中Up接不到问题
				//触点数不为1、无位置或手势位移超出了阈值，则结束长按
				if (SRVLInputManager.touchCount != 1 || SRVLInputManager.mousePosition == null ||
					Vector2.Distance(screenPos, (Vector2)SRVLInputManager.mousePosition.Value) > SREventFacade.GestureMgr.GestureDragThreshold)
				{
					//发送结束回调
					m_cCallBackInfo.Reset();
					m_cCallBackInfo.m_strInteractiveType = InteractiveType.LonePress;
					m_cCallBackInfo.m_strType = LongPressStrType.LongPressEnd;
					m_cCallBackInfo.m_v2ScreenPosition = screenPos;
					Agent.CallBackInvoke(customButton, m_cCallBackInfo);
					isClickDown = false;
					isLongPress = false;
					customButton = "";
					screenPos = Vector2.zero;
					Agent.StopUpdate();
				}
			}
		}

		/// <summary>
		/// Scratch value used only by the time test in Process.
		/// </summary>
		float nowTime = 1;

		public void OnTouchUp(SRVLCustomEventData eventData)
		{
		}

		public void OnTouchDown(SRVLCustomEventData eventData)
		{
		}

		public void OnUpdate()
		{			
			
		}

		public void OnTouchDrag(SRVLCustomEventData eventData)
		{
		}

		public void PointerClick(SRVLCustomEventData data)
		{
		}
	}

	/// <summary>
	/// String values placed in m_strType for long-press callbacks; the mouse manipulator uses the
	/// literal "LongPressEnd", which equals LongPressEnd here.
	/// </summary>
	public class LongPressStrType
	{
		public const string PressDown = "PressDown";
		public const string LongPressNotify = "LongPressNotify";
		public const string LongPressEnd = "LongPressEnd";
	}
}
