/*
 * Holds a settable callback that binds an asset meta and reports a string result.
 */
using NAssetsDatabase.NAssets;
using System;

namespace NAssetsDatabase.NEditor
{
    /// <summary>
    /// 资源绑定接口
    /// </summary>
    public interface INAssetBinder
    {
        Action<IAssetMeta, Action<string>> BindAsset { get; set; }
    }
}
