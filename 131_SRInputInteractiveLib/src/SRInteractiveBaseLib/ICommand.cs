/*
 * A command contract in which both members take an optional argument that defaults to null.
 */
namespace SRInteractiveBaseLib
{
    public interface ICommand
    {
        void Execute(object o = null);

        bool CanExecute(object o = null);
    }
}
