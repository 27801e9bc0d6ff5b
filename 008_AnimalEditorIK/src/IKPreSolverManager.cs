/*
 * Declares three pre-solver hooks that parallel the solver manager's update, fixed and late
 * passes.
 */
namespace AnimalEditor.IK
{
	public interface IKPreSolverManager
	{
		void PreSolverManagerUpdate();
		void PreSolverManagerFixedUpdate();
		void PreSolverManagerLateUpdate();
	}
}
