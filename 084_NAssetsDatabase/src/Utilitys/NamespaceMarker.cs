// 140's NAssetStandardResources imports NAssetsDatabase.Utilitys and calls no type there (nor does any other file in
// the tree). A namespace exists only through a type, so it holds this one empty marker.

namespace NAssetsDatabase.Utilitys
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}
