using System;
using NAssetsDatabase.Assets;

namespace NAssetsDatabase
{
    /// <summary>
    /// An audio file (a pack's source file, .mp3/.wav/.ogg): once bound, LocalPath is the file the control plays.
    /// </summary>
    public class AssetAudio : AssetObject
    {
        public AssetAudio()
        {
            ResCategory = Category.Source;
        }

        protected override void DoApplay(UnityEngine.GameObject targetControl, Action success, Action error)
        {
            Bridge.Bind<AudioSource>(targetControl, this, this, audio =>
            {
                LocalPath = audio.FilePath;
                success?.Invoke();
            }, error);
        }
    }
}
