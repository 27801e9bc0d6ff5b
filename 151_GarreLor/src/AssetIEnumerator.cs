/*
 * Provides coroutine waits on the shared AssetsCachMgr table. Each MoveNext looks up the path and
 * returns false, ending the wait, once the entry is gone, has finished, or has waited too long
 * since construction as measured by Time.time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GarreLor
{
    class AssetIEnumerator<T> : IEnumerator where T : class
    {
        string m_path;
        float timeTick = 0;
        float maxTime = 60;
        public AssetIEnumerator(string path)
        {
            timeTick = Time.time;
            this.m_path = path;
        }
        public bool MoveNext()
        {
            IAssetCach asset = AssetsCachMgr.GetInstance().GetAssetCach(m_path);
            if (asset == null)
                return false;
            if (asset != null && asset.isLoadFinish)
                return false;
            // After 60 seconds the entry is marked finished. If it still has no asset, the next
            // AssetsCachMgr.GetAsset removes it.
            if (Time.time - timeTick > maxTime)
            {
                asset.isLoadFinish = true;
                return false;
            }
            return true;
        }

        public void Reset()
        {

        }

        public object Current
        {
            get; private set;
        }
    }
    public class ABAssetIEnumerator<T> : IEnumerator where T : class
    {
        string m_path;
        float timeTick = 0;
        float maxTime = 300;
        public ABAssetIEnumerator(string path)
        {
            timeTick = Time.time;
            this.m_path = path;
        }
        public bool MoveNext()
        {
            IAssetCach asset = AssetsCachMgr.GetInstance().GetAssetCach(m_path);
            if (asset == null)
                return false;
            // Ends once the entry is an AbAssetCach of the same T, which the bundle request
            // methods register, or after 300 seconds. An entry of any other type keeps the
            // coroutine waiting until the timeout.
            if ((asset != null && asset is AbAssetCach<T>) || Time.time - timeTick > maxTime)
                return false;
            return true;
        }

        public void Reset()
        {

        }

        public object Current
        {
            get; private set;
        }
    }
}
