/*
 * Singleton that fetches an image through ResFactory, either as a resource's logo by id or by URL,
 * then loads the local copy as a Texture2D. Both methods follow the same two-step chain: resolve a
 * local path, then load that path as a TEXTURE resource and pass it to the callback.
 */
using System;
using UnityEngine;
using GarreLor;

namespace PublicResourcesPlugin.Scripts.Common
{
    class ImageLoader : SingleTon<ImageLoader>
    {
        /// <summary>
        /// 通过资源guid加载图片
        /// </summary>
        public void LoadImageByGuid(string resId, Action<Texture2D> OnLoadFinish)
        {
            ResFactory.Instance.GetLogoFile(resId, result => {
                // When no local path comes back the chain stops here and OnLoadFinish is never
                // called, so callers get no failure signal.
                if (!string.IsNullOrEmpty(result.LocalPath))
                {
                    ResFactory.Instance.LoadResByPath(LoaderResType.TEXTURE, result.LocalPath, loaderFinish =>
                    {
                        // A null load result also ends silently; if the loaded object is not a
                        // Texture2D, the as cast yields null and that null is passed on.
                        if (loaderFinish.Get() != null)
                        {
                            if (OnLoadFinish != null)
                            {
                                Texture2D texture = loaderFinish.Get() as Texture2D;
                                OnLoadFinish(texture);
                            }
                        }
                    });
                }
            }, null, false);
        }

        /// <summary>
        /// 通过路径加载加载图片
        /// </summary>
        public void LoadImageByPath(string path, Action<Texture2D> OnLoadFinish)
        {
            ResFactory.Instance.GetFileByUrl(path, result => {

                if (!string.IsNullOrEmpty(result.LocalPath))
                {
                    ResFactory.Instance.LoadResByPath(LoaderResType.TEXTURE, result.LocalPath, loaderFinish =>
                    {
                        if (loaderFinish.Get() != null)
                        {
                            if (OnLoadFinish != null)
                            {
                                Texture2D texture = loaderFinish.Get() as Texture2D;
                                OnLoadFinish(texture);
                            }
                        }
                    });
                }
            }, null, false);


        }
    }
}
