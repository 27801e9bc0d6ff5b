// 140's Sketchpad imports UICommon.Serialize and SceneNodeAssetsFinder UICommon.Temporary; neither calls a type there
// (nor does any other file in the tree). A namespace exists only through a type, so each holds this one empty marker.

namespace UICommon.Serialize
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}

namespace UICommon.Temporary
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}
