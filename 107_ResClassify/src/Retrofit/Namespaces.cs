// Stand-in for the Retrofit-for-Unity library (partial local copy in this folder): namespaces that files of the tree
// import without using any of their types (Retrofit.Http and Retrofit.HttpRestService in 107, Retrofit.Converters in
// 150, Retrofit.Attributes and Retrofit.ObjectMapperAdapter in 110) exist only through a type, so each holds one empty
// marker. Retrofit.Utils.Result is named by an alias in 110's ResBestHttpImpl and used nowhere.
namespace Retrofit.Http
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}

namespace Retrofit.HttpRestService
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}

namespace Retrofit.Converters
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}

namespace Retrofit.Attributes
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}

namespace Retrofit.ObjectMapperAdapter
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}

namespace Retrofit.Utils
{
    /// <summary>Named by an alias in 110 (using Result = Retrofit.Utils.Result); nothing calls into it.</summary>
    public static class Result { }
}
