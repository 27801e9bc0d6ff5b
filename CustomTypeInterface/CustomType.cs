// Namespace that 017's and 097's files import without using any of its types. A namespace exists only
// through a type, so it holds this one empty marker and nothing else.
namespace CustomType
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}
