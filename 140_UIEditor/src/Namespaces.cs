// CustomConverterBase and LitJsonSerializer import Common.File.Serializer (TextStorage Common.File), LitJsonSerializer
// JsonMap.Converter (which 080 does not hold) and Sketchpad UI.Component.Utils; none calls a type there (nor does any
// other file in the tree). A namespace exists only through a type, so each holds this one empty marker.

namespace Common.File.Serializer
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}

namespace JsonMap.Converter
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}

namespace UI.Component.Utils
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}
