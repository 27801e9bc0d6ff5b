using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

namespace VoxelTerrainCore
{
    public class LoadLocalResource
    {
        public void LoadLocalTexture(string localPath, Action<Texture> callback)
        {
            DownloadResourceCoroutineInstance.Instance.StartCoroutine(AssetBundleLoader.Instance.LoadFirstObjectFromAssetBundle<Texture>(localPath, callback));
        }

        public void LoadLocalTextures(List<string> localTexturePathList, Action<List<Texture>> callback)
        {
            DownloadResourceCoroutineInstance.Instance.StartCoroutine(AssetBundleLoader.Instance.LoadObjectsFromAssetBundles<Texture>(localTexturePathList, callback));
        }

        public void LoadLocalLogo(string strLocalLogoPath, Action<Texture2D> onFinishedCallback)
        {
            DownloadResourceCoroutineInstance.Instance.StartCoroutine(LoadLogoFromLocal(strLocalLogoPath, onFinishedCallback));
        }

        IEnumerator LoadLogoFromLocal(string strLocalLogoPath, Action<Texture2D> onFinishedCallback)
        {
            WWW www = new WWW("file:///" + strLocalLogoPath);

            yield return www;

            // The texture is taken before Dispose releases the request, and the callback is
            // optional.
            Texture2D texture = www.texture;

            www.Dispose();

            if (onFinishedCallback != null)
            {
                onFinishedCallback(texture);
            }            
        }

        public void LoadLocalGameObject(string localPath, Action<GameObject> callback)
        {
            DownloadResourceCoroutineInstance.Instance.StartCoroutine(AssetBundleLoader.Instance.LoadFirstObjectFromAssetBundle<GameObject>(localPath, callback));
        }
    }
}
