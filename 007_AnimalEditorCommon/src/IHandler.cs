/*
 * Contract for any object that does its work in one Process call.
 */
namespace AnimalEditor.Common
{
    public interface IHandler
    {
        void Process();
    }
}
