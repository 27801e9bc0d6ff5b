// Namespaces that files of this part import without using any of their types (DynamicLoader: GUIEngine.Core.GUIObj,
// .GUIUnit, .GUIUtility; GUISceneManager: TransferFramework; RootNode: VLPlatform, ResTransfer.pack; SceneManager:
// Tomato.AgentFramework). A namespace exists only through a type, so each holds this one empty marker and nothing else.
namespace GUIEngine.Core.GUIObj
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}

namespace GUIEngine.Core.GUIUnit
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}

namespace GUIEngine.Core.GUIUtility
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}

namespace TransferFramework
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}

namespace VLPlatform
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}

namespace ResTransfer.pack
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}

namespace Tomato.AgentFramework
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}
