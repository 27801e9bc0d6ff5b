namespace NAssetsDatabase.NAssets
{
    /// <summary>
    /// The asset factory of the NDR service: IQuanonexAssetFactory under the name AssetDatabase and NdrAssetFactory use.
    /// </summary>
    public interface INdrAssetFactory : IQuanonexAssetFactory
    {
    }
}
