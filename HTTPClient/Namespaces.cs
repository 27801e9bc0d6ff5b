// Company library HTTPClient: two of its namespaces are imported by parts that use none of their types
// (HTTPClient.Authority by 110's HttpClientAdapt, HTTPClient.Entity by 107's Api interfaces). A namespace exists
// only through a type, so each holds this one empty marker and nothing else.
namespace HTTPClient.Authority
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}

namespace HTTPClient.Entity
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}
