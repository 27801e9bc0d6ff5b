// 140's SceneNodeAssetsFinder imports Tomato.Cores and Tomato.Extensions, QuanonexImageFactory Tomato.Extensions and
// UIDump Tomato.Editor; none of them calls a type there (nor does any other file in the tree). A namespace exists only
// through a type, so each holds this one empty marker.

namespace Tomato.Cores
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}

namespace Tomato.Editor
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}

namespace Tomato.Extensions
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}
