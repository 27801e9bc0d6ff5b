namespace NAssetsDatabase
{
    /// <summary>
    /// Loading state of an asset bundle.
    /// </summary>
    public enum AssetBundleState
    {
        /// <summary>
        /// Default value: no loading has started.
        /// </summary>
        None = 0,

        Loading = 1,

        Loaded = 2,
    }
}
