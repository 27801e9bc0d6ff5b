// Namespaces that files of this part import without using any of their types (ResUploadMgr: JavaHttpClient,
// JavaHttpClient.JsonData, NDRHttpClient.JsonData, Log; QUANONEXRequestInterface: HttpBody, Common.FileProcess;
// CSResUpload: PathMgr, MessageHelper; IUploader and UploadTask: UploadTool; ResourceServer: RestClient.Callback and
// Callback.request). A namespace exists only through a type, so each holds this one empty marker and nothing else.
namespace ResTransfer.HttpClient.JavaHttpClient.JsonData
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}

namespace ResTransfer.HttpClient.NDRHttpClient.JsonData
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}

namespace ResTransfer.Log
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}

namespace HttpBody
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}

namespace ResTransfer.Common.FileProcess
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}

namespace ResTransfer.PathMgr
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}

namespace ResTransfer.MessageHelper
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}

namespace ResTransfer.UploadTool
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}

namespace ResTransfer.HttpClient.RestClient.Callback.request
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}
