/*
 * Maps an AssetInfo to a path inside a per-animal folder tree, whose root is derived from the
 * configuration path, plus a separate fixed folder for shaders. The constructor stores only the
 * shader folder. One of the two path properties must be set before the path methods are used, and
 * setting either one rewrites the other. GetClassifyPath returns the folder for an asset type, and
 * GetAssetPath returns a path inside or below that folder. Other gets the folder itself.
 * IsUploadable reports true for every asset.
 */
using System;
using UnityEngine;

namespace AnimalEditor.Common
{
    public class LocalPathFinder : ILocalPathFinder
    {
        /// <summary>
        /// This holds the configuration path as last set or derived, always with forward slashes.
        /// </summary>
        private string _cfgGuid;
        private string _rootPath;
        private string _sdrPath;
        public string AnimalCfgPath
        {
            get { return _cfgGuid; }
            set
            {
                 // Backslashes become '/' first, so Windows-style input splits the same way; a
                 // null value throws NullReferenceException here.
                 _cfgGuid = value.Replace('\\', '/');

                var paths = _cfgGuid.Split('/');
                // At least three segments are needed so that dropping the last two still leaves a
                // root segment.
                if(paths.Length <3)
                    throw new FormatException(string.Format("配置路径有误: {0}",_cfgGuid));

                // Drops the last two segments. Example: D:\res\cat\cfg\a.animal becomes
                // D:/res/cat/cfg/a.animal, which splits into five segments, so the root is
                // D:/res/cat. A trailing slash counts as an empty segment, so a/b/ gives the root
                // a.
                _rootPath = string.Join("/", paths, 0, paths.Length - 2);
            }
        }

        public string AnimalResRootPath
        {
            get { return _rootPath; }
            set
            {
                _rootPath = value.Replace('\\', '/');
                // The derived configuration path is the fixed folder name 角色配置文件 under the root;
                // for example, root D:/res/cat gives D:/res/cat/角色配置文件.
                _cfgGuid = string.Format("{0}/角色配置文件", _rootPath);
            }
        }

        /// <summary>
        /// Until AnimalCfgPath or AnimalResRootPath is set, _rootPath is null, and string.Format
        /// renders it as empty, so the AnimalResourceConfig path comes out as
        /// /AnimalResourceConfig.arc.
        /// </summary>
        public LocalPathFinder(string shaderPath)
        {
            _sdrPath = shaderPath;
        }

        //通过AssetInfo信息生成资源分类目录, 再根据资源名和后缀名生成配置文件路径
        public string GetClassifyPath(AssetInfo assetInfo)
        {
            // Types that share a folder are grouped. Dmap, Texture2D, TextureNormal, BinTexture
            // and MaterialConfig all use 贴图, the three animation types use 动作, and
            // PopulationConfig and FormationConfig use 族群. Skeleton adds Platform as a subfolder,
            // and Skin, SkinConfig, SlotItem and SlotItemConfig add Part.
            switch (assetInfo.AssetType)
            {
                case AnimalAssetType.AnimalResourceConfig:
                    return string.Format("{0}", _rootPath);
                case AnimalAssetType.Skeleton:
                    return string.Format("{0}/骨架文件/{1}", _rootPath, assetInfo.Platform);
                case AnimalAssetType.SkeletonConfig:
                    return string.Format("{0}/骨架配置文件", _rootPath);
                case AnimalAssetType.Dmap:
                case AnimalAssetType.Texture2D:
                case AnimalAssetType.TextureNormal:
                    return string.Format("{0}/贴图", _rootPath);
                case AnimalAssetType.DmapAssetbundle:
                case AnimalAssetType.TextureAssetbundle:
                    return string.Format("{0}/贴图包", _rootPath);
                case AnimalAssetType.DmapSOAssetbundle:
                    return string.Format("{0}/Dmap", _rootPath);
                case AnimalAssetType.Skin:
                    return string.Format("{0}/蒙皮/{1}", _rootPath, assetInfo.Part);
                case AnimalAssetType.SkinConfig:
                    return string.Format("{0}/蒙皮/{1}", _rootPath, assetInfo.Part);
                case AnimalAssetType.AnimationClip:
                    return string.Format("{0}/动作", _rootPath);
                case AnimalAssetType.AnimationClipArray:
                    return string.Format("{0}/动作", _rootPath);
                case AnimalAssetType.AnimationStateMachineConfig:
                    return string.Format("{0}/动作", _rootPath);
                case AnimalAssetType.BinTexture:
                    return string.Format("{0}/贴图", _rootPath);
                case AnimalAssetType.MaterialConfig:
                    return string.Format("{0}/贴图", _rootPath);
                case AnimalAssetType.SlotItem:
                case AnimalAssetType.SlotItemConfig:
                    return string.Format("{0}/插槽/{1}", _rootPath, assetInfo.Part);
                case AnimalAssetType.AnimalAudioClip:
                    return string.Format("{0}/音频", _rootPath);
                case AnimalAssetType.DecalConfig:
                    return string.Format("{0}/贴花", _rootPath);
                case AnimalAssetType.Shader:
                    return string.Format("{0}", _sdrPath);
                case AnimalAssetType.PopulationConfig:
                    return string.Format("{0}/族群", _rootPath);
                case AnimalAssetType.FormationConfig:
                    return string.Format("{0}/族群", _rootPath);
                case AnimalAssetType.Other:
                default:
                    // Other and unlisted types fall back to the root itself, which is still null
                    // if no path has been set.
                    return _rootPath;
            }
        }

