/*
 * Describes files to upload and the results that come back. FileInfoData holds one local file with
 * its platform, type, lod, Unity version and style as strings, and GetFileTag joins these into the
 * tag for that file. UploadResult wraps an overall success flag and message around a list of
 * UploadFileResult, one per file, and UploadCilentData pairs that result with a count.
 * CsUploadBody mirrors the record of an uploaded entry, with its inode details nested inside.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace ResTransfer
{
    public class FileInfoData
    {
        public string strUploadID = null;
        public string strFilePath = null; //资源本地路径
        public string strPlatForm = null; //所属平台
        public string strFileType = null; //文件类型
        public bool isPreview = false; //预览文件
        public string strUnityVersion = null; //版本号
        string strModuleVersion = null; //版本号
        public string strLodType = null; //平台LOD
        public string strStyleType = null; //资源风格
        public Action<UploadProgress> ProgressAction;

        /// <summary>
        /// Preview constructor: the platform is cross and isPreview is true, but strFileType and
        /// strLodType stay null, so GetFileTag returns an empty string for such a file.
        /// </summary>
        public FileInfoData(string filepath)
        {
            this.strUploadID = Guid.NewGuid().ToString();
            this.strFilePath = filepath;
            this.strPlatForm = ResPlatform.CROSS.ToString().ToLower();
            this.isPreview = true;
            this.strUnityVersion = "";
            this.strModuleVersion = "";//不使用
            this.strStyleType = "";

        }

        /// <summary>
        /// The platform is lower-cased and the file type is kept as its enum name. A NONE lod or
        /// style becomes an empty string and any other style is lower-cased, so a NONE value
        /// reaches GetFileTag as empty and is skipped by its IsNullOrEmpty checks.
        /// </summary>
        public FileInfoData(string filepath , ResPlatform platform, ResFileType filetype, ResLod lodtype = ResLod.NONE , 
            string unityversion = "",
            ResStyle styleType = ResStyle.NONE)
        {
            this.strUploadID = Guid.NewGuid().ToString();
            this.strFilePath = filepath;
            this.strPlatForm = platform.ToString().ToLower();
            this.strFileType = filetype.ToString();
            this.isPreview = false;
            if (lodtype == ResLod.NONE)
                this.strLodType = "";
            else
                this.strLodType = lodtype.ToString();
            this.strUnityVersion = unityversion;
            this.strModuleVersion = "";//不使用
            if (styleType == ResStyle.NONE)
                this.strStyleType = "";
            else
                this.strStyleType = styleType.ToString().ToLower();
        }

        /// <summary>
        /// 根据资源属性添加后缀
        /// </summary>
        /// <returns></returns>
        public string GetFileTag()
        {
            // Returns an empty string for any file type not handled below.
            string strResult = "";
            string strSplit = "_";
            if (strFileType == ResFileType.SOURCE.ToString())
            {
                // 增加风格tag
                strResult = FileTags.SOURCE;
                if (string.IsNullOrEmpty(strStyleType) == false && strStyleType != ResStyle.NONE.ToString())
                {
                    strResult = strResult + strSplit + strStyleType;
                }
            }
            else if (strFileType == ResFileType.UNITY_PACKAGE.ToString())
            {
                // The style is appended only when a Unity version is present. For example, version
                // U3D2017.4.5f1 with style pixar gives package_U3D2017.4.5f1_pixar, while an empty
                // version gives just package, whatever the style.
                strResult = FileTags.PACKAGE;
                if (string.IsNullOrEmpty(strUnityVersion) == false)
                {
                    strResult = strResult + strSplit + strUnityVersion;
                    if (string.IsNullOrEmpty(strStyleType) == false)
                    {
                        strResult = strResult + strSplit + strStyleType;
                    }
                }
            }
            else if (strFileType == ResFileType.CONFIG.ToString())
            {
                strResult = FileTags.CONFIG;
                if (string.IsNullOrEmpty(strStyleType) == false && strStyleType != ResStyle.NONE.ToString())
                {
                    strResult = strResult + strSplit + strStyleType;
                }
            }
            else if (strFileType == ResFileType.PLATFORM_FILE.ToString())
            {
                // Starts from the lower-cased platform, then adds the lod, the Unity version and
                // the style in that order, each only when set. For example, platform pc with lod
                // string LOD0 and no version or style gives pc_LOD0, the value of
                // FileTags.PC_LOD0.
                strResult = strPlatForm;
                if (string.IsNullOrEmpty(strLodType) == false && strLodType != ResLod.NONE.ToString())
                {
                    strResult = strResult + strSplit + strLodType;
                }
                if (string.IsNullOrEmpty(strUnityVersion) == false)
                {
                    strResult = strResult + strSplit + strUnityVersion;
                }
                if (string.IsNullOrEmpty(strStyleType) == false && strStyleType != ResStyle.NONE.ToString())
                {
                    strResult = strResult + strSplit + strStyleType;
                }
            }
            return strResult;
        }
    }

    public class UploadCilentData
    {
        public int count;
        public UploadResult result;
    }

    public class UploadResult
    {
        /// <summary>
        /// The overall flag for the batch; the outcome for each file is in that UploadFileResult's
        /// bSuccess and FileUploadErrMsg.
        /// </summary>
        public bool bSuccess;
        public string ErrMsg;
        public System.Collections.Generic.List<UploadFileResult> uploadFileResults;

        public UploadResult(bool bSuccess ,string err , 
            System.Collections.Generic.List<UploadFileResult> FileResults)
        {
            this.bSuccess = bSuccess;
            this.ErrMsg = err;
            this.uploadFileResults = FileResults;
        }

        /// <summary>
        /// The parameterless constructor leaves uploadFileResults null.
        /// </summary>
        public UploadResult()
        {

        }
    }


    public class UploadFileResult
    {
        public string UploadId;
        public string LocalPath;
        public string FileTag;
        public string LogoTag;
        public string DentryId;
        public string FileMD5;
        public long FileSize;
        public string FileCreateTime;
        public string FileExt;
        public string FileServerPath;
        public string FileMime;
        public string FileUploadErrMsg;
        public bool bSuccess;
    }


    /// <summary>
    /// Public snake_case fields, so a serializer maps each one to a key of the same name.
    /// </summary>
    [Serializable]
    class CsUploadBody
    {
        public string dentry_id;
        public string file_path;
        public string service_id;
        public string parent_id;
        public string path;
        public int type;
        public string inode_id;
        public string name;
        public int scope;
        public string uid;
        public int hits;
        public string create_at;
        public string update_at;
        public string expire_at;
        public int flag;
        public int valid;
        public string s3_url;

        /// <summary>
        /// Created together with the body, so inode is not null when a parsed response simply has
        /// no inode key.
        /// </summary>
        public InodeItem inode = new InodeItem();

        [Serializable]
        public class InodeItem
        {
            /// <summary>
            /// The defaults are zero and empty strings, so missing values read as empty rather than
            /// null.
            /// </summary>
            public int size = 0;
            public string inode_id = string.Empty;
            public string md5 = string.Empty;
            public string mime = string.Empty;
            public string ext = string.Empty;
            public string create_at = string.Empty;
        }
    }
}
