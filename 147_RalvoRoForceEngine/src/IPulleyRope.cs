/*
 * Contract for a pulley rope that exposes its id and radius and manages its mesh.
 */
namespace RalvoRo.ForceEngine
{
	public interface IPulleyRope
	{
		string Id { get; }
		//变换后的半径
		float Radius { get; }
		//更新mesh信息
		void UpdateRopeMesh();
		//销毁关联的mesh
		void DestroyRopeMesh();
	}
}
