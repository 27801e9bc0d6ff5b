using Autofac;

namespace Examples
{
    /// <summary>The UI resources the designer shell hands the control factories that ask for them (064, 153).</summary>
    [Register(Singleton = true)]
    internal class DesignerResources : MeldeLor.UI.IResources
    {
    }
}
