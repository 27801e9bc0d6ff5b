namespace MeldeLor.UI
{
    /// <summary>
    /// The UI resources the host hands the control factories (064's and 153's take it in their constructors and
    /// read nothing from it yet).
    /// </summary>
    public interface IResources
    {
    }
}
