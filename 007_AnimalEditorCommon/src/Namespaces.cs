// Namespaces the part's files import and take nothing from (the IK core library and the game
// resource layer of the editor); one empty marker each, so the imports resolve.
namespace CommonIk.Core
{
    internal static class NamespaceMarker { }
}

namespace AnimalEditor.GameResources
{
    internal static class NamespaceMarker { }
}
