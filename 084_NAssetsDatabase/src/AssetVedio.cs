using System;
using NAssetsDatabase.Assets;

namespace NAssetsDatabase
{
    /// <summary>
    /// A video file (a pack's source file, .mp4/.avi): once bound, LocalPath is the file the control plays.
    /// </summary>
    public class AssetVedio : AssetObject
    {
        public AssetVedio()
        {
            ResCategory = Category.Source;
        }

        protected override void DoApplay(UnityEngine.GameObject targetControl, Action success, Action error)
        {
            Bridge.Bind<Vedio>(targetControl, this, this, video =>
            {
                LocalPath = video.FilePath;
                success?.Invoke();
            }, error);
        }
    }
}
