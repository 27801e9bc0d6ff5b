using System;

namespace NAssetsDatabase.NAssets
{
    /// <summary>
    /// QUANONEX Meta Factory
    /// Based on json serializer.
    /// </summary>
    public interface IAssetMetaFactory
    {
        void Write(IAssetMeta meta, Action<string> handler);

        /// <summary>
        /// Hands the parsed meta to the handler, not as a return value.
        /// </summary>
        void Read(string identifier, string path, Action<IAssetMeta> handler, string lanbetecCategory);
    }
}
