// Company libraries whose namespaces 081's LoginBehaviour imports but uses no type of (AuthorizationModule, TJC.Json; its
// signing is VLAuthorization's, its JSON LitJson's and Newtonsoft's). A namespace exists only through a type, so each holds
// this one empty marker and nothing else.
namespace AuthorizationModule
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}

namespace TJC.Json
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}
