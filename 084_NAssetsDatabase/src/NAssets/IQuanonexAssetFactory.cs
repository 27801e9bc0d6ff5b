namespace NAssetsDatabase.NAssets
{
    /// <summary>
    /// QUANONEX Asset Resource Factory
    /// </summary>
    public interface IQuanonexAssetFactory
    {
        /// <summary>
        /// Hands the loaded resource to the handler, not as a return value.
        /// </summary>
        void Load(IAssetDescription description, System.Action<IAssetResource> handler);
    }
}
