// 001's MediaPlayerController.cs and VideoPlayerService.cs import the top-level namespace Common and use none of its
// types (their Common.Task is PriviZo.Common's). A namespace exists only through a type, so it holds this one marker.

namespace Common
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}
