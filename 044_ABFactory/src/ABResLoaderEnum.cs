/*
 * Declares the load states, log levels, bundle kinds and LOD levels used by the loader code;
 * LoadStatus tracks each path in the cache.
 */
namespace ABFactory
{

    internal enum LoadStatus
    {
        Waiting,
        Loading,
        Finished
    }

    internal enum LogType
    {
        NONE,
        WARRNING,
        ERROR
    }

    public enum AssetBundleType
    {
        None,
        Modle,
        UnityScene,
    }

    public enum ABLod
    {
        NONE,
        LOD0,
        LOD1,
        LOD2,
        LOD3,
        LOD4
    }
}
