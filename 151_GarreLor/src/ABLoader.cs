/*
 * Reads an asset bundle from a local file in a coroutine and hands it to the load callback. If
 * AssetBundleMgr already has a load of the same path registered, it joins that load instead of
 * starting a new one. LoadResource records the callback and path, AsycLoadAB reads or joins the
 * bundle, and its finish action runs AbLoaderFinish. Subclasses override AbLoaderFinish to go on
 * to asset extraction; otherwise ExecuteDelegate fills the result and calls back. ABLoaderData
 * adds the bundle to the base result, so Get returns it.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

namespace GarreLor
{
    internal class ABLoaderData : ResLoaderData
    {
        public UnityEngine.AssetBundle ab;
        public override object Get()
        {
            return ab;
        }
    }
    internal class ABLoader : ResLoader
    {
        protected AssetBundle m_Ab;

        protected ABLoader()
        {
            resLoaderData = new ABLoaderData();
        }

        public override LoaderResType GetResType()
        {
            return LoaderResType.None;
        }

        protected override void GetLoaderData()
        {
            base.GetLoaderData();
            ABLoaderData abLoaderData = resLoaderData as ABLoaderData;
            if (abLoaderData != null)
            {
                abLoaderData.ab = m_Ab;
                if (m_Ab == null)
                {
                    abLoaderData.errorMsg = "m_Ab is null";
                }
            }
        }

        public override void LoadResource(string path, DelegateLoadFinished dgLoadFinished)
        {
            SetDelegate(path, dgLoadFinished);
           
            // AbLoaderFinish is passed as a virtual call, so a subclass override decides what
            // happens once the bundle is read.
            CoroutineMgr.StartCoroutine(AsycLoadAB(path, AbLoaderFinish));
        }

        protected override void ResLoaderFinish()
        {
            ExecuteDelegate();
        }

        protected virtual void AbLoaderFinish()
        {
            ResLoaderFinish();
        }

        /// <summary>
        /// Hook that runs right after a new bundle read starts, with the pending request; it does
        /// nothing in this class.
        /// </summary>
        protected virtual void AddBundleAssetsCach(string path, AssetBundleCreateRequest abcr)
        {

        }

        IEnumerator AsycLoadAB(string path, System.Action abLoaderFinish)
        {
            // A missing file or a path not ending in ".assetbundle" finishes without setting m_Ab,
            // so the result later carries "m_Ab is null".
            if (!File.Exists(path))
            {
                Debug.LogError(path + "== not exist");
                if (abLoaderFinish != null)
                {
                    abLoaderFinish();
                }
                yield break;
            }

            if (!path.EndsWith(".assetbundle"))
            {
                if (abLoaderFinish != null)
                {
                    abLoaderFinish();
                }

                yield break;
            }

            AssetBundleMgr.AssetBundleCach abGet = AssetBundleMgr.GetInstance().GetAbCreateRequest(path);
            // No usable cached request: drop any old bundle for this path, start a fresh read and
            // register it before yielding. Another loader asking for the same path in the meantime
            // then takes the else branch and waits on this request.
            if (abGet == null || abGet.abcr == null)
            {
                AssetBundleMgr.GetInstance().UnLoadAssetBundle(path, true);

                AssetBundleCreateRequest abCreateRequest = AssetBundle.LoadFromFileAsync(path);
                AssetBundleMgr.GetInstance().AddAssetBundleCreateRequest(path, abCreateRequest);
                AddBundleAssetsCach(path, abCreateRequest);
                yield return abCreateRequest;
                m_Ab = abCreateRequest.assetBundle;

                AssetBundleMgr.GetInstance().AddAssetBundle(path, m_Ab);
            }
            else
            {
                // Joining a shared request: wait for it to complete, then take the bundle held in
                // the cache entry.
                yield return CoroutineMgr.StartCoroutine(new AssetBundleMgr.ABIEnumerator(abGet.abcr));

                m_Ab = abGet.ab;
            }

            if (abLoaderFinish != null)
            {
                // Fills resLoaderData.ab before the finish action, so an override such as
                // TABLoader's, which reads that field, sees the bundle.
                GetLoaderData();
                abLoaderFinish();
            }
        }
    }
}