        public string GetAssetPath(AssetInfo assetInfo)
        {
            // Bundles nest as <folder>/<Guid>/<Platform>/<Guid>.assetbundle. Example: root
            // D:/res/cat, Part body, Guid g1 and Platform p give
            // D:/res/cat/蒙皮/body/g1/p/g1.assetbundle for a Skin.
            switch (assetInfo.AssetType)
            {
                case AnimalAssetType.AnimalResourceConfig:
                    // The file name is fixed, so one resource config sits directly in the root,
                    // whatever the Guid.
                    return string.Format("{0}/AnimalResourceConfig.arc", _rootPath);
                case AnimalAssetType.Skeleton:
                    return string.Format("{0}/骨架文件/{1}/{2}.assetbundle", _rootPath, assetInfo.Platform, assetInfo.Guid);
                case AnimalAssetType.SkeletonConfig:
                    return string.Format("{0}/骨架配置文件/{1}.xml", _rootPath, assetInfo.Guid);
                case AnimalAssetType.Dmap:
                case AnimalAssetType.Texture2D:
                case AnimalAssetType.TextureNormal:
                    return string.Format("{0}/贴图/{1}", _rootPath, assetInfo.Guid);
                case AnimalAssetType.DmapAssetbundle:
                case AnimalAssetType.TextureAssetbundle:
                    return string.Format("{0}/贴图包/{1}/{2}/{3}.assetbundle", _rootPath, assetInfo.Guid, assetInfo.Platform, assetInfo.Guid);
                case AnimalAssetType.DmapSOAssetbundle:
                    return string.Format("{0}/Dmap/{1}/{2}/{3}.assetbundle", _rootPath, assetInfo.Guid,assetInfo.Platform, assetInfo.Guid);
                case AnimalAssetType.Skin:
                    return string.Format("{0}/蒙皮/{1}/{2}/{3}/{4}.assetbundle", _rootPath, assetInfo.Part, assetInfo.Guid, assetInfo.Platform, assetInfo.Guid);
                case AnimalAssetType.SkinConfig:
                    // The file name is fixed, so each Part and Guid pair maps to a single
                    // DynamicBoneConfig.xml.
                    return string.Format("{0}/蒙皮/{1}/{2}/DynamicBoneConfig.xml", _rootPath, assetInfo.Part, assetInfo.Guid);
                case AnimalAssetType.AnimationClip:
                case AnimalAssetType.AnimationClipArray:
                    return string.Format("{0}/动作/{1}/{2}/{3}.assetbundle", _rootPath, assetInfo.Guid, assetInfo.Platform, assetInfo.Guid);
                case AnimalAssetType.AnimationStateMachineConfig:
                    return string.Format("{0}/动作/{1}.xml", _rootPath, assetInfo.Guid);
                case AnimalAssetType.BinTexture:
                    return string.Format("{0}/贴图/{1}", _rootPath, assetInfo.Guid);
                case AnimalAssetType.MaterialConfig:
                    return string.Format("{0}/贴图/{1}.xml", _rootPath, assetInfo.Guid);
                case AnimalAssetType.SlotItem:
                    return string.Format("{0}/插槽/{1}/{2}/{3}/{4}.assetbundle", _rootPath, assetInfo.Part, assetInfo.Guid, assetInfo.Platform, assetInfo.Guid);
                case AnimalAssetType.SlotItemConfig:
                    // Ignores Guid, giving one SlotItemConfig.xml per Part folder.
                    return string.Format("{0}/插槽/{1}/SlotItemConfig.xml", _rootPath, assetInfo.Part);
                case AnimalAssetType.AnimalAudioClip:
                    return string.Format("{0}/音频/{1}", _rootPath, assetInfo.Guid);
                case AnimalAssetType.DecalConfig:
                    return string.Format("{0}/贴花/{1}.xml", _rootPath, assetInfo.Guid);
                case AnimalAssetType.Shader:
                    return string.Format("{0}/{1}/{2}/{3}.assetbundle", _sdrPath, assetInfo.Guid, assetInfo.Platform, assetInfo.Guid);
                case AnimalAssetType.PopulationConfig:
                    // Part is a subfolder under the 族群 folder GetClassifyPath returns.
                    return string.Format("{0}/族群/{1}/{2}.xml", _rootPath, assetInfo.Part, assetInfo.Guid);
                case AnimalAssetType.FormationConfig:
                    // Ignores both Guid and Part, unlike PopulationConfig in the same 族群 folder.
                    return string.Format("{0}/族群/FormationConfig.xml", _rootPath);
                case AnimalAssetType.Other:
                default:
                    return string.Format("{0}", _rootPath);
            }
        }

        /// <summary>
        /// Returns true here, while CommonFinder returns false.
        /// </summary>
        public bool IsUploadable(AssetInfo assetInfo)
        {
            return true;
        }
    }
}
