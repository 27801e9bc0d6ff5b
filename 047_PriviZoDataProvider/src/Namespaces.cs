// 001_PriviZo imports the data provider's namespaces PriviZo.DataProvider (ItemDataVideo.cs, ItemVideo.cs),
// PriviZo.DataProvider.Interface (AudioPlayerView.cs) and the top-level DataProvider (MediaPlayerController.cs,
// VideoPlayerService.cs) and uses none of their types. A namespace exists only through a type, so each holds this one
// marker.

namespace PriviZo.DataProvider
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}

namespace PriviZo.DataProvider.Interface
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}

namespace DataProvider
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}
