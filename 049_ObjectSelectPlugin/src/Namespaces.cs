// ObjectDataMgr imports CommonEnumDefine and ConvertToResult and calls no type there (the book format it takes is
// 029's EBookFormat, which 010 hands it). A namespace exists only through a type, so each holds this one empty marker.

namespace CommonEnumDefine
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    internal static class NamespaceMarker { }
}

namespace ConvertToResult
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    internal static class NamespaceMarker { }
}
