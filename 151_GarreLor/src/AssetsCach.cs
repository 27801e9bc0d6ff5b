/*
 * Defines the entries that AssetsCachMgr stores per path. IAssetCach carries the path, timing and
 * finished flag; AssetCach<T> adds the typed asset, and AbAssetCach<T> adds the asset bundle
 * requests behind it. Both subclasses report a load progress of 1 whatever their state.
 */
namespace GarreLor
{
    public class IAssetCach
    {
        public string path;

        protected int m_RefCount;

        public float timeTick;

        protected float loadProgress;

        public bool isAb;

        /// <summary>
        /// The manager sets this flag directly, and AssetIEnumerator sets it on timeout;
        /// IsLoadFinish only reads it.
        /// </summary>
        public bool isLoadFinish;

        public virtual object GetAsset()
        {
            return null;
        }

        public virtual bool IsLoadFinish()
        {
            return isLoadFinish;
        }

        public virtual float GetLoadProgress()
        {
            return loadProgress;
        }
    }
    public class AssetCach<T> : IAssetCach where T : class
    {
        public T asset;

        public override object GetAsset()
        {
            return asset;
        }

        public override bool IsLoadFinish()
        {
            return isLoadFinish;
        }

        public override float GetLoadProgress()
        {
            return 1;
        }
    }
    public class AbAssetCach<T> : AssetCach<T> where T : class
    {
        public UnityEngine.AssetBundleCreateRequest abcr;

        public UnityEngine.AssetBundleRequest abAssetR;



        public override float GetLoadProgress()
        {
            return 1;
        }
    }
}
