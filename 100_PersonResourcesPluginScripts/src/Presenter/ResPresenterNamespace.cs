// FrontCategoryPresenter imports PersonResourcesPlugin.Scripts.ResPresenter and uses none of its types; no file declares
// it. A namespace exists only through a type, so it holds this one empty marker.

namespace PersonResourcesPlugin.Scripts.ResPresenter
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    internal static class NamespaceMarker { }
}
