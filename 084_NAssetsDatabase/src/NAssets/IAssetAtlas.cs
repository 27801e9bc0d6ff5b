namespace NAssetsDatabase.NAssets
{
    /// <summary>
    /// Atlas data of an asset (size, nine-slice border, pivot) that the sprite is built with; AssetAtlas holds it.
    /// </summary>
    public interface IAssetAtlas
    {
    }
}
