/*
 * Contract for a bundle registry keyed by an MD5 string: create, look up by file, add or remove by
 * hash, and hash raw bytes.
 */
namespace NAssetsDatabase
{
    /// <summary>
    /// Mgr
    /// </summary>
    internal interface IAssetBundleMgr
    {
        NAssetBundle CreateBundle(string file, string md5);
        
        NAssetBundle TryGetAssetBundleByFile(string file);

        void Add(string md5,NAssetBundle bundle);

        void Remove(string md5);

        string GetMd5(byte[] bytes);
    }
}
