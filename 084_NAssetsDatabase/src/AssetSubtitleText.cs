/*
 * Binds a subtitle asset to the target object through Bridge, stores the subtitle's absolute file
 * path as LocalPath on success, and counts as flushed once that path is non-empty.
 */
using System;

namespace NAssetsDatabase
{
    public class AssetSubtitleText : AssetObject
    {
        protected override void DoApplay(UnityEngine.GameObject targetControl, Action success, Action error)
        {
            Bridge.Bind<Assets.N.AssetSubtitleText>(targetControl, this, this
                , subtitle =>
                {
                    LocalPath = subtitle.AbsoluteFilePath;
                    success?.Invoke();
                }, error);
        }

        public override bool IsFlushed => !string.IsNullOrEmpty(LocalPath);
    }
}
