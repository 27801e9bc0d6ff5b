/*
 * Shares NAssetBundle objects by a hash key, so requests that carry the same hash reuse one
 * bundle. CreateBundle returns the registered entry or makes and registers a new one. The bundle
 * calls Remove when its last user releases it. GetMd5 builds the key from file bytes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Autofac;

namespace NAssetsDatabase
{
    /// <summary>
    /// The asset bundles in use, keyed by the MD5 of their file's bytes.
    /// </summary>
    [Register(Singleton = true)]
    internal class AssetBundleMgr : IAssetBundleMgr
    {
        private readonly Dictionary<string, NAssetBundle> _bundles = new Dictionary<string, NAssetBundle>();

        public NAssetBundle CreateBundle(string file, string md5)
        {
            NAssetBundle bundle;
            // A hit returns the existing bundle even if the file path differs, so the first path
            // stays in File.
            if (_bundles.TryGetValue(md5, out bundle)) return bundle;
            bundle = new NAssetBundle(this, file, md5);
            Add(md5, bundle);
            return bundle;
        }

        public NAssetBundle TryGetAssetBundleByFile(string file)
        {
            // Scans every bundle and returns the first one whose path matches, or null when none
            // does.
            return _bundles.Values.FirstOrDefault(b => b.File == file);
        }

        public void Add(string md5, NAssetBundle bundle)
        {
            _bundles[md5] = bundle;
        }

        public void Remove(string md5)
        {
            _bundles.Remove(md5);
        }

        public string GetMd5(byte[] bytes)
        {
            using (var md5 = MD5.Create())
            {
                var sb = new StringBuilder();
                // "x2" gives two lowercase hex digits per byte (byte 10 becomes "0a"), so the 16
                // hash bytes make a 32-character key.
                foreach (byte b in md5.ComputeHash(bytes))
                    sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }
    }
}
