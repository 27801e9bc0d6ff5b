namespace ResClassify.Scripts.View.Comm
{
    /// <summary>
    /// The view helpers of this namespace are not in the tree; ResClassifyData imports the namespace and uses none of
    /// them. A namespace exists only through a type, so it holds this empty marker.
    /// </summary>
    public static class NamespaceMarker { }
}
