namespace RalvoRo.ForceEngine {
	using UnityEngine;

	/// <summary>
	/// Motion contract; each call returns whether the motion request was accepted.
	/// </summary>
	public abstract class MotionComponent : BasePhysicsComponent {
		/// <summary>
		/// 设置一个运动状态
		/// </summary>
		/// <param name="vel">初始速度</param>
		/// <param name="acc">加速度</param>
		/// <returns></returns>
		public abstract bool StartMotion(Vector3 vel, Vector3 acc);

		/// <summary>
		/// 停止这个运动
		/// </summary>
		/// <returns></returns>
		public abstract bool StopMotion();

		/// <summary>
		/// 直接设置eg,然后后续运动状态进行设置
		/// </summary>
		/// <param name="vel"></param>
		/// <param name="acc"></param>
		/// <returns></returns>
		public abstract bool SetMotion(Vector3 vel, Vector3 acc);

		/// <summary>
		/// Takes the same velocity and acceleration pair as StartMotion and SetMotion.
		/// </summary>
		public abstract bool ChangeMotion(Vector3 vel, Vector3 acc);

		/// <summary>
		/// 移动到某一个位置
		/// </summary>
		/// <param name="position"></param>
		/// <returns></returns>
		public abstract bool MoveToPosition(Vector3 position);
	}
}
