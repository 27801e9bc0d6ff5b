/*
 * Loads a Texture2D in two asynchronous steps through ResFactory. The first step fetches a file to
 * a local path, either the logo for a resource id or a file at a URL. The second step loads that
 * path as a texture. The result reaches the caller only through the OnLoadFinish callback, and an
 * instance is obtained through SingleTon.
 */
using System;
using UnityEngine;
using GarreLor;

namespace PersonResourcesPlugin.Scripts.Common
{
    internal class ImageLoader : SingleTon<ImageLoader>
    {
        public void LoadImageByGuid(string resId, Action<Texture2D> OnLoadFinish)
        {
            ResFactory.Instance.GetLogoFile(resId,
                delegate(DownloadData result)
                {
                    // An empty LocalPath means the logo download gave no file, so the caller
                    // receives null instead of a texture.
                    if (!string.IsNullOrEmpty(result.LocalPath))
                        ResFactory.Instance.LoadResByPath(LoaderResType.Texture, result.LocalPath,
                            delegate(ResLoaderData loaderFinish)
                            {
                                // The callback is skipped when the loaded object is null. A
                                // non-null object that is not a Texture2D reaches the caller as
                                // null through the as cast.
                                if (loaderFinish.Get() != null && OnLoadFinish != null)
                                {
                                    var texture = loaderFinish.Get() as Texture2D;
                                    OnLoadFinish(texture);
                                }
                            });
                    else if (OnLoadFinish != null)
                    {
                        // Reached only when there is no local file, not when the texture load
                        // fails.
                        OnLoadFinish(null);
                    }
                }, null, false);
        }


        public void LoadImageByPath(string path, Action<Texture2D> OnLoadFinish)
        {
            ResFactory.Instance.GetFileByUrl(path,
                delegate(DownloadData result)
                {
                    // On an empty LocalPath this method calls nothing back.
                    if (!string.IsNullOrEmpty(result.LocalPath))
                        ResFactory.Instance.LoadResByPath(LoaderResType.Texture, result.LocalPath,
                            delegate(ResLoaderData loaderFinish)
                            {
                                if (loaderFinish.Get() != null && OnLoadFinish != null)
                                {
                                    var texture = loaderFinish.Get() as Texture2D;
                                    OnLoadFinish(texture);
                                }
                            });
                }, null, false);
        }
    }
}
