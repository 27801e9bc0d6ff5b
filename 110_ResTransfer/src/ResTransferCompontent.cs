using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using ResTransfer.Common.RequestInterface;
using ResTransfer.Download;
using ResTransfer.FileCache;
using ResTransfer.HttpClient.NDRHttpClient;
using ResTransfer.RequestService;
using ResTransfer.Upload;
using ResTransfer.UserCenter;

namespace ResTransfer
{
    /// <summary>
    /// The host's facade of the resource transfer, with the members its callers use (045, 048, 073, 101, 110, 112,
    /// 154, 157): the services' hosts (the resource service "NDR"/QUANONEX, the content server CS, the user centre UC,
    /// the setting's unless set by Init or one by one), the user's token, creating and updating resources with their
    /// files and logos (ResUploadMgr), their details and lists, and their files: uploaded to the CS only, or downloaded
    /// by GUID through DownloadMgr's queue into the cache that Init opens. The user is the one of the token set.
    /// </summary>
    public class ResTransferCompontent
    {
        private static readonly ResTransferCompontent s_Instance = new ResTransferCompontent();
        public static ResTransferCompontent Instance { get { return s_Instance; } }

        private EnvInfo m_Env;

        /// <summary>The default hosts, from StreamingAssets/Config/ResTransferConfig.json (NdrHost, CsHost, UcHost) when it is there.</summary>
        private ResTransferCompontent()
        {
            string file = UnityEngine.Application.streamingAssetsPath + "/Config/ResTransferConfig.json";
            if (!System.IO.File.Exists(file)) return;
            var config = Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(file, System.Text.Encoding.UTF8));
            SetNDRHost((string)config["NdrHost"]);
            SetCSHost((string)config["CsHost"]);
            SetUCHost((string)config["UcHost"]);
        }

        /// <summary>
        /// Sets the hosts (with scheme: "http://host[/path]"), opens the download cache in cacheDir (when given) and
        /// calls back with the user id of the token set so far and the error, if any.
        /// </summary>
        public void Init(string ndrHost, string csHost, string ucHost, string bsHost, string projAlias, string cacheDir, CompoentInitFinished finished)
        {
            SetNDRHost(ndrHost);
            SetCSHost(csHost);
            SetUCHost(ucHost);
            m_Env.BSHost = bsHost;
            m_Env.ProjAlias = projAlias;
            string error = "";
            try
            {
                if (!string.IsNullOrEmpty(cacheDir)) FileCacheMgr.Instance.Init(cacheDir);
            }
            catch (Exception e)
            {
                error = "缓存初始化失败：" + e.Message;
            }
            if (finished != null) finished(UserId, error);
        }

        public void SetNDRHost(string host)
        {
            m_Env.NDRHost = host;
            QUANONEXRequestInterface.SetHost(host);
        }

        public string GetQUANONEXHost() { return m_Env.NDRHost; }

        public void SetCSHost(string host) { m_Env.CSHost = host; }

        public string GetCSHost() { return m_Env.CSHost; }

        public void SetUCHost(string host) { UCManager.Instance.Host = host; }

        public void SetMacToken(UcMacToken token) { UCManager.Instance.SetMacToken(token); }

        private static string UserId
        {
            get
            {
                var token = UCManager.Instance.GetMacToken(false);
                return token == null || token.UserId == null ? "" : token.UserId;
            }
        }

        /// <summary>The folder tag of a file of that kind (a ResFileType name) and platform, as FileInfoData.GetFileTag gives it.</summary>
        public string GetFileTag(string fileType, string platform)
        {
            return Tag(fileType, platform, "", "", "");
        }

        /// <summary>The download address of a file location of a resource ("${ref-path}/path" or "/path") on the CS.</summary>
        public string GetURLByFilePath(string location)
        {
            return GetCSHost() + "/v0.1/realUrl?path=/" + location.Substring(location.IndexOf("/") + 1);
        }

        /// <summary>
        /// Creates a resource with its file and a cover (as its part preview, "png"), under coverage; isUniqueName:
        /// refused when a resource of the same title is found there.
        /// </summary>
        public void CreateResource(FileInfoData fileInfo, string coverFile, ResourceInfoData resData, CreateResourceFinished finished,
            bool isUniqueName = false, string coverage = CoverageType.ORG_ND_OWNER)
        {
            if (resData != null && !string.IsNullOrEmpty(coverFile))
                resData.logoInfoData.Add(new LogoInfoItem(coverFile, LogoType.PartResPreview, CamPosition.NONE, LogoSize.NONE));
            var files = new List<FileInfoData> { fileInfo };
            if (!isUniqueName || resData == null)
            {
                ResUploadMgr.Instance.CreateResource(UserId, files, coverage, resData, finished);
                return;
            }
            QUANONEXRequestInterface.GetResListByCategory(resData.title, "0", "100", "", coverage, new string[0], list =>
            {
                if (list.IsSuccess && list.listRes.Exists(r => r != null && r.title == resData.title))
                {
                    resData.IsSuccess = false;
                    resData.ErrorMsg = "资源名称重复：" + resData.title;
                    if (finished != null) finished(resData);
                    return;
                }
                ResUploadMgr.Instance.CreateResource(UserId, files, coverage, resData, finished);
            });
        }

