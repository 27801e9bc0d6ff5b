// Namespaces that SequenceMasterMain.cs imports without using any of their types (RF, NS_CustomLogicEditBlockEntity).
// A namespace exists only through a type, so each holds this one empty marker and nothing else.
namespace RF
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}

namespace NS_CustomLogicEditBlockEntity
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}
