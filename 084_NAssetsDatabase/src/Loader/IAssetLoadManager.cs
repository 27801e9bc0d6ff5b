namespace NAssetsDatabase.Loader
{
    /// <summary>
    /// Manager
    /// </summary>
    public interface IAssetLoadManager
    {
        /// <summary>
        /// Strategy Pattern Loader
        /// </summary>
        IAssetLoader GetLoader<T>(string identifier) where T : new();
        
        /// <summary>
        /// Drops the loader kept for an identifier; NAsset calls this after every load.
        /// </summary>
        void RemoveLoader(string identifier);

        /// <summary>
        /// Number of loaders currently kept.
        /// </summary>
        int Count { get; }
        
        void AbortAll();
    }
}
