using System;

namespace NAssetsDatabase.Assets
{
    /// <summary>
    /// 策略模式，不同的资源类型，有不同的构建算法
    /// </summary>
    internal interface IAssetTable
    {
        /// <summary>
        /// 资源类型转 NAsset
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        Type UnityAssetTypeToNAssetType(Type t);
    }
}
