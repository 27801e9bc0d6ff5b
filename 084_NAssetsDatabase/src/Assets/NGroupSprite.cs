using NAssetsDatabase.Loader;

namespace NAssetsDatabase.Assets
{
    /// <summary>
    /// Sprite group asset: its bundle's sprites are loaded together by GroupSpriteLoader.
    /// </summary>
    internal class NGroupSprite : NAsset
    {
        public NGroupSprite(string identifier, string absolutePath) : base(identifier, absolutePath)
        {
        }

        protected override void SetLoader()
        {
            Loader = GetLoader<GroupSpriteLoader>();
        }
    }
}
