/*
 * Contract that maps asset info to local paths, holds two root paths, and decides uploadability.
 */
namespace AnimalEditor.Common
{
    public interface ILocalPathFinder
    {
        string GetClassifyPath(AssetInfo assetInfo);
        string GetAssetPath(AssetInfo assetInfo);
        string AnimalCfgPath { get; set; }
        string AnimalResRootPath { get; set; }
        bool IsUploadable(AssetInfo assetInfo);
    }
}
