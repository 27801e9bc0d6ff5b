using Autofac;
using Newtonsoft.Json;
using UnityEngine;

namespace NAssetsDatabase.NAssets
{
    /// <summary>
    /// 资产Meta文件
    /// </summary>
    [Register]
    public class AssetMeta : IAssetMeta
    {
        /// <summary>
        /// 标识
        /// </summary>
        public string Identifier
        {
            get; set;
        } = "";

        /// <summary>
        /// 版本号
        /// </summary>
        public string Version
        {
            get; set;
        } = "V.1.0.0";

        /// <summary>
        /// Path and AbsolutePath are not serialized. A loaded meta rebuilds AbsolutePath from
        /// RelactivePath and the cache root.
        /// </summary>
        [JsonIgnore]
        /// <summary>
        /// 路径
        /// </summary>
        public string Path
        {
            get; set;
        }

        /// <summary>
        /// 相对路径
        /// </summary>
        public string RelactivePath
        {
            // Relative to the cache root, without a leading separator.
            get;
            set;
        }

        [JsonIgnore]
        /// <summary>
        /// 绝对路径
        /// </summary>
        public string AbsolutePath
        {
            get;
            set;
        }

        /// <summary>
        /// 资产资源
        /// </summary>
        public AssetResource Asset
        {
            get; set;
        }

    }
}