        /// <summary>Updates the resource's record to resData and replaces the files given (and resData's logos).</summary>
        public void UpdateResource(string resourceId, List<FileInfoData> files, ResourceInfoData resData, UpdateResourceFinished finished,
            string coverage = CoverageType.ORG_ND_OWNER)
        {
            if (resData != null) resData.ResourceID = resourceId;
            ResUploadMgr.Instance.UpdateResAndFiles(UserId, resourceId, files, resData, coverage, finished);
        }

        /// <summary>Replaces the resource's files, keeping the rest of its record.</summary>
        public void UpdateResourceFile(string resourceId, List<FileInfoData> files, UpdateResourceFinished finished, string coverage = CoverageType.ORG_ND_OWNER)
        {
            GetResDetail(resourceId, detail =>
            {
                if (!detail.IsSuccess)
                {
                    if (finished != null) finished(detail);
                    return;
                }
                UpdateResource(resourceId, files, detail, finished, coverage);
            });
        }

        /// <summary>Sends resData as the resource's record (no files).</summary>
        public void UpdateResourceInfo(string resourceId, ResourceInfoData resData, UpdateResourceFinished finished)
        {
            QUANONEXRequestInterface.UpdateResInfo(resourceId, ResourceApi.Instance.ChangeToResInfoBody(resData), finished);
        }

        /// <summary>Uploads the logo and puts it in the resource's preview under its tag (in coverage, else the resource's own).</summary>
        public void UpdateResLogoItem(string resourceId, LogoInfoItem logo, UpdateResourceLogoFinished finished, string coverage = null)
        {
            GetResDetail(resourceId, detail =>
            {
                if (!detail.IsSuccess)
                {
                    if (finished != null) finished(false, detail.ErrorMsg);
                    return;
                }
                detail.logoInfoData = new List<LogoInfoItem> { logo };
                if (coverage == null)
                    coverage = detail.coverages.Count > 0 ? detail.coverages[0].GetCoverage() : CoverageType.ORG_ND_OWNER;
                UpdateResource(resourceId, null, detail, result =>
                {
                    if (finished != null) finished(result.IsSuccess, result.ErrorMsg);
                }, coverage);
            });
        }

        public void GetResDetail(string resourceId, GetResourceDetailFinished finished)
        {
            QUANONEXRequestInterface.GetResDetail(resourceId, finished);
        }

        /// <summary>
        /// The page (index, size) of the category's resources named like keyword under coverage that are in status: the
        /// status is the coverage's fourth part ("Org/nd/OWNER/ONLINE", which force_status makes the server apply), so
        /// the server pages the resources in that status.
        /// </summary>
        public void GetResListByCategory(string category, string keyword, int index, int pageSize, GetResListFinished finished,
            ResLifeCycleStatus status, string coverage)
        {
            coverage = (string.IsNullOrEmpty(coverage) ? "//" : coverage) + "/" + status;
            QUANONEXRequestInterface.GetResListByCategory(keyword, index.ToString(), pageSize.ToString(), category, coverage, new string[0], finished);
        }

        /// <summary>
        /// Downloads the resource's file of that kind and platform into info.LocalFloder through DownloadMgr's queue,
        /// or answers the cached copy while the resource has not changed since it was fetched.
        /// </summary>
        public void GetResourceFile(DownloadInfoData info, GetResFileFinished finished)
        {
            string tag = Tag(info.FileType.ToString(), info.Platform, info.LodType == ResLod.NONE.ToString() ? "" : info.LodType, info.U3DVersion, info.StyleType);
            info.UserID = UserId;
            if (string.IsNullOrEmpty(info.ExistFilePath))
                info.ExistFilePath = FileCacheMgr.Instance.GetFilePathByResourceId(info.ResourceId, tag, false);
            DownloadMgr.Instance.AddDownloadWork(JsonConvert.SerializeObject(info), tag, json =>
            {
                var result = JsonConvert.DeserializeObject<DownloadResult>(json);
                if (string.IsNullOrEmpty(result.Error) && !result.IsExistFile && !string.IsNullOrEmpty(result.LocalPath))
                    FileCacheMgr.Instance.SaveFileCache(result.ResourceId, tag, result.LocalPath, result.FileSize, result.FileMD5, result.LastUpdateTime, false);
                if (finished != null) finished(result);
            });
        }

        /// <summary>154's form: the same download; progress and important are not reported by the queue.</summary>
        public void GetResourceFile(DownloadInfoData info, GetResFileFinished finished, Action<float> progress, bool important)
        {
            GetResourceFile(info, finished);
        }

        /// <summary>Uploads the files to the CS with a session of coverage, without a resource record (the dentries come back).</summary>
        public void UploadFileToCS(List<FileInfoData> files, UploadFileFinished finished, string coverage)
        {
            ResourceApi.Instance.SendUploadRequest("none", UserId, coverage, session =>
            {
                if (!string.IsNullOrEmpty(session.errorMsg) || string.IsNullOrEmpty(session.session_id))
                {
                    if (finished != null) finished(new UploadResult(false, string.IsNullOrEmpty(session.errorMsg) ? "上传错误，获取session失败" : session.errorMsg, new List<UploadFileResult>()));
                    return;
                }
                ResUploadService.Instance.UploadFiles(files, null, session, result =>
                {
                    if (finished != null) finished(result);
                }, null);
            });
        }

        private static string Tag(string fileType, string platform, string lod, string unityVersion, string style)
        {
            var file = new FileInfoData("");
            file.strFileType = fileType;
            file.strPlatForm = platform;
            file.strLodType = lod;
            file.strUnityVersion = unityVersion;
            file.strStyleType = style;
            return file.GetFileTag();
        }
    }
}
