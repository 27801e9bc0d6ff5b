// Company library VLAsyncTask: 151's GarreLorAPI.cs imports VLAsyncTask, VLAsyncTask.Downloader, VLAsyncTask.Fetcher,
// VLAsyncTask.RunnerQueue, VLAsyncTask.Request and uses none of their types (nor does any other file in the tree). A
// namespace exists only through a type, so each holds this one empty marker and nothing else.

namespace VLAsyncTask
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}

namespace VLAsyncTask.Downloader
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}

namespace VLAsyncTask.Fetcher
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}

namespace VLAsyncTask.RunnerQueue
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}

namespace VLAsyncTask.Request
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}
