// 080's AssetSpriteBlockMap and AssetSpriteFourBlockMap import Common.UGUIExpand and use none of its types (nor does
// any other file in the tree). A namespace exists only through a type, so it holds this one empty marker.

namespace Common.UGUIExpand
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}
