/*
 * Turns a build parameter into a loaded book GameObject for the custom-type loading system. A
 * parameter that contains ':', '\' or '/' is treated as a file path and loaded at once. Any other
 * parameter is treated as a resource id: ResFactory fetches its file first, and the book is then
 * loaded from the local path it reports. LoadEPub parses the archive, requires a non-empty spine
 * and a manifest, and creates an "Epub" GameObject that carries an EPubBookObj with a 960×1080
 * style and the ncx when one exists. The component's resId stores the build parameter, which
 * GetBuildParam returns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using GarreLor;
using EPubParserMgr;
using EpubParser;
using EpubBase.Scripts;
using CustomTypeInterface;

namespace EpubFactory
{
    public class EpubFactory : ICustomTypeFactory
    {
        public EpubFactory()
        {
            // The resource loader singleton is initialised when the factory is created, before any
            // Load.
            Scripts.ResLoader.ResLoader.GetInstance().Init();
        }

        public string GetBuildParam(GameObject obj)
        {
            EPubBookObj pd = obj.GetComponent<EPubBookObj>();
            if (pd == null)
                return null;

            return pd.resId;
        }

        /// <summary>
        /// Books declare no dependent resources.
        /// </summary>
        public List<string> GetDependResourceIDs(GameObject go)
        {
            return null;
        }

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="buildParam"></param>
        /// <param name="cbLoadFinish"></param>
        /// <param name="loadProgress"></param>
        public void Load(string buildParam, Action<bool,GameObject> cbLoadFinish, Action<float> loadProgress, object data = null)
        {
            // A path separator or a drive colon marks a local path, for example "books/a.epub"; a
            // bare id with none of these characters takes the download branch.
            if (buildParam.Contains(":") || buildParam.Contains(@"\") || buildParam.Contains(@"/"))
            {
                EPubBookSytle bStyle = new EPubBookSytle();
                bStyle.width = 960;
                bStyle.height = 1080;
                EPubBookObj bookObj = LoadEPub(buildParam, bStyle);
                // LoadEPub returns null on any parse failure, which is reported as a failed load.
                if (bookObj == null)
                {
                    if (cbLoadFinish != null)
                    {
                        cbLoadFinish.Invoke(false, null);
                    }
                    return;
                }
                bookObj.resId = buildParam;

                // A local load finishes synchronously, so progress jumps straight to 1; the
                // download branch forwards ResFactory's progress instead.
                if (loadProgress != null)
                {
                    loadProgress.Invoke(1.0f);
                }

                if (cbLoadFinish != null)
                {
                    cbLoadFinish.Invoke(true, bookObj.gameObject);
                }
            }
            else
            {
                //异步加载说明文件
                ResFactory.Instance.GetAssetFile(buildParam, (DownloadData info) =>
                {
                    // A download error ends the load as a failure with no object.
                    if (!String.IsNullOrEmpty(info.Error))
                    {
                        Debug.LogError("EpubFactory.Load error! " + info.Error);
                        if (cbLoadFinish != null)
                        {
                            cbLoadFinish(false, null);
                        }
                        return;
                    }

                    // The book file is the one just downloaded (the resource's file of the default category).
                    string epubCfgPath = ResFactory.Instance.GetFilePathByResourceId(buildParam);

                    EPubBookSytle bStyle = new EPubBookSytle();
                    bStyle.width = 960;
                    bStyle.height = 1080;
                    EPubBookObj bookObj = LoadEPub(epubCfgPath, bStyle);
                    if (bookObj == null)
                    {
                        if (cbLoadFinish != null)
                        {
                            cbLoadFinish(false, null);
                        }
                        return;
                    }
                    bookObj.resId = buildParam;

                    if (cbLoadFinish != null)
                    {
                        cbLoadFinish.Invoke(true, bookObj.gameObject);
                    }
                }, cbPro =>
                {
                    // cbPro gives the current progress when invoked; the value is cast to float
                    // and forwarded.
                    float fPro = (float)cbPro.Invoke();

                    if (loadProgress != null)
                    {
                        loadProgress.Invoke(fPro);
                    }

                }, false);
            }
        }

        protected EPubBookObj LoadEPub(string path, EPubBookSytle bookStyle)
        {
            if (string.IsNullOrEmpty(path))
            {
                Debug.LogError("LoadEPub fail,Because path is null or Empty");
                return null;
            }

            // Files ending in ".3dp" are refused before any parsing.
            if (path.EndsWith(".3dp"))
            {
                Debug.LogError("LoadEPub fail, because the file is 3dp file.");
                return null;
            }

            //解析epub压缩包文件
            EPubParser ep = EpubParser.EpubParserMgr.GetInstance().ReadEPubByPath(path);
            if (ep == null)
            {
                return null;
            }

            EPubSpine spine = ep.GetSpine();
            // A book without spine entries has no readable chapters and is rejected.
            if (spine == null || spine.GetItemrefAmount() <= 0)
            {
                return null;
            }

            EPubManifest manifest = ep.GetMainifest();

            if (manifest == null)
            {
                return null;
            }

            if (bookStyle == null)
            {
                bookStyle = new EPubBookSytle();
            }

            // The book object sits at the world origin with unit scale; chapter canvases are
            // separate root objects placed along x.
            GameObject contianer = new GameObject("Epub");
            contianer.transform.position = Vector3.zero;
            contianer.transform.localScale = Vector3.one;
            EPubBookObj epubBook = contianer.AddComponent<EPubBookObj>();
            epubBook.SetEPubBookInfo(bookStyle, spine, manifest);

            //设置epub的ncx
            EPubNcx ncx = ep.GetNcx();
            if (ncx != null)
            {
                epubBook.SetEPubNcx(ncx);
            }
            return epubBook;
        }
    }
}
