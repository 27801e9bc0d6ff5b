using System;
using NAssetsDatabase.Common;
using NAssetsDatabase.QuanonexReourceCenter;
using Newtonsoft.Json;
using UnityEngine;

namespace NAssetsDatabase
{
    /// <summary>
    /// An abstract desribe for asset, connect with unity editor.
    /// </summary>
    public interface IAssetDescription
    {
        /// <summary>
        /// Says whether the asset loads as a plain source file or from an asset bundle.
        /// </summary>
        Category Category { get; }

        LODLevel LodValue { get; set; }

        ResStyle Style { get; set; }

        /// <summary>
        /// 回收目标标识
        /// </summary>
        string PackIdentifier { get; }

        /// <summary>
        /// 资源原始地址
        /// </summary>
        string Asset { get; }

        /// <summary>
        /// 资源本地的生产标识
        /// </summary>
        string Identifier { get; }

        /// <summary>
        /// 关系对象下载到本地路径
        /// </summary>
        string LocalPath { get; set; }

        /// <summary>
        /// Whether the description holds enough data to load from.
        /// </summary>
        bool IsValid { get; }

        bool IsFlushed { get; }

        /// <summary>
        /// 是否需要更新,如果需要更新的话，在下次加载的时候就重新加载,适用于比如人形电脑案例中背景图变动，但关联的缩略图的标识不会变化
        /// 2021.5.18 ：内涵需要重置，或者检查对应的资源是否改变，这里的意思是接受变动资源重置场景。
        /// </summary>
        bool IsDirty { get; set; }

        /// <summary>
        /// 对应的目标对象
        /// </summary>
        GameObject Target { get; }

        /// <summary>
        /// The object the asset binds to, which can differ from Target.
        /// </summary>
        GameObject BindTarget { get; }

        /// <summary>
        /// 应用请求
        /// </summary>
        void ApplyRequest();

        /// <summary>
        /// 返回目标对象
        /// </summary>
        [JsonIgnore]
        Action<bool, AssetObject> OnApplayResultEvent { get; }
    }
}
