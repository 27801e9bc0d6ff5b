using UnityEngine;


namespace PlayerShellCommon.OperateControl
{
	/// <summary>
	/// Media playback control: volume from 0 to 1, and state 0 for pause, 1 for play.
	/// </summary>
	public interface IOperateControlMeida
	{
		/// <summary>
		/// 音量 音量控制 0.0f--1.0f之间数据
		/// </summary>
		/// <param name="volume"></param>
		void VolumeControl(float volume);

		/// <summary>
		/// 状态控制 0代表暂停  1代表播放
		/// </summary>
		/// <param name="state"></param>
		void StateControl(int state);

		/// <summary>
		/// 进度控制
		/// </summary>
		/// <param name="time"></param>
		void ProgressControl(float time);
	}
	/// <summary>
	/// 操作目标
	/// </summary>
	public interface IOperateControlTarget
	{
		/// <summary>
		/// 目标的旋转操作
		/// </summary>
		void RotationTarget(Vector3 rot);
	}
	/// <summary>
	/// 相机的操作
	/// </summary>
	public interface IOperateControlCamera
	{
		/// <summary>
		/// 相机的旋转
		/// </summary>
		void Roation(Vector3 rot);
		/// <summary>
		/// 相机的手势操作旋转
		/// </summary>
		void GestureRoation(Vector3 rot);
		/// <summary>
		/// 相机焦距调整
		/// </summary>
		/// <param name="pinch"></param>
		void GesturePinch(Vector3 pinch);
	}
}
