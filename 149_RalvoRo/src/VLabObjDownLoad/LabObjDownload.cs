/*
 * Fetches lab element packages and code-project DLL packages from a materials service, decides
 * which ones need downloading by comparing server versions with local describe files or local
 * archives, and extracts them beside a shared store path. Each constructor starts one workflow on
 * a coroutine hosted by a single monoDownLoad GameObject: listing elements, collecting
 * dependencies from a lab file, or fetching one DLL package. Element downloads go through the
 * shared NDDownLoadQueue, whose per-ID progress callbacks update the pending list and the overall
 * progress fraction. The object is a CustomYieldInstruction, so a caller can yield on it until
 * progress reaches 1; the static request URL and store path are shared by every instance.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using LitJson;
using System.Collections;
using Ionic.Zip;
using System.Collections.Generic;
using RalvoRo;
using RalvoRo.LabFramework;

namespace VLabObjDownLoad
{
    /// <summary>
    /// Works as a yieldable handle: yielding it from a coroutine suspends until progress reaches 1,
    /// which every workflow sets on completion, on an empty result, or after a failed request.
    /// </summary>
    public class LabObjDownLoad : CustomYieldInstruction
    {
        /// <summary>
        /// Static, so initMono in any constructor replaces it for every instance, including
        /// requests still in flight that read it later.
        /// </summary>
        public static string eleRequestURL = "http://materials-service.example/v0.1/materials/urls";
        /// <summary>
        /// Set by StartDllDownLoad once a DLL package is accepted; the extraction paths read its
        /// name.
        /// </summary>
        private CodeProjectDllZip currentDllZip = null;
        public static int DllID = 10;
        /// <summary>
        /// Overall fraction in the range 0 to 1; element workflows average per-package progress
        /// into it, and DLL workflows jump to 1 when done.
        /// </summary>
        float progress = 0;
        public float Progress { get { return progress; } }
        /// <summary>
        /// Scratch sum of per-package progress, reset at the start of each progress callback before
        /// the average is taken.
        /// </summary>
        float progressCount = 0;
        /// <summary>
        /// Receives this instance and the current fraction; element workflows call it on every
        /// queue progress event, DLL workflows while the file downloads.
        /// </summary>
        public Action<LabObjDownLoad, float> ProgressAcion;
        public Action DllLoadCallBack;
        /// <summary>
        /// Package handled by the single-package constructor; InnerSignalDownLoadProgress matches
        /// queue callbacks against its ID.
        /// </summary>
        public LabObjZip currentlabObj = null;
        /// <summary>
        /// Generic and Business components merged by the parameterless GetServerDllZipList; when
        /// filled, they are appended to the element list before filtering.
        /// </summary>
        List<LabObjZip> dllComponnetList = null;
        /// <summary>
        /// Reads progress live, so the waiting coroutine resumes on the frame after any workflow
        /// sets it to 1.
        /// </summary>
        public override bool keepWaiting
        {
            get
            {
                return progress < 1f;
            }
        }

        /// <summary>
        /// Shared set-up for most constructors: creates the host GameObject only when no
        /// monoDownLoad instance exists yet, then overwrites the status filter, the static request
        /// URL and the global store path, and empties the pending list left from any earlier run.
        /// </summary>
        void initMono(string downLoadStorePath, string strEleState,string strEleReqURL)
        {
            if (monoDownLoad.Instantce == null)
            {
                GameObject monoGo = new GameObject("LabObjDownGO");
                monoGo.AddComponent<monoDownLoad>();
            }
            eleState = strEleState;
            eleRequestURL = strEleReqURL;
            ConstantData.LabObjDownStorePath = downLoadStorePath;
            m_needDownLoadList.Clear();
        }
        #region "加载实验固件"
        /// <summary>
        /// 从URL请求拉取实验固件列表
        /// </summary>
        /// <param name="reqURL">asset-type-url</param>
        public LabObjDownLoad(string reqURL, string reqState, string moduleVersion, Action<List<LabObjZip>> loadCallBack)
        {
            eleState = reqState;
            if (monoDownLoad.Instantce == null)
            {
                GameObject monoGo = new GameObject("LabObjDownGO");
                monoGo.AddComponent<monoDownLoad>();
            }
            monoDownLoad.Instantce.StartCoroutine(RequestElementList(reqURL, reqState, moduleVersion, loadCallBack));
        }
        /// <summary>
        /// 根据实验文件来下载元素到固定位置（开发模式下）
        /// </summary>
        public LabObjDownLoad(string labFile,string downLoadStorePath,string eleState,string eleReqURL)
        {
            initMono(downLoadStorePath, eleState, eleReqURL);
            DownLoadFileFromLabMainFile(labFile);
        }

        /// <summary>
        /// Lists every element for this terminal up to vModuleVersion and downloads those that are
        /// missing or outdated; the terminal value is PublishStandalone with underscores removed,
        /// the same form used in every request.
        /// </summary>
        public LabObjDownLoad(string downLoadStorePath, string vModuleVersion,bool isobj, string reqState,string eleReqURL)
        {
            initMono(downLoadStorePath, eleState, eleReqURL);
            
            string terminal = LabConstants.PublishStandalone.Replace("_", "");
            monoDownLoad.Instantce.StartCoroutine(GetAllLabElements(eleReqURL, reqState, terminal, vModuleVersion));
        }
        /// <summary>
        /// 下载实验固件
        /// </summary>
        /// <param name="labObjZip">实验固件</param>
        /// <param name="downLoadStorePath">下载固件保存的目录</param>
        public LabObjDownLoad(LabObjZip labObjZip, string downLoadStorePath, string eleState,string eleReqURL)
        {
            currentlabObj = labObjZip;
            initMono(downLoadStorePath, eleState, eleReqURL);
            DownLoadLabObjSignalPackage(labObjZip);
            
        }

        /// <summary>
        /// The saved file name is Name + PublishStandalone + LabObjZipExt under ObjZipFilePath, the
        /// same name UnGzipLabObj later opens as ObjZipFilePath + ObjZipFullName; progress comes
        /// back through InnerSignalDownLoadProgress under objZip.ID.
        /// </summary>
        public void DownLoadLabObjSignalPackage(LabObjZip objZip)
        {
            string eletFullName = objZip.Name + LabConstants.PublishStandalone + ConstantData.LabObjZipExt;
            CheckDirectory(objZip.ObjZipFilePath);
            DownLoadTask task = new DownLoadTask(objZip.Url, objZip.ObjZipFilePath, eletFullName, InnerSignalDownLoadProgress, objZip.ID);
            if (task != null)
            {
                NDDownLoadQueue.AddDownTask(task);
                NDDownLoadQueue.StartDown();
            }
        }

        /// <summary>
        /// The download queue is static and shared, so callbacks for other IDs are ignored here; at
        /// 1 the archive is extracted before listeners see the final value, which fills
        /// objIntroduct, Category and LabObjName first.
        /// </summary>
        private void InnerSignalDownLoadProgress(int id, float fProgress)
        {
            if(currentlabObj.ID ==id)
            {
                if (fProgress >= 1f)
                {
                    UnGzipLabObj(currentlabObj);
                }
                if (ProgressAcion != null)
                    ProgressAcion(this, fProgress);
            }
        }
        #endregion


        #region "加载实验组件"

        /// <summary>
        /// Create the v module downloader.
        /// </summary>
        /// <returns>The v module downloader.</returns>
        /// <param name="eleId">业务组件eleId</param>
        /// <param name="vModuleVersion">学习活动app-player_version</param>
        /// <param name="playerVersion">业务组件player_version</param>
        /// <param name="downLoadStorePath">下载路径</param>
        /// <param name="eleState">组件状态</param>
        /// <param name="eleReqURL">业务组件请求的URL</param>
        public static LabObjDownLoad CreateVModuleDownloader( int eleId, string vModuleVersion,string playerVersion,string downLoadStorePath,string eleState,string eleReqURL)
        {
            
            if(string.IsNullOrEmpty(playerVersion))
            {
                return new LabObjDownLoad(eleId, vModuleVersion, downLoadStorePath, eleState, eleReqURL);
            }
            else
            {
                return new LabObjDownLoad(eleId, vModuleVersion,playerVersion, downLoadStorePath, eleState, eleReqURL);
            }
        }

        /// <summary>
        /// 加载无playerVersion的业务组件
        /// </summary>
        /// <param name="vModuleVersion">实验活动的player_version</param>
        /// <param name="eleState">业务组件的状态</param>
        /// <param name="eleReqURL">组件的URL</param>
        public LabObjDownLoad(int eleId, string vModuleVersion,string downLoadStorePath, string eleState, string eleReqURL)
        {
            initMono(downLoadStorePath, eleState, eleReqURL);
            string vModuleParameter = GetModuleRequestParameters(eleId, string.Empty);

            monoDownLoad.Instantce.StartCoroutine(GetServerDllZipList(vModuleParameter,vModuleVersion,string.Empty));
        }

        
        /// <summary>
        /// 加载业务组件（带playerVersion）
        /// </summary>
        /// <param name="eleId">组件ID</param>
        /// <param name="vModuleVersion">学习活动的录入的player_version</param>
        /// <param name="playerVersion">从最大版本开始获取，业务players版本的集合</param>
        /// <param name="downLoadStorePath"></param>
        /// <param name="eleReqURL"></param>
        public LabObjDownLoad(int eleId, string vModuleVersion,string playerVersion,string downLoadStorePath, string eleState, string eleReqURL)
        {
            initMono(downLoadStorePath, eleState, eleReqURL);
            string vModuleParameter = GetModuleRequestParameters(eleId, playerVersion);
            monoDownLoad.Instantce.StartCoroutine(GetServerDllZipList(vModuleParameter,vModuleVersion,playerVersion));
        }

        /// <summary>
        /// Builds the query string for one component code; for example id 42, status PUBLISHED and
        /// playerVersion 2.0 give
        /// ?terminal=T&amp;statuses=PUBLISHED&amp;codes=42&amp;max_player_version=2.0, where T is
        /// PublishStandalone with underscores removed.
        /// </summary>
        string GetModuleRequestParameters(int id,string playerVersion)
        {
            StringBuilder sbSearch = new StringBuilder();
            sbSearch.Append("?");
            sbSearch.Append("terminal=").Append(LabConstants.PublishStandalone.Replace("_", ""));
            sbSearch.Append("&statuses=").Append(eleState);
            sbSearch.Append("&codes=").Append(id);
            if (!string.IsNullOrEmpty(playerVersion))
            {
                sbSearch.Append("&max_player_version=").Append(playerVersion);
            }
            return sbSearch.ToString();
        }

        /// <summary>
        /// Only the first array element is used, so the server is relied on to return the preferred
        /// build first; an empty or non-array response gives null, which StartDllDownLoad treats as
        /// nothing to download.
        /// </summary>
        public CodeProjectDllZip GetCodeProjectDllZip(string jsonstr)
        {
            CodeProjectDllZip dllZip = null;
            JsonData jsonData = JsonMapper.ToObject(jsonstr);
            if (jsonData != null && jsonData.IsArray && jsonData.Count > 0)
            {
                dllZip = new CodeProjectDllZip();
                dllZip.version = (string)jsonData[0]["version"];
                dllZip.name = (string)jsonData[0]["name"];
                dllZip.url = (string)jsonData[0]["url"];
            }
            return dllZip;
        }
        /// <summary>
        /// Polls the GET request every 0.1 s; a failed request still continues with a null package,
        /// so completion and the callbacks always follow.
        /// </summary>
        private IEnumerator GetServerDllZipList(string parameters, string vModuleVersion,string playerVersion)
        {
            string downloadUrl = eleRequestURL + parameters;
            WWW www = new WWW(downloadUrl);
            Debug.LogFormat("request from: {0}",downloadUrl);
            while (!www.isDone)
            {
                yield return new WaitForSeconds(0.1f);
            }
            CodeProjectDllZip dllZip = null;
            if (www.isDone && www.error == null)
            {
                dllZip = GetCodeProjectDllZip(www.text);
            }
            else
            {
                Debug.LogErrorFormat("isdone:{0}, error:{1}", www.isDone, www.error);
            }

            // The request is disposed only after the nested download coroutine has finished, since
            // the nested download is yielded first.
            yield return StartDllDownLoad(dllZip, vModuleVersion, playerVersion);
            www.Dispose();
        }

        /// <summary>
        /// Completes immediately, with progress 1 and both callbacks, when there is no package or
        /// the server build is not newer than vModuleVersion; otherwise it either downloads or
        /// re-extracts the local archive.
        /// </summary>
        private IEnumerator StartDllDownLoad(CodeProjectDllZip codeProjectDllZip, string vModuleVersion, string playerVersion)
        {
            // The first yield delays every completion path by at least one frame, so handlers
            // assigned just after the constructor returns are in place before they are invoked.
            yield return null;

            DLLDownState downState = CanDownloadDll(codeProjectDllZip, vModuleVersion);
            if (codeProjectDllZip == null || downState == DLLDownState.none)
            {
                progress = 1f;
                if (ProgressAcion != null)
                    ProgressAcion(this, progress);
                if (DllLoadCallBack != null)
                    DllLoadCallBack();
                yield break;
            }
            
            currentDllZip = codeProjectDllZip;
            switch (downState)
            {
                // Local copy missing or older than the server build: download it, and the download
                // coroutine itself sets progress and calls DllLoadCallBack.
                case DLLDownState.SeverDown:
                    yield return DownLoadDllPackage(codeProjectDllZip);
                    break;
                // Local describe file is already up to date, so only the archive already on disk
                // is extracted again.
                case DLLDownState.Compress:
                    UnGzipDllObj(currentDllZip);
                    progress = 1f;
                    if (ProgressAcion != null)
                        ProgressAcion(this, progress);
                    if (DllLoadCallBack != null)
                        DllLoadCallBack();
                    break;
                default:
                    progress = 1f;
                    if (ProgressAcion != null)
                        ProgressAcion(this, progress);
                    if (DllLoadCallBack != null)
                        DllLoadCallBack();
                    break;
            }
        }

        /// <summary>
        /// Saves the response as store/name + PublishStandalone + LabObjZipExt, the exact path
        /// UnGzipDllObj opens, replacing any earlier file, then extracts it.
        /// </summary>
        private IEnumerator DownLoadDllPackage(CodeProjectDllZip objZip)
        {
            CheckDirectory(ConstantData.LabObjDownStorePath);
            string eletFullName = objZip.name + LabConstants.PublishStandalone + ConstantData.LabObjZipExt;
            string filePath = ConstantData.LabObjDownStorePath + "/" + eletFullName;
            WWW www = new WWW(objZip.url);
            while (!www.isDone)
            {
                if (ProgressAcion != null)
                    ProgressAcion(this, www.progress);
                yield return new WaitForSeconds(0.1f);
            }
            if (www.isDone && www.error == null)
            {
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
                File.WriteAllBytes(filePath, www.bytes);
                UnGzipDllObj(currentDllZip);
            }
            www.Dispose();

            // Reached on success and on failure alike; progress becomes 1 and DllLoadCallBack
            // runs, but ProgressAcion is not called again after the loop.
            progress = 1f;
            if (DllLoadCallBack != null)
                DllLoadCallBack();
        }

        /// <summary>
        /// The unpack folder is the archive path without its extension; it is deleted first so
        /// files from an older build do not remain beside the new ones. Any failure is logged and
        /// returns false.
        /// </summary>
        private static bool UnGzipDllObj(CodeProjectDllZip labZip)
        {
            try
            {
                string unPackagePath = ConstantData.LabObjDownStorePath + "/" + labZip.name + LabConstants.PublishStandalone;
                if (Directory.Exists(unPackagePath))
                {
                    Directory.Delete(unPackagePath, true);
                }
                CheckDirectory(unPackagePath);
                using (ZipFile zip = new ZipFile(unPackagePath + ConstantData.LabObjZipExt))
                {
                    ExtractInside(zip, unPackagePath);
                }
            }
            catch (Exception ex)
            {
                Debug.LogErrorFormat("[LabObjDownload] extract ele[{0}] package exception: {1}", labZip.name, ex.Message);
                return false;
            }
            return true;
        }


        /// <summary>
        /// Three outcomes: none when the package is null or its version is not newer than
        /// vModuleVersion (for example 1.2 against 1.2), SeverDown when the local copy needs
        /// replacing, and Compress when the local copy is current.
        /// </summary>
        private DLLDownState CanDownloadDll(CodeProjectDllZip codeProjectDllZip, string vModuleVersion)
        {
            DLLDownState downState = DLLDownState.none;

            if (codeProjectDllZip != null && CheckNewVersion(vModuleVersion, codeProjectDllZip.version))//版本验证
            {
                if (LocalDllFileCheck(codeProjectDllZip))//先验证.ele文件内是否包含元素配置文件
                {
                    downState = DLLDownState.SeverDown;
                }
                else
                {
                    downState = DLLDownState.Compress;
                }
            }
            return downState;
            
        }

        /// <summary>
        /// Returns true when a download is needed. If the unpacked describe file is absent, the
        /// local .ele archive is examined instead; otherwise the describe file's version is
        /// compared with the server's.
        /// </summary>
        public bool LocalDllFileCheck(CodeProjectDllZip severCode)
        {
            bool result = true;
            string DLLunPackagePath = ConstantData.LabObjDownStorePath + "/" + severCode.name + LabConstants.PublishStandalone;
            string describeFilePath = DLLunPackagePath + "/" + severCode.name + ".raldedor";
            if (!File.Exists(describeFilePath))
            {
                result = GetdllFromEleZip(severCode);//先验证.ele文件
            }
            else
            {
                result = GetdllFromDescribeFile(severCode, describeFilePath);//再验证描述文件
            }

            return result;
        }

        /// <summary>
        /// True when the server version is newer than the version in the describe file, or when the
        /// describe file gives no version; false when the file is missing, empty or current.
        /// </summary>
        public static bool GetdllFromDescribeFile(CodeProjectDllZip severCode, string filePath)
        {
            bool result = false;
            JsonData jsonData = GetObjDescribeData(filePath);
            if (jsonData != null)
            {
                CodeProjectDllZip dllZip = new CodeProjectDllZip();
                JsonDataConveter.ToObjFromJson(jsonData, dllZip);
                if (CheckNewVersion(dllZip.version, severCode.version))
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Starts by removing the unpack folder, then rebuilds it from the local .ele archive,
        /// extracted into the store root, so the archive entries must include the name +
        /// PublishStandalone folder for the describe file to be found. No archive, or a failed
        /// extraction, counts as needing a download.
        /// </summary>
        private static bool GetdllFromEleZip(CodeProjectDllZip severCode)
        {
            bool result = false;
            string DLLunPackagePath = ConstantData.LabObjDownStorePath + "/" + severCode.name + LabConstants.PublishStandalone;
            if (Directory.Exists(DLLunPackagePath))
            {
                Directory.Delete(DLLunPackagePath, true);
            }
            string DLLFilePath = ConstantData.LabObjDownStorePath + "/" + severCode.name + LabConstants.PublishStandalone + ".ele";
            if (File.Exists(DLLFilePath))
            {
                if (!UnDllzipLabObj(severCode,DLLFilePath))//只读取描述文件需要解压出完整的包
                {
                     result = true;
                }
                else
                {
                    string describeFilePath = ConstantData.LabObjDownStorePath + "/" + severCode.name + LabConstants.PublishStandalone + "/" + severCode.name + ".raldedor";
                    result =  GetdllFromDescribeFile(severCode, describeFilePath);
                }
            }
            else
            {
                result = true;
            }
            return result;
        }


        /// <summary>
        /// Extracts into the store root rather than a per-package folder; any exception, including
        /// an entry that resolves outside the root, is reported as false.
        /// </summary>
        private static bool UnDllzipLabObj(CodeProjectDllZip severCode, string filePath)
        {
            try
            {
                CheckDirectory(ConstantData.LabObjDownStorePath);
                using (ZipFile zip = new ZipFile(filePath))
                {
                    ExtractInside(zip, ConstantData.LabObjDownStorePath);
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }


        #endregion

        #region "因实验文件来加载依赖的实验元素"
        /// <summary>
        /// Flow: read the lab file, collect the unique element IDs it references, turn them into a
        /// JSON request body, then post it with the flag that appends dllComponnetList to the
        /// server reply.
        /// </summary>
        void DownLoadFileFromLabMainFile(string labFile)
        {
            JsonData jsondataString = JsonMapper.ToObject(LoadLabDataFromMainFile(labFile));
            if (jsondataString == null)
            {
                StartDownLoad(null);
            }
            List<LabObjZip> objZipList = GetLabFileContainObj(jsondataString);
            string body = GetLabFileHttpBody(objZipList);
            monoDownLoad.Instantce.StartCoroutine(GetServerLabObjZipList(body, true));
        }

        /// <summary>
        /// Produces a JSON array with one filter object per element, for example two elements with
        /// IDs 5 and 7 give two objects whose codes are 5 and 7, each with the same terminal and
        /// statuses.
        /// </summary>
        string GetLabFileHttpBody(List<LabObjZip> list)
        {
            JsonData req = new JsonData();
            foreach (LabObjZip labObj in list)
            {
                JsonData data = new JsonData();
                data["terminal"] = LabConstants.PublishStandalone.Replace("_", "");
                data["codes"] = labObj.ID;
                data["statuses"] = eleState;
                req.Add(data);
            }
            return req.ToJson();
        }

        /// <summary>
        /// 实验元素的进度显示
        /// </summary>
        /// <param name="id"></param>
        /// <param name="fProgress"></param>
        private void FileDownLoadProgress(int id, float fProgress)
        {
            progressCount = 0;
            for (int i = 0; i < m_needDownLoadList.Count; i++)
            {
                if (m_needDownLoadList[i].ID == id)
                {
                    m_needDownLoadList[i].progress = fProgress;
                    if (fProgress >= 1f)
                    {
                        UnGzipLabObj(m_needDownLoadList[i]);
                    }
                }
                progressCount += m_needDownLoadList[i].progress;
            }
            progress = progressCount / m_needDownLoadList.Count;
        }
        #endregion
        /// <summary>
        /// 下载实验固件
        /// </summary>
        /// <param name="objZip">需要下载的固件</param>
        /// <param name="func">实验固件下载进度事件委托，需要实现带参的函数</param>
        public void DownLoadLabObjPackage(LabObjZip objZip, DownLoadProgress func = null)
        {
            string eletFullName = objZip.Name + LabConstants.PublishStandalone + ConstantData.LabObjZipExt;
            CheckDirectory(objZip.ObjZipFilePath);
            DownLoadTask task = new DownLoadTask(objZip.Url, objZip.ObjZipFilePath, eletFullName, func, objZip.ID);
            if (task != null)
            {
                NDDownLoadQueue.AddDownTask(task);
                NDDownLoadQueue.StartDown();
            }
        }

        /// <summary>
        /// Same averaging as FileDownLoadProgress; the division by Count is only reached from
        /// StartDownLoad, which registers this callback only for a non-empty list. Each package is
        /// extracted when its own progress reaches 1, and the full list is handed on once the
        /// average reaches 1.
        /// </summary>
        private void InnerDownLoadProgress(int id, float fProgress)
        {
            progressCount = 0f;
            for (int i = 0; i < m_needDownLoadList.Count; i++)
            {
                if (m_needDownLoadList[i].ID == id)
                {
                    m_needDownLoadList[i].progress = fProgress;
                    if (fProgress >= 1f)
                    {
                        UnGzipLabObj(m_needDownLoadList[i]);
                    }
                }
                progressCount += m_needDownLoadList[i].progress;
            }
            progress = progressCount / m_needDownLoadList.Count;
            if (progress >= 1f)
            {
                AddLabUnitToFrame(m_needDownLoadList);
            }
            if (ProgressAcion != null)
                ProgressAcion(this, progress);
        }

        /// <summary>
        /// Returns the live list, which StartDownLoad replaces with a new filtered list, so callers
        /// holding an older reference will not see later runs.
        /// </summary>
        public List<LabObjZip> GetNeedDownLoadList()
        {
            return m_needDownLoadList;
        }
        #region 工具方法
        /// <summary>
        /// 批量创建文件目录
        /// </summary>
        /// <param name="fileDirectory"></param>
        public static void CheckDirectory(string fileDirectory)
        {
            if (!Directory.Exists(fileDirectory))
                Directory.CreateDirectory(fileDirectory);
        }

        /// <summary>
        /// Validates every entry before anything is written, so one bad entry leaves the target
        /// untouched. The root gets a trailing separator so that a sibling folder such as target2
        /// does not pass the prefix test for target; for example an entry ../x.dll resolves outside
        /// the root and throws IOException. The second test accepts an entry that resolves to the
        /// root folder itself.
        /// </summary>
        private static void ExtractInside(ZipFile zip, string targetDir)
        {
            string root = Path.GetFullPath(targetDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            foreach (ZipEntry entry in zip)
            {
                string dest = Path.GetFullPath(Path.Combine(root, entry.FileName));
                if (!dest.StartsWith(root, StringComparison.Ordinal) && !string.Equals(dest + Path.DirectorySeparatorChar, root, StringComparison.Ordinal))
                    throw new IOException("Zip entry outside target folder: " + entry.FileName);
            }
            zip.ExtractAll(targetDir, ExtractExistingFileAction.OverwriteSilently);
        }

        /// <summary>
        /// 检查服务器上发布的实验文件是否比本地解压的版本要高，true则为发布的版本高
        /// </summary>
        /// <param name="curVersionStr">本地版本</param>
        /// <param name="serverVersionStr">服务器版本</param>
        /// <returns></returns>
        public static bool CheckNewVersion(string curVersionStr, string serverVersionStr)
        {
            if (string.IsNullOrEmpty(curVersionStr))
                return true;
            if (string.IsNullOrEmpty(serverVersionStr))
                return false;
            Version curVersion = new Version(curVersionStr);
            Version serverVersion = new Version(serverVersionStr);
            if (serverVersion > curVersion)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 从之前解压的LabObj中的LabObj.describe.json文件中，返回LabObj的信息对象
        /// </summary>
        /// <param name="filePath">LabObj.describe.json文件路径</param>
        /// <returns></returns>
        public static LabObjZip GetObjZipFromDescribeFile(string filePath)
        {
            JsonData jsonData = GetObjDescribeData(filePath);
            if (jsonData != null)
            {
                LabObjZip labObjZip = new LabObjZip();
                JsonDataConveter.ToObjFromJson(jsonData, labObjZip);
                return labObjZip;
            }
            return null;
        }

        /// <summary>
        /// 获取LabObj.describe.json文件的JsonData对象
        /// </summary>
        /// <param name="filePath">LabObj.describe.json文件路径</param>
        /// <returns></returns>
        public static JsonData GetObjDescribeData(string filePath)
        {
            if (File.Exists(filePath) )
            {
                File.SetAttributes(filePath, FileAttributes.Normal);
                string jsonStr = File.ReadAllText(filePath);
                if(!string.IsNullOrEmpty(jsonStr))
                    return JsonMapper.ToObject(jsonStr);
            }
            return null;
        }

        /// <summary>
        /// 通过比对之前解压的LabObj包，和服务器返回的LabObj对象信息，判断是否需要重新下载，过滤出要重新下载的对象集合
        /// </summary>
        /// <param name="serverZipList"></param>
        /// <returns></returns>
        private static List<LabObjZip> FilterLabObjZip(List<LabObjZip> serverZipList)
        {
            if (serverZipList == null)
                return null;
            List<LabObjZip> needDownloadList = new List<LabObjZip>();
            for (int i = 0; i < serverZipList.Count; i++)
            {
                //在本地找不到对应ID的固件描述文件，将服务器上需要下载的固件加入下载队列
                LabObjZip localLabObjZip = GetObjZipFromDescribeFile(serverZipList[i].DescribeFilePath + LabConstants.LabConfigSuffix);
                if (localLabObjZip == null || localLabObjZip.ID == 0)
                {
                    localLabObjZip = GetObjZipFromEleZip(serverZipList[i]);//检查本地的.ele文件
                    if (localLabObjZip == null || localLabObjZip.ID == 0)
                    {
                        needDownloadList.Add(serverZipList[i]);
                        continue;
                    }
                }
                //本地描述文件的LabObjZip信息
                if (localLabObjZip != null && localLabObjZip.ID != 0)
                {
                    //如果服务器版本更高，则加入下载队列
                    if (CheckNewVersion(localLabObjZip.LabObjVersion, serverZipList[i].LabObjVersion))
                    {
                        needDownloadList.Add(serverZipList[i]);
                    }
                }

            }
            return needDownloadList;
        }

        /// <summary>
        /// Extracting here also overwrites the unpack folder and fills objIntroduct, Category and
        /// LabObjName on objZip as a side effect of UnGzipLabObj.
        /// </summary>
        private static LabObjZip GetObjZipFromEleZip(LabObjZip objZip)
        {
            if (File.Exists(objZip.ObjZipFilePath + objZip.ObjZipFullName))
            {
                if(UnGzipLabObj(objZip))
                {
                    return GetObjZipFromDescribeFile(objZip.DescribeFilePath + LabConstants.LabConfigSuffix);
                }
            }
            return null;
        }
        /// <summary>
        /// 解压LabObj文件
        /// </summary>
        /// <param name="labZip">实验元素的实体对象</param>
        /// <returns>成功与否</returns>
        private static bool UnGzipLabObj(LabObjZip labZip)
        {
            try
            {
                CheckDirectory(labZip.UnPackagePath);
                using (ZipFile zip = new ZipFile(labZip.ObjZipFilePath + labZip.ObjZipFullName))
                {
                    ExtractInside(zip, labZip.UnPackagePath);
                }
                JsonData jsonData = GetObjDescribeData(labZip.DescribeFilePath + LabConstants.LabConfigSuffix);
                if (jsonData.ContainsKey("Introduct"))
                    labZip.objIntroduct = (string)jsonData["Introduct"];
                if (jsonData.ContainsKey("Category"))
                    labZip.Category = (string)jsonData["Category"];
                if (jsonData.ContainsKey("LabObjName"))
                    labZip.LabObjName = (string)jsonData["LabObjName"];

            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Packages still pending for the current run; replaced on each StartDownLoad and averaged
        /// by the progress callbacks.
        /// </summary>
        List<LabObjZip> m_needDownLoadList = new List<LabObjZip>();
        /// <summary>
        /// Status filter sent as statuses in every request; initMono overwrites it.
        /// </summary>
        public string eleState = "PUBLISHED";


        #endregion
        /// <summary>
        /// ServerList
        /// </summary>
        private List<LabObjZip> _ServerList = new List<LabObjZip>();

        /// <summary>
        /// Returns whichever list the last successful response produced; a failed request leaves
        /// the previous list in place.
        /// </summary>
        public List<LabObjZip> ServerResponseList
        {
            get
            {
                return _ServerList;
            }
        }

        /// <summary>
        /// GET query with terminal, status and max_player_version; on error the callback is not
        /// invoked at all and only an error is logged.
        /// </summary>
        IEnumerator RequestElementList(string reqURL, string reqState, string moduleVersion, Action<List<LabObjZip>> loadCallBack)
        {
            string terminal = LabConstants.PublishStandalone.Replace("_", "");
            string requestFullURL = string.Format("{0}?terminal={1}&statuses={2}&max_player_version={3}", reqURL, terminal, reqState, moduleVersion);
            WWW www = new WWW(requestFullURL);
            Debug.LogFormat("[LabObjDownload] RequestElementList: {0}", requestFullURL);
            while (!www.isDone)
            {
                yield return new WaitForSeconds(0.1f);
            }
            if (string.IsNullOrEmpty(www.error))
            {
                _ServerList = GetServerResponseList(www.text);
                if (loadCallBack != null)
                {
                    loadCallBack(_ServerList);
                }
            }
            else
            {
                Debug.LogErrorFormat("[LabObjDownload] RequestElementList error: {0} ",  www.error);
            }
            www.Dispose();
        }

        /// <summary>
        /// Posts the JSON body with an explicit JSON content type; Encoding.Default is the platform
        /// default code page. Whether or not the request succeeds, StartDownLoad runs on the
        /// current _ServerList, so a failure downloads whatever that list already held.
        /// </summary>
        IEnumerator GetServerLabObjZipList(string body,bool bNeedRequstDllComponent = false)
        {
            byte[] postData = Encoding.Default.GetBytes(body);
            Dictionary<string, string> head = new Dictionary<string, string>();
            head["Content-Type"] = "application/json";
            WWW www = new WWW(eleRequestURL, postData, head);
            Debug.LogFormat("[LabObjDownload] request:{0}, body:{1}", eleRequestURL, body);
            while (!www.isDone)
            {
                yield return new WaitForSeconds(0.1f);
            }

            if (www.isDone && www.error == null)
            {
                string str = www.text;
                _ServerList = GetServerResponseList(str);
            }
            else if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogErrorFormat("request element module package error: {0}, response: {1} ", www.error,www.text);
            }
            if(bNeedRequstDllComponent)
            {
                // Components are appended after the server reply, so duplicate IDs are kept and
                // each is filtered and queued separately.
                if(dllComponnetList!=null && dllComponnetList.Count>0)
                    _ServerList.InsertRange(_ServerList.Count, dllComponnetList);
            }
            StartDownLoad(_ServerList);
            www.Dispose();
        }


        /// <summary>
        /// The parameter shadows the static eleRequestURL field, so the URL passed in is the one
        /// used for the request.
        /// </summary>
        IEnumerator GetAllLabElements(string eleRequestURL, string reqStatus, string termial, string maxPlayerVersion)
        {
            string str = string.Format("{0}?terminal={1}&statuses={2}&max_player_version={3}", eleRequestURL, termial, reqStatus, maxPlayerVersion);
            WWW www = new WWW(str);
            Debug.LogFormat("[LabObjDownload] GetAllLabElements:{0}",str);
            while (!www.isDone)
            {
                yield return new WaitForSeconds(0.1f);
            }

            if (www.isDone && www.error == null)
            {
                string strElements = www.text;
                _ServerList = GetServerResponseList(strElements);
            }
            else if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogErrorFormat("request element module package error: {0}, response: {1} ", www.error, www.text);
            }
            if (dllComponnetList != null && dllComponnetList.Count > 0)
                _ServerList.InsertRange(_ServerList.Count, dllComponnetList);
            StartDownLoad(_ServerList);
            www.Dispose();
        }

        /// <summary>
        /// Runs two POST requests one after the other, Generic first and then Business, and merges
        /// them into dllComponnetList with Generic entries first; a failed or empty reply simply
        /// contributes nothing.
        /// </summary>
        IEnumerator GetServerDllZipList()
        {
            List<LabObjZip> BusinessComponents = null;
            List<LabObjZip> GenericComponents = null;
            JsonData req = new JsonData();
            JsonData data = new JsonData();
            data["terminal"] = LabConstants.PublishStandalone.Replace("_", "");
            data["statuses"] = eleState;
            data["type"] = "Generic";
            req.Add(data);
            byte[] postData = Encoding.Default.GetBytes(req.ToJson());
            Dictionary<string, string> head = new Dictionary<string, string>();
            head["Content-Type"] = "application/json";
            WWW www = new WWW(eleRequestURL, postData, head);
            while (!www.isDone)
            {
                yield return new WaitForSeconds(0.1f);
            }

            if (www.isDone && www.error == null)
            {
                string str = www.text;
                GenericComponents = GetServerResponseList(str);
            }
            www.Dispose();
            www = null;
            JsonData businessReq = new JsonData();
            JsonData businessData = new JsonData();
            businessData["terminal"] =LabConstants.PublishStandalone.Replace("_", "");
            businessData["statuses"] = eleState;
            businessData["type"] = "Business";
            businessReq.Add(businessData);
            byte[] businessPostData = Encoding.Default.GetBytes(businessReq.ToJson());
            Dictionary<string, string> businessHead = new Dictionary<string, string>();
            businessHead["Content-Type"] = "application/json";
            www = new WWW(eleRequestURL, businessPostData, businessHead);
            while (!www.isDone)
            {
                yield return new WaitForSeconds(0.1f);
            }

            if (www.isDone && www.error == null)
            {
                string str = www.text;
                BusinessComponents = GetServerResponseList(str);
                Debug.Log("BusinessComponents");
            }
            www.Dispose();
            www = null;

            if(GenericComponents!=null && GenericComponents.Count>0)
            {
                dllComponnetList = GenericComponents;
            }
            if(BusinessComponents!=null && BusinessComponents.Count>0)
            {
                if(dllComponnetList==null)
                {
                    dllComponnetList = BusinessComponents;
                }
                else
                {
                    // Appends in place, so when Generic results exist the Business entries are
                    // added to that same list object.
                    dllComponnetList.InsertRange(dllComponnetList.Count,BusinessComponents);
                }
            }
        }

        void AddLabUnitToFrame(List<LabObjZip> serverList)
        {
        }

        /// <summary>
        /// One entry per pending package in list order, duplicates and null categories included.
        /// </summary>
        public List<string> GetCategoryInfo()
        {
            List<string> CategoryList = new List<string>();
            for (int i = 0; i < m_needDownLoadList.Count; i++)
            {
                CategoryList.Add(m_needDownLoadList[i].Category);
            }
            return CategoryList;
        }

        #region "读取实验/元素对象"
        /// <summary>
        /// Returns the whole file as text, or null after logging when it cannot be opened or read.
        /// </summary>
        public static string LoadLabDataFromMainFile(string labPath)
        {
            try
            {
                FileStream f = new FileStream(labPath, FileMode.Open);
                StreamReader fSR = new StreamReader(f);
                string dataSchema = fSR.ReadToEnd();
                fSR.Close();
                f.Close();
                return dataSchema;
            }
            catch (Exception ex)
            {
                U3DUtil.LogAppError("LoadLabDataFromMainFile:" + ex.Message);
                return null;
            }
        }


        /// <summary>
        /// Each array item is parsed inside its own try, so an item with a missing key or a
        /// mismatched type is logged and skipped while the rest are kept; id and crc that fail to
        /// parse leave the default 0.
        /// </summary>
        private List<LabObjZip> GetServerResponseList(string jsonString)
        {
            List<LabObjZip> ServerList = new List<LabObjZip>();
            JsonData responseItems = JsonMapper.ToObject(jsonString);

            if (responseItems != null && responseItems.IsArray && responseItems.Count > 0)
            {
                for (int i = 0; i < responseItems.Count; i++)
                {
                    try
                    {
                        LabObjZip ServerInfo = new LabObjZip();
                        ServerInfo.LabObjVersion = (string)responseItems[i]["version"];
                        int.TryParse(responseItems[i]["id"].ToString(), out ServerInfo.ID);
                        ServerInfo.Url = (string)responseItems[i]["url"];
                        ServerInfo.Name = (string)responseItems[i]["name"];
                        ServerInfo.Standalone = (string)responseItems[i]["terminal"];
                        ServerInfo.classsificate = (string)responseItems[i]["type"];
                        ServerInfo.status = (string)responseItems[i]["status"];
                        uint.TryParse(responseItems[i]["crc"].ToString(), out ServerInfo.CRC);
                        ServerInfo.MiniLabPlayerVersion = (string)responseItems[i]["min_player_version"];
                        ServerInfo.Category = (string)responseItems[i]["min_player_version"];
                        ServerInfo.LabObjName = (string)responseItems[i]["cname"];
                        ServerInfo.SubClassify = (string)responseItems[i]["sub_class"];
                        ServerList.Add(ServerInfo);
                    }
                    catch (Exception ex)
                    {
                        U3DUtil.LogAppError("GetServerResponseList:" + ex.StackTrace);
                    }
                }
            }
            return ServerList;
        }

        /// <summary>
        /// Filters first and finishes at once with progress 1 when nothing needs downloading;
        /// otherwise every remaining package is queued with InnerDownLoadProgress, which later
        /// averages them.
        /// </summary>
        private void StartDownLoad(List<LabObjZip> serverGetList)
        {
            m_needDownLoadList = FilterLabObjZip(serverGetList);
            if (m_needDownLoadList == null || m_needDownLoadList.Count < 1)
            {
                progress = 1f;
                if (ProgressAcion != null)
                    ProgressAcion(this, progress);
                return;
            }
            for (int i = 0; i < m_needDownLoadList.Count; i++)
            {
                DownLoadLabObjPackage(m_needDownLoadList[i], InnerDownLoadProgress);
            }
        }
        #endregion

        /// <summary>
        /// 得到实验文件所包含依赖项的对象
        /// </summary>
        /// <param name="labData"></param>
        /// <returns></returns>
        public static List<LabObjZip> GetLabFileContainObj(JsonData labData)
        {
            Dictionary<int, LabObjZip> RepeatContainer = new Dictionary<int, LabObjZip>();
            List<LabObjZip> list = new List<LabObjZip>();
            List<LabObjZip> conLabObjList = GetJsonContainLabObj(labData);
            for (int i = 0; i < conLabObjList.Count; i++)
            {
                if (!RepeatContainer.ContainsKey(conLabObjList[i].ID))
                {
                    list.Add(conLabObjList[i]);
                    RepeatContainer.Add(conLabObjList[i].ID, conLabObjList[i]);
                }
            }
            RepeatContainer.Clear();
            return list;
        }

        /// <summary>
        /// 递归Json对象查找存在依赖项的节点
        /// </summary>
        /// <param name="dataList">JsonData对象</param>
        /// <returns></returns>
        private static List<LabObjZip> GetJsonContainLabObj(JsonData dataList)
        {
            List<LabObjZip> labObjZips = new List<LabObjZip>();
            if (dataList == null)
                return labObjZips;
            if (!dataList.IsArray)
            {
                if (!dataList.IsObject)
                    return labObjZips;
                foreach (string key in dataList.Inst_object.Keys)
                {
                    // LabObjectType pairs with ClassAndABName on the same object; both must be
                    // present with the right types, or the cast throws.
                    if (key.Equals("LabObjectType"))
                    {
                        LabObjZip labObj = new LabObjZip();
                        labObj.Name = (string)dataList["ClassAndABName"];
                        labObj.ID = (int)dataList["LabObjectType"];
                        labObjZips.Add(labObj);
                        continue;
                    }
                    else if(key.Equals("labObjType"))
                    {
                        LabObjZip labObj = new LabObjZip();
                        if (dataList.ContainsKey("name"))
                        {
                            labObj.Name = (string)dataList["name"];
                        }
                        if(string.IsNullOrEmpty(labObj.Name) && dataList.ContainsKey("classAndABName"))
                        {
                            labObj.Name = (string)dataList["classAndABName"];
                        }
                        labObj.ID = (int)dataList["labObjType"];
                        labObjZips.Add(labObj);
                        continue;
                    }
                    else if (key.Equals("DependenceId"))
                    {
                        string dependenceIdstr = dataList["DependenceId"].ToString();
                        string dependenceAbNamestr = string.Empty;
                        if (dataList.ContainsKey("DependenceABName"))
                        {
                            dependenceAbNamestr = (string)dataList["DependenceABName"];
                        }
                        // Both fields are lists separated by |, paired by position up to the
                        // shorter length; for example ids 3|8|9 with names a|b give (a,3) and
                        // (b,8), and 9 is dropped.
                        int[] dependenceIdSArr = RalvoRo.StringHelper.SplitInts(dependenceIdstr, "|");
                        string[] dependenceAbNameSArr = RalvoRo.StringHelper.SplitStrings(dependenceAbNamestr, "|");
                        if (dependenceIdSArr != null && dependenceAbNameSArr != null)
                        {
                            int length = Math.Min(dependenceIdSArr.Length, dependenceAbNameSArr.Length);
                            for (int i = 0; i < length; i++)
                            {
                                labObjZips.Add(new LabObjZip() { Name = dependenceAbNameSArr[i], ID = dependenceIdSArr[i] });
                            }
                        }
                        continue;
                    }
                    else if (key.Equals("SoleID"))
                    {
                        // Name defaults to empty when DrugABName is absent.
                        string soleIDAbNamestr = "";
                        int soleIDIDstr = 0;
                        if (dataList.ContainsKey("DrugABName"))
                        {
                            soleIDAbNamestr = (string)dataList["DrugABName"];
                        }
                        if (dataList.ContainsKey("SoleID"))
                        {
                            soleIDIDstr = (int)dataList["SoleID"];
                        }
                        labObjZips.Add(new LabObjZip() { Name = soleIDAbNamestr, ID = soleIDIDstr });
                        continue;
                    }
                    else if (dataList[key].IsArray && dataList[key].Count > 0)
                    {
                        for (int i = 0; i < dataList[key].Count; i++)
                        {
                            List<LabObjZip> temp = GetJsonContainLabObj(dataList[key][i]);
                            if (temp.Count > 0)
                            {
                                labObjZips.AddRange(temp);
                            }

                        }
                    }
                    else if (dataList[key].IsObject)
                    {
                        List<LabObjZip> temp = GetJsonContainLabObj(dataList[key]);
                        if (temp.Count > 0)
                            labObjZips.AddRange(temp);
                    }
                }
            }
            else
            {
                for (int i = 0; i < dataList.Count; i++)
                {
                    List<LabObjZip> temp = GetJsonContainLabObj(dataList[i]);
                    if (temp.Count > 0)
                    {
                        labObjZips.AddRange(temp);
                    }
                }
            }
            return labObjZips;
        }
    }
}
