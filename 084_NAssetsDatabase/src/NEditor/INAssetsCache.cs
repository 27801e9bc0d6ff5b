/*
 * Contract for an asset metadata cache under a root path. It adds files and returns their meta,
 * flagging new entries through a ref bool. It can also update atlases, remove entries, clear, and
 * list all metas.
 */
using NAssetsDatabase.NAssets;

using System.Collections.Generic;

namespace NAssetsDatabase.NEditor
{
    /// <summary>
    /// 资产缓存
    /// </summary>
    public interface INAssetsCache 
    {
        /// <summary>
        /// 缓存主路径
        /// </summary>
        string Root { get; }

        IAssetMeta GetMetax(string absolutePath);


        /// <summary>
        /// 缓存管理器采用单例模式初始化
        /// </summary>
        void InitCache();

        IAssetMeta Add(string assetfile, ref bool flagNew);

        void Update(string file, AssetAtlas atls);

        void Remove(string metafile);

        void Clear();

        List<IAssetMeta> ListAssetMetas { get; }
    }
}
