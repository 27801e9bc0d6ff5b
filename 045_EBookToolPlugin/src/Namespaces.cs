// Namespaces 045's files import and use nothing of: one empty marker a namespace.
namespace Tomato.Res { internal static class NamespaceMarker { } }
namespace NDCore { internal static class NamespaceMarker { } }
namespace WingMode { internal static class NamespaceMarker { } }
