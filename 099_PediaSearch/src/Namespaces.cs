// Namespaces 099's files import and use nothing of: one empty marker a namespace.
namespace ND.Plugins.Kit { internal static class NamespaceMarker { } }
