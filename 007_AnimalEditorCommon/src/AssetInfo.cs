/*
 * Describes an animal asset by type, GUID, platform and part. Constructor overloads fill omitted
 * values with defaults: GUID null, platform "windows", part empty. AssetType and Part are fixed
 * after construction, while Guid and Platform stay writable. CloneByPlatform copies every value
 * except the platform.
 */
using System;
using AnimalEditor.GameResources;

namespace AnimalEditor.Common
{
    public class AssetInfo
    {
        public AnimalAssetType AssetType { get; private set; }
        public string Guid { get; set; }
        public string Platform { get; set; }
        public string Part { get; private set; }

        public AssetInfo(AnimalAssetType assetType)
        {
            AssetType = assetType;
            Guid = null;
            Platform = "windows";
            Part = "";
        }

        public AssetInfo(AnimalAssetType assetType, string guid)
        {
            AssetType = assetType;
            Guid = guid;
            Platform = "windows";
            Part = "";
        }

        public AssetInfo(AnimalAssetType assetType, string guid, string platform)
        {
            AssetType = assetType;
            Guid = guid;
            Platform = platform;
            Part = "";
        }

        public AssetInfo(AnimalAssetType assetType, string guid, string platform, string part)
        {
            AssetType = assetType;
            Guid = guid;
            Platform = platform;
            Part = part;
        }

        public AssetInfo CloneByPlatform(string platform)
        {
            // Produces a new instance, so the original keeps its platform.
            return new AssetInfo(AssetType, Guid, platform, Part);
        }
    }
}
