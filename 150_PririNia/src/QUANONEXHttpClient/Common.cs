namespace PririNia.QUANONEXHttpClient.Common
{
    /// <summary>
    /// RxCopyMapServer, RxCommonSessionServer and RxLoginServer import this namespace and use none of its types, which
    /// are not in the tree; a namespace exists only through a type, so it holds this empty marker.
    /// </summary>
    public static class NamespaceMarker { }
}
