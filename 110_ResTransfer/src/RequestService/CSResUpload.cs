/*
 * Defines two plain holders for uploads: an empty UploadFileData, and UploadData, which pairs a
 * file's destination and local paths with its file tag, logo tag, scope and upload id.
 */
using UnityEngine;
using HTTPClient.Module;
using ResTransfer.PathMgr;
using ResTransfer.MessageHelper;
using ResTransfer.TaskMgr;

namespace ResTransfer.RequestService
{
    class UploadFileData
    {
        public UploadFileData()
        {
        }
    };

    class UploadData
    {
        public string DistPath;
        public string LocalPath;
        public string FileTag;
        public string LogoTag;
        public int Scope;
        public string UploadID;

        public UploadData(string dist , string local, string fileTag, string logoTag, int scope , string uploadID)
        {
            DistPath = dist;
            LocalPath = local;
            FileTag = fileTag;
            LogoTag = logoTag;
            Scope = scope;
            UploadID = uploadID;
        }
    }
}
