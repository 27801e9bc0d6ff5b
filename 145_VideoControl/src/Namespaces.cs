// Namespaces that files of this part import without using any of their types (VideoControl, VideoInfo:
// Common._3dpControl.Interface; VideoControl: NAssetsDatabase.Delayers); nothing in the tree holds them. A namespace
// exists only through a type, so each holds this one empty marker and nothing else.
namespace Common._3dpControl.Interface
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    internal static class NamespaceMarker { }
}

namespace NAssetsDatabase.Delayers
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    internal static class NamespaceMarker { }
}
