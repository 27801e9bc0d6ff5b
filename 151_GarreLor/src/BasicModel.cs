using System.Collections.Generic;

namespace GarreLor
{
    /// <summary>
    /// A local file put into the cache as a resource (073's scene packer): its path, the level and style
    /// it is kept at, and the category it is found by (e.g. "CONFIG_FILE", as scenes are fetched).
    /// </summary>
    public class BasicModel
    {
        public BasicModel(string localPath, LODValue lod, ResStyle style, string lanbeTecCategory)
        {
            LocalPath = localPath;
            Lod = lod;
            Style = style;
            LanbeTecCategory = lanbeTecCategory;
        }

        public string LocalPath { get; set; }
        public LODValue Lod { get; set; }
        public ResStyle Style { get; set; }
        public string LanbeTecCategory { get; set; }
    }

    /// <summary>The new resource id of each cached model, or an error message.</summary>
    public delegate void AddLocalResourcesByModelFinish(Dictionary<string, BasicModel> dicFiles, string errMsg);

    /// <summary>Folders of the cache that GetCachePath names.</summary>
    public enum CachePath
    {
        // Files written for a while (073 writes a scene there before uploading it).
        TEMPORARY,
        // The cache root, where downloaded and local resources are kept.
        SERVER_OR_LOCAL_CACHE,
    }
}
