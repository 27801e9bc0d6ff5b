/*
 * Maps an AssetInfo to a file path in a flat layout. Every non-shader asset sits directly in the
 * asset folder, named by its Guid plus an extension chosen from its AssetType, while shaders go
 * under the shader folder. Both folders are fixed by the constructor. The two path properties only
 * store and return one shared root string, which none of the path methods read. IsUploadable
 * reports false for every asset.
 */
namespace AnimalEditor.Common
{
    public class CommonFinder : ILocalPathFinder
    {
        private string _sdrPath;    
        private string _astPath;
        private string _rootPath;

        public CommonFinder(string assetPath, string shaderPath)
        {
            _astPath = assetPath; _sdrPath = shaderPath;
        }

        /// <summary>
        /// AnimalCfgPath and AnimalResRootPath share _rootPath, so setting either one changes what
        /// the other returns.
        /// </summary>
        public string AnimalCfgPath
        {
            get { return _rootPath; }
            set{ _rootPath = value;}
        }

        public string AnimalResRootPath
        {
            get { return _rootPath; }
            set { _rootPath = value; }
        }


        /// <summary>
        /// Ignores assetInfo: every asset type gets the same classify folder, the asset folder
        /// passed to the constructor.
        /// </summary>
        public string GetClassifyPath(AssetInfo assetInfo)
        {
            return string.Format("{0}", _astPath);
        }

        /// <summary>
        /// Example: with asset folder A and Guid g, a SkinConfig resolves to A/g.xml, a Texture2D
        /// to A/g with no extension, and a Skin or any unlisted type to A/g.assetbundle.
        /// </summary>
        public string GetAssetPath(AssetInfo assetInfo)
        {
            switch (assetInfo.AssetType)
            {
                case AnimalAssetType.AnimalResourceConfig:
                    return string.Format("{0}/{1}.arc", _astPath, assetInfo.Guid);
                case AnimalAssetType.AnmialConfig:
                    return string.Format("{0}/{1}.animal", _astPath, assetInfo.Guid);
                case AnimalAssetType.SkeletonConfig:
                case AnimalAssetType.MaterialConfig:
                case AnimalAssetType.SkinConfig:
                case AnimalAssetType.AnimationStateMachineConfig:
                case AnimalAssetType.SlotItemConfig:
                case AnimalAssetType.DecalConfig:
                case AnimalAssetType.PopulationConfig:
                case AnimalAssetType.FormationConfig:
                    return string.Format("{0}/{1}.xml", _astPath, assetInfo.Guid);
                case AnimalAssetType.Dmap:
                case AnimalAssetType.Texture2D:
                case AnimalAssetType.TextureNormal:
                case AnimalAssetType.BinTexture:
                    return string.Format("{0}/{1}", _astPath, assetInfo.Guid);
                case AnimalAssetType.Shader:
                    // Shader bundles nest as <shader folder>/<Guid>/<Platform>/<Guid>.assetbundle,
                    // the only case here that uses Platform.
                    return string.Format("{0}/{1}/{2}/{3}.assetbundle", _sdrPath, assetInfo.Guid, assetInfo.Platform, assetInfo.Guid);
                case AnimalAssetType.Skeleton:
                case AnimalAssetType.DmapAssetbundle:
                case AnimalAssetType.DmapSOAssetbundle:
                case AnimalAssetType.TextureAssetbundle:
                case AnimalAssetType.Skin:
                case AnimalAssetType.AnimationClip:
                case AnimalAssetType.AnimationClipArray:
                case AnimalAssetType.SlotItem:
                case AnimalAssetType.AnmialResourcePreview:
                case AnimalAssetType.AnmialPreview:
                case AnimalAssetType.AnimalAudioClip:
                case AnimalAssetType.ModelConfig:
                case AnimalAssetType.ModelRollback:
                case AnimalAssetType.Other:
                default:
                    return string.Format("{0}/{1}.assetbundle", _astPath, assetInfo.Guid);
            }
        }

        public bool IsUploadable(AssetInfo assetInfo)
        {
            return false;
        }
    }
}
