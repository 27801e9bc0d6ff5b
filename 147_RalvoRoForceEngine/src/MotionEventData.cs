/*
 * Defines the axis choices, the three ways a rope can be routed around a pulley, and an event
 * payload that pairs a ForceObject with an event type string and a velocity.
 */
using UnityEngine;

namespace RalvoRo.ForceEngine
{
	public enum MoveOrRotateAxis
	{
		X_Axis,
		Y_Axis,
		Z_Axis,
		Free_Axis,
	}

	/// <summary>
	/// 绳子类型枚举
	/// </summary>
	public enum RopeLineType
	{
		StraightLine,					//直线型：两端直接和物体相连的直线绳子连接方式，可用于栓住气球、沙包、桌子小车等	
		SHemiSphere,					//南半球型：绳子从下方绕滑轮的连接方式。可用于栓住托盘，使显示托盘的实际运动方向和计算方向一致
		NHemiSphere						//北半球型：绳子从上方绕滑轮，在滑轮处弯一下，最后和物体连接。可用于栓住重物，使重物实际运动方向和计算方向一致	
	}

	public struct MotionEventData
	{
		public ForceObject Self;
		public string EventType;
		public Vector3 Velocity;
	}
}
