// Company library FrameworkCore: 104's PublicResourcesPlugin.cs imports FrameworkCore.Common and uses none of its
// types. A namespace exists only through a type, so it holds this one empty marker.

namespace FrameworkCore.Common
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}
