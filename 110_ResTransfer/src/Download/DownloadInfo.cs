/*
 * Describes one resource to download and derives its file name from Url. FullName drops a trailing
 * size parameter and any folders, and FileExt takes everything from the first dot. FileName then
 * joins ResourceId with that extension. Progress is read through an optional attached delegate.
 */
using System;
using UnityEngine;
namespace ResTransfer.Download
{
    class DownloadInfo
    {

        public DownloadInfo()
        {
            // FullName and FileExt call methods on Url, so every constructor sets it to an empty
            // string rather than leaving it null.
            Url = "";
        }
        public DownloadInfo(string id)
        {
            Id = id;
            Url = "";
            MD5Code = "";
        }
        public DownloadInfo(string id, string resourceId, string strUserID, string localFloder, string strFileTag = "")
        {
            Id = id;
            ResourceId = resourceId;
            UserID = strUserID;
            LocalFloder = localFloder;
            FileTag = strFileTag;
            Url = "";
            MD5Code = "";
            PlatForm = "";
            FileSize = "";
            LastUpdateTime = "";
            IsExistFile = false;
        }

        public string Id { get; set; }

        public string UserID { get; set; }

        public string ResourceId { get; set; }

        public string LocalFloder { get; set; }

        public string Url { get; set; }

        public string LocalPath { get; set; }

        public string Version { get; set; }
        public string Code { get; set; }

        public string Error { get; set; }

        public string FileTag { get; set; }

        public string FileSize { get; set; }

        public string MD5Code { get; set; }

        public string FileFormat { get; set; }

        public string PlatForm { get; set; }

        public string FileVersion { get; set; }

        public string LastUpdateTime { get; set; }

        public bool IsExistFile { get; set; }
        //文件名 resourceId+ext
        public string FileName { get { return ResourceId + FileExt; } }

        public string FullName
        {
            get
            {
                string _str = Url.Replace("\\", "/");
                if (_str.Contains("&size="))
                {
                    int _index = _str.LastIndexOf("&");
                    _str = _str.Substring(0, _index);
                }
                // When there is no '/', LastIndexOf returns -1, so beginIndex becomes 0 and the
                // whole string is kept. Continuing the example, the result is "b.tar.gz".
                int beginIndex = _str.LastIndexOf("/") + 1;
                return _str.Substring(beginIndex, _str.Length - (beginIndex));
            }
        }

        public string FileExt
        {
            get
            {
                if (string.IsNullOrEmpty(FullName))
                {
                    return "";
                }
                // The extension starts at the first dot, so "b.tar.gz" gives ".tar.gz". With no
                // dot, IndexOf returns -1 and Max turns it into 0, so the whole name is returned.
                int beginIndex = Math.Max(FullName.IndexOf("."), 0);
                return FullName.Substring(beginIndex, FullName.Length - (beginIndex));
            }
        }
        public DownloadProgress downloadProgress;
        public double DownProgress
        {
            get
            {
                // Returns 0 until a progress delegate is attached.
                if (downloadProgress != null)
                    return downloadProgress();
                else
                    return 0.0f;
            }
        }

    }

}
