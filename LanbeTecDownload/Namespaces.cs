// Company library LanbeTecDownload: 151's GarreLorAPI.cs imports LanbeTecDownload.Request and uses none of their
// types (nor does any other file in the tree). A namespace exists only through a type, so each holds this one empty
// marker and nothing else.

namespace LanbeTecDownload.Request
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}
