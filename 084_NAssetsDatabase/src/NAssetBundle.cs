using System.Collections;
using UnityEngine;

namespace NAssetsDatabase
{
    /// <summary>
    /// One asset bundle file shared by the loaders: GetAssetBundleAsync loads it once and counts a user, Release drops a
    /// user and unloads the bundle (keeping the assets taken from it) when none is left.
    /// </summary>
    internal class NAssetBundle
    {
        private readonly IAssetBundleMgr _manager;
        private int _users;

        public NAssetBundle(IAssetBundleMgr manager, string file, string md5)
        {
            _manager = manager;
            File = file;
            Md5 = md5;
        }

        public string File { get; private set; }

        public string Md5 { get; private set; }

        public AssetBundleState State { get; private set; }

        public AssetBundle AssetBundle { get; private set; }

        public IEnumerator GetAssetBundleAsync(string file)
        {
            _users++;
            if (State == AssetBundleState.None)
            {
                State = AssetBundleState.Loading;
                var request = AssetBundle.LoadFromFileAsync(file);
                yield return request;
                AssetBundle = request.assetBundle;
                State = AssetBundleState.Loaded;
            }
            while (State == AssetBundleState.Loading)
                yield return null;
        }

        public void Release()
        {
            if (--_users > 0) return;
            if (AssetBundle != null) AssetBundle.Unload(false);
            AssetBundle = null;
            State = AssetBundleState.None;
            _manager.Remove(Md5);
        }
    }
}
