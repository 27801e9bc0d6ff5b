/*
 * Resolves a resource reference to loaded data for one resource kind, which subclasses choose
 * through GetLoaderType and HandleData. GetRes picks the source from the form of the reference: a
 * GUID goes through the download transfer manager and a URL through the file downloader, both
 * ending in GetResByPath on a local file. Any other reference is looked up in the currently open
 * EPUB and passed through HandleData. Empty references and failed downloads report null to the
 * callback.
 */
using System;
using System.Text.RegularExpressions;
using GarreLor;
using AssemblyManager;
using UnityEngine;
using EpubParser;
using Tomato;
using UIBook;

namespace EpubFactory.Scripts.ResLoader {
    public abstract class BaseBuilder {

        public abstract LoaderResType GetLoaderType();

        public abstract object HandleData(object data);

        public void GetRes(string param, Action<object> finish)
        {
            if (string.IsNullOrEmpty(param))
            {
                if (finish != null)
                {
                    finish(null);
                }
                return;
            }

            // The GUID test runs first, so a bare GUID is never treated as a book path.
            if (IsGuid(param))
            {
                GetResByGuid(param, finish);
            }
            else if (IsUrl(param))
            {
                GetResByUrl(param, finish);
            }
            else
            {
                GetInternalResByPath(param, finish);
            }
        }

        private bool IsGuid(string str)
        {
            // Whole-string match of the 8-4-4-4-12 hex form with case ignored, e.g.
            // 3f2504e0-4f89-11d3-9a0c-0305e82c3301.
            string strCheck = @"^[0-9a-f]{8}(-[0-9a-f]{4}){3}-[0-9a-f]{12}$";
            return Regex.Match(str, strCheck, RegexOptions.IgnoreCase).Success;
        }

        private bool IsUrl(string str)
        {
            string regex = @"((http|ftp|https)://)(([a-zA-Z0-9\._-]+\.[a-zA-Z]{2,6})|([0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}))(:[0-9]{1,4})" + "*(/[a-zA-Z0-9\\&%_\\./-~-]*)?";
            if (Regex.Match(str, regex).Success)
            {
                return true;
            }
            return false;
        }
        public virtual void GetResByUrl(string url, Action<object> finish)
        {
            ResFactory.Instance.GetFileByUrl(url, (DownloadData obj) => {
                if (obj == null || !string.IsNullOrEmpty(obj.Error))
                {
                    finish(null);
                    return;
                }
                GetResByPath(obj.LocalPath, finish);
            }, null, false);
        }
        public virtual void GetResByGuid(string guid, Action<object> finish)
        {

            DownloadTransferMgr.Instance.GetResByGuid(guid, (string localpath) =>
            {
                if (string.IsNullOrEmpty(localpath))
                {
                   finish(null);
                    return;
                }
                GetResByPath(localpath, finish);
            });
        }
        public virtual void GetResByPath(string path, Action<object> finish)
        {
            GarreLor.ResFactory.Instance.LoadResByPath(GetLoaderType(), path, delegate (GarreLor.ResLoaderData data)
            {
                object result = null;
                // A missing loader result and an empty payload both come back as null.
                if (data != null && data.Get() != null)
                {
                    result = data.Get();
                }
                if (finish != null)
                {
                    finish(result);
                }
                return;
            }, null, false);
        }

        public virtual void GetInternalResByPath(string path, Action<object> finish)
        {
            EPubParserMgr.EPubParser parser = EpubParser.EpubParserMgr.GetInstance().GetCurrentParser();
            // Without an open book the method returns and finish is not invoked.
            if (parser == null)
            {
                return;
            }
            string realPath = path;
            // Drops the first three characters, e.g. "../Video/a.mp4" becomes "Video/a.mp4", to
            // form the key passed to GetContentByKey.
            if (path.Contains("../"))
            {
                realPath = path.Substring(3, path.Length - 3);
            }

            object data = parser.GetContentByKey(realPath);
            object result = HandleData(data);

            if (finish == null)
            {
                return;
            }

            finish(result);
        }
    }
}
