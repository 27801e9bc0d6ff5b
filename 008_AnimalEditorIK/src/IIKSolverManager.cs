/*
 * Declares three parameterless hooks for the update, fixed-update and late-update passes.
 */
namespace AnimalEditor.IK
{
	public interface IIKSolverManager
	{
		void SolverManagerUpdate();
		void SolverManagerFixedUpdate();
		void SolverManagerLateUpdate();
	}
}
