/*
 * Declares a mode contract with paired Enter and Exit transitions.
 */
namespace MeldeLor.UI
{
    public interface IPlayMode
    {
        void Enter();
        void Exit();
    }
}
