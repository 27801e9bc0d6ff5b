/*
 * Describes a movable tray hung from a pulley, exposing its total mass, movement delta and handle
 * transform, plus the rope's tangent point on it.
 */
namespace RalvoRo.ForceEngine
{
	public interface ITray : IMove
	{
		float TotalMass { get; set; }
		float MoveDistanceDelta { get; }
		UnityEngine.Transform HandleTransform { get; set; }
		IPulley ConnectPulley { get; set; }
		/// <summary>
		/// 设置绳子在盘子上的切点坐标
		/// </summary>
		/// <param name="trans">切线点</param>
		/// <param name="point">切点坐标，世界坐标</param>
		void SetTanPoint(UnityEngine.Transform trans, UnityEngine.Vector3 point);
		void UpdateLastDis();
	}
}
