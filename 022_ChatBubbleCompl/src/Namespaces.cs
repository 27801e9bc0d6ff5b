// SimpleBubbleSetting.cs and SeniorExecutiveBubbleSetting.cs import the namespace Resource and use none of its types.
// A namespace exists only through a type, so it holds this one marker.

namespace Resource
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}
