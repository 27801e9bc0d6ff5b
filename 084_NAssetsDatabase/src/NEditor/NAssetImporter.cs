using System;
using System.Collections.Generic;
using Autofac;
using NAssetsDatabase.NAssets;

namespace NAssetsDatabase.NEditor
{
    /// <summary>
    /// Holds the import handler that the asset cache sets in InitCache; the editor's import action calls it with the
    /// chosen files.
    /// </summary>
    [Register(Singleton = true)]
    class NAssetImporter : INAssetImporter
    {
        public Func<string[], List<IAssetMeta>> OnAssetImportHandler { get; set; }
    }
}
