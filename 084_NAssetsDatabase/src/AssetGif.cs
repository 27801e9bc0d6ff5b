using System;
using NAssetsDatabase.Assets;

namespace NAssetsDatabase
{
    /// <summary>
    /// A gif file (a pack's source file): once bound, LocalPath is the file the control plays.
    /// </summary>
    public class AssetGif : AssetObject
    {
        public AssetGif()
        {
            ResCategory = Category.Source;
        }

        protected override void DoApplay(UnityEngine.GameObject targetControl, Action success, Action error)
        {
            Bridge.Bind<GifSprite>(targetControl, this, this, gif =>
            {
                LocalPath = gif.FilePath;
                success?.Invoke();
            }, error);
        }
    }
}
