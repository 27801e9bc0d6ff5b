/*
 * Wraps a subtitle file without a loader: the constructor builds the data object as Source, and
 * GetAsset hands it back at once.
 */
using NAssetsDatabase.Assets.N;

namespace NAssetsDatabase.Assets
{
    internal class NAssetSubtitleText : NAsset
    {
        public NAssetSubtitleText(string identifier, string absolutePath) : base(identifier, absolutePath)
        {
            Source = new N.AssetSubtitleText(identifier, absolutePath);
        }
        
        protected override void SetLoader()
        {

        }
    }
}
