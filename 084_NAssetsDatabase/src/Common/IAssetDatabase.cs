using System.Collections.Generic;
using NAssetsDatabase.Assets;

namespace NAssetsDatabase.Common
{
    /// <summary>
    /// Asset Data Storage and Read interface.
    /// </summary>
    public interface IAssetDatabase
    {
        /// <summary>
        /// </summary>
        /// <param name="description"></param>
        /// <param name="handler"></param>
        /// <typeparam name="T"></typeparam>
        void GetAsset<T>(IAssetDescription description, System.Action<NAsset> handler);
        
        /// <summary>
        /// GetAsset
        /// </summary>
        /// <param name="description"></param>
        /// <returns></returns>
        NAsset GetAsset(IAssetDescription description);
        
        /// <summary>
        /// Get Asset by Identifier
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        T GetAsset<T>(string guid) where T : class;

        /// <summary>
        /// Tells built-in resource paths apart from downloaded assets.
        /// </summary>
        bool IsBuiltinResource(string path);

        /// <summary>
        /// Loads a built-in resource, cast to T.
        /// </summary>
        T GetBuiltinResource<T>(string builtinAsset) where T : class;
        
        /// <summary>
        /// </summary>
        /// <param name="asset"></param>
        void DestroyAsset(NAsset asset);
        
        /// <summary>
        /// Reset structure
        /// </summary>
        void Reset();
        
        /// <summary>
        /// Datastorage
        /// </summary>
        Dictionary<string, NAsset> Datas { get; }
    }
}
