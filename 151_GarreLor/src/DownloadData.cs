/*
 * Holds the two sides of a download: DownloadInfo is the working request, with the source Url,
 * file naming derived from it, a progress delegate and a finish callback, and DownloadData is the
 * public result that copies its identity fields. FullName, FileFormat and FileName are computed on
 * every read from Url and Id, so changing Url changes all three.
 */
using UnityEngine;
using VLSqlClient;

using UnityEngine.Events;
using System.Security.Cryptography;
using System;

namespace GarreLor
{
    public class DownloadData
    {
        public DownloadData() { }

        public DownloadData(string id, string resourceId, LODValue lod, string version, string localPath, string error)
        {
            this.Id = id;
            this.ResourceId = resourceId;
            this.Version = version;
            this.LocalPath = localPath;
            this.Error = error;
            this.Lod = lod;
        }

        /// <summary>
        /// Copies the identity fields only; Platform and LanbeTecCategory are left unset.
        /// </summary>
        internal DownloadData(DownloadInfo downloadInfo)
        {
            this.Id = downloadInfo.Id;
            this.ResourceId = downloadInfo.ResourceId;
            this.Version = downloadInfo.Version;
            this.LocalPath = downloadInfo.LocalPath;
            this.Error = downloadInfo.Error;
            this.Lod = downloadInfo.Lod;
        }

        public string Id { get; set; }

        public string ResourceId { get; set; }

        public string LocalPath { get; set; }

        public string Error { get; set; }

        public string Version { get; set; }

        public string Platform { get; set; }

        public string LanbeTecCategory { get; set; }

        public LODValue Lod { get; set; }
    }

    class DownloadInfo
    {
        /// <summary>
        /// Two requests count as the same resource when id, file type, LOD, category and platform all match;
        /// Id and Version are ignored.
        /// </summary>
        public bool IsSameResource(DownloadInfo info)
        {
            return (info.ResourceId == this.ResourceId && info.FileType == this.FileType && info.Lod == this.Lod && info.LanbeTecCategory == this.LanbeTecCategory && info.Platform == this.Platform);
        }

        /// <summary>
        /// Every constructor sets Url to an empty string, so FullName starts from a non-null value;
        /// with an empty Url, FullName and FileFormat both come out empty.
        /// </summary>
        public DownloadInfo() { this.Url = ""; }
        public DownloadInfo(string id) { this.Id = id; this.Url = ""; }
        /// <summary>
        /// Omitted arguments leave the folder, category and platform empty and the LOD at LOD0.
        /// </summary>
        public DownloadInfo(string id, string resourceId, string localFloder = "",string lanbeTecCategory = "", string platform = "", LODValue lod = LODValue.LOD0)
        {
            this.ResourceId = resourceId;
            this.LocalFloder = localFloder;
            this.Platform = platform;
            this.LanbeTecCategory = lanbeTecCategory;
            this.Id = id;
            this.Url = "";
            this.Lod = lod;
        }

        public string Id { get; set; }
        public string ResourceId { get; set; }
        /// <summary>
        /// IsSameResource compares FileType, yet no constructor sets it, so it stays at the enum
        /// default unless assigned afterwards.
        /// </summary>
        public FileType FileType { get; set; }
        public string Platform { get; set; }
        public string LanbeTecCategory { get; set; }
        public string LocalFloder { get; set; }
        public string Url { get; set; }
        public string LocalPath { get; set; }
        public string Version { get; set; }
        public string Code { get; set; }
        public string Error { get; set; }
        /// <summary>
        /// Example: Id "42" and a Url ending in "/abc.png" give "42.png".
        /// </summary>
        public string FileName { get { return Id + FileFormat; } }
        public LODValue Lod { get; set; }
        public string FullName
        {
            get
            {
                // Normalises backslashes, drops the tail from the last '&' when "&size=" is
                // present, then keeps what follows the last '/'. Example: "h/res/abc.png&size=80"
                // becomes "abc.png".
                string fullname = Url.Replace("\\", "/");
                if (fullname.Contains("&size="))
                {
                    int index = fullname.LastIndexOf("&");
                    fullname = fullname.Substring(0, index);
                }
                int fileNameStart = fullname.LastIndexOf("/") + 1;
                return fullname.Substring(fileNameStart, fullname.Length - fileNameStart);
            }
        }
        public string FileFormat
        {
            get
            {
                if (string.IsNullOrEmpty(FullName))
                {
                    return "";
                }
                // LastIndexOf gives -1 when there is no dot; Math.Max turns that into 0, so "abc"
                // is returned whole while "abc.png" yields ".png" with the dot kept.
                int index = Math.Max(FullName.LastIndexOf("."), 0);

                return FullName.Substring(index, FullName.Length - index);
            }
        }
        public double DownProgress
        {
            get
            {
                // Reports 0 until a progress delegate is attached.
                if (downloadProgress != null)
                {
                    return downloadProgress();
                }
                return 0;

            }
        }
        public DownloadProgress downloadProgress = null;
        public DownloadMgr.DownloadFinished DownloadFinishCallback = null;
    }
}
