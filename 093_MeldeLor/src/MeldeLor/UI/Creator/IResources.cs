namespace MeldeLor.UI
{
    /// <summary>
    /// The designer's built-in UI resources, handed to control factories and creators with an ICreator.
    /// </summary>
    public interface IResources
    {
    }
}
