using NAssetsDatabase.NAssets;
using System;
using System.Collections.Generic;

namespace NAssetsDatabase.NEditor
{
    /// <summary>
    /// Asset导入其
    /// </summary>
    public interface INAssetImporter
    {
        /// <summary>
        /// 资源导入接口
        /// </summary>
        Func<string[], List<IAssetMeta>> OnAssetImportHandler { get; set; }
    }
}
