/*
 * Tells whether a path names an asset bundle by its extension. ".ab" or ".assetbundle" in any
 * letter case counts, so "Pack.AB" passes, while null, empty or extensionless paths return false.
 */
using Autofac;
using System.IO;

namespace NAssetsDatabase.Editor
{
    [Register(Singleton = true)]
    internal class AssetFilter : IAssetFilter
    {
        public bool IsAssetBundle(string file)
        {
            if (string.IsNullOrEmpty(file))
            {
                return false;
            }

            string ext = Path.GetExtension(file);
            if (string.IsNullOrEmpty(ext))
                return false;

            ext = ext?.ToLower();
            return ext?.CompareTo(".ab") == 0 || ext?.CompareTo(".assetbundle") == 0;
        }
    }
}
