/*
 * Serializable sprite slicing data for an asset, holding size, nine-slice border and pivot, with
 * defaults of a zero border and a centred pivot.
 */
using Autofac;
using Newtonsoft.Json;
using UnityEngine;

namespace NAssetsDatabase.NAssets
{
    /// <summary>
    /// 资产图集对象
    /// </summary>
    [Register]
    public class AssetAtlas : IAssetAtlas
    {
        /// <summary>
        /// Sprite图像大小
        /// </summary>
        public Vector2 Size { get; set; }

        /// <summary>
        /// 九宫边距
        /// </summary>
        public Vector4 Border { get; set; } = Vector4.zero;

        /// <summary>
        /// 锚点
        /// </summary>
        public Vector2 Pivot { get; set; } = new Vector2(0.5f, 0.5f);

        /// <summary>
        /// True when the border is zero and the pivot is within 0.000001 of (0.5, 0.5), whatever
        /// the Size; it is derived, so it is kept out of JSON. NAssetCache.Update skips such
        /// atlases.
        /// </summary>
        [JsonIgnore]
        public bool IsDefault =>
            Border.Equals(Vector4.zero) && Mathf.Abs(Pivot.x - 0.5f) < 0.000001f &&
            Mathf.Abs(Pivot.y - 0.5f) < 0.000001f;
    }
}
