/*
 * Carries the input and output of one resource download. DownloadInfoData describes the request
 * and turns its enum arguments into strings. DownloadResult reports an id, resource id, local path
 * and error text, with file details that start empty.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace ResTransfer
{
    public class DownloadInfoData
    {
        public DownloadInfoData()
        {
        }

        public DownloadInfoData(string resourceId, string localPath, ResFileType filetype = ResFileType.SOURCE,
            ResPlatform platform = ResPlatform.CROSS,
            ResLod lod = ResLod.NONE,
            string unityversion = UnityVersion.U3D2017_4_5f1,
            ResStyle styleType = ResStyle.NONE)
        {
            // A fresh GUID per request, which keeps each download distinct even for the same
            // resource and folder.
            this.DownloadID = Guid.NewGuid().ToString();
            this.ResourceId = resourceId;
            this.LocalFloder = localPath;
            this.FileType = filetype;
            // Platform is lower-cased, so CROSS becomes cross. LodType keeps the enum name and so
            // stays NONE rather than empty, unlike FileInfoData, which stores an empty string for
            // NONE.
            this.Platform = platform.ToString().ToLower();
            this.LodType = lod.ToString();
            this.U3DVersion = unityversion;
            this.ModuleVersion = "";//不使用
            // A NONE style is stored as an empty string; any other style is stored as its
            // lower-cased enum name.
            if (styleType == ResStyle.NONE)
                this.StyleType = "";
            else
                this.StyleType = styleType.ToString().ToLower();
        }

        public string DownloadID { get; set; }
        public string UserID { get; set; }
        public string ResourceId { get; set; }
        public string LocalFloder { get; set; }
        public ResFileType FileType { get; set; }
        public string Platform { get; set; }
        public string LodType { get; set; }

        public string ExistFilePath { get; set; }

        public bool IsAlwaysDown { get; set; }

        public string U3DVersion { get; set; }

        private string ModuleVersion { get; set; }

        public string StyleType { get; set; }
    }

    public class DownloadResult
    {
        public string DownloadID { get; set; }
        public string ResourceId { get; set; }
        public string LocalPath { get; set; }
        public string FileMD5 { get; set; }
        public string Platform { get; set; }
        public string FileSize { get; set; }
        public string Error { get; set; }
        public string FileTag { get; set; }
        public string LastUpdateTime { get; set; }
        public bool IsExistFile { get; set; }

        public DownloadResult(string strID, string strResourceID, string strLocalPath, string strError)
        {
            this.DownloadID = strID;
            this.ResourceId = strResourceID;
            this.LocalPath = strLocalPath;
            this.Error = strError;
            // Size, platform, tag and update time start empty rather than null, while FileMD5
            // stays null and IsExistFile stays false until the caller sets them.
            this.FileSize = "";
            this.Platform = "";
            this.FileTag = "";
            this.LastUpdateTime = "";
        }
    }
}
