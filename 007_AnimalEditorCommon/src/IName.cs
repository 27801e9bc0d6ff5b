/*
 * Contract for anything that exposes a read-only name.
 */
namespace AnimalEditor.Common
{
    public interface IName
    {
        string Name { get; }
    }
}
