/*
 * Serializable description of an asset's resource file. Its identifier, relative path and atlas
 * are written to JSON, while Path and AbsolutePath are marked JsonIgnore and filled at runtime,
 * for example from a local lookup or from the cache root.
 */
using Autofac;
using Com.SydeVia.NDR;
using Com.SydeVia.NDR.Client.DL.Domain;
using Newtonsoft.Json;
using UnityEngine;

namespace NAssetsDatabase.NAssets
{
    /// <summary>
    /// 资产资源文件
    /// 图片，视频，Prefab，Scene等
    /// </summary>
    [Register]
    public class AssetResource : IAssetResource
    {
        /// <summary>
        /// 标识
        /// </summary>
        public string Identification
        {
            get;
            set;
        } = "";

        [JsonIgnore]
        /// <summary>
        /// 绝对路径
        /// </summary>
        public string Path
        {
            get;
            set;
        } = "";

        /// <summary>
        /// 相对路径
        /// </summary>
        public string RelactivePath
        {
            get;
            set;
        }

        /// <summary>
        /// NAssetCache rebuilds this from its root plus RelactivePath when it loads metas.
        /// </summary>
        [JsonIgnore]
        /// <summary>
        /// 绝对物理根路径
        /// </summary>
        public string AbsolutePath
        {
            get;
            set;
        }

        /// <summary>
        /// 图集参考资料
        /// </summary>
        public AssetAtlas Atlas { get; set; }
    }
}
