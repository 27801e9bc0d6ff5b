/*
 * Contract for a state with enter, per-step process and exit hooks.
 */
namespace EBookPlugin.EBookState
{
    public interface IState
    {
        bool EnterState();

        void Process();

        bool ExitState();
    }
}
