/*
 * Validates resource metadata and local files, then runs an asynchronous chain that creates or
 * updates a resource record. It asks ResourceApi for an upload session, uploads files and logos
 * through ResUploadService, merges the returned server paths into the record's techInfoData and
 * preview dictionaries, and sends the record through the request interface. CreateResource and
 * UpdateResAndFiles nest these steps in callbacks and call ResTaskMgr.CheckResTaskIsRequest before
 * and after the upload; a false result ends the flow with a failed ResourceInfoData instead of
 * touching the record. Per-file progress callbacks live in one shared dictionary keyed by upload
 * ID, filled before the upload and nulled per ID once its progress reaches 1. DeleteResLogos trims
 * preview entries and pushes the record without uploading anything, and the Check helpers return
 * an empty string when valid or a message that is handed to the finished callback.
 */
using System;
using System.Collections.Generic;
namespace ResTransfer.Upload
{
    using Common.RequestInterface;
    using HttpClient.JavaHttpClient;
    using HttpClient.JavaHttpClient.JsonData;
    using HttpClient.NDRHttpClient;
    using HttpClient.NDRHttpClient.JsonData;
    // NDRHttpClient.ResourceApi names the namespace by its last part, and NDRRequestInterface is QUANONEXRequestInterface
    using NDRHttpClient = ResTransfer.HttpClient.NDRHttpClient;
    using NDRRequestInterface = ResTransfer.Common.RequestInterface.QUANONEXRequestInterface;
    using Log;
    using Newtonsoft.Json;
    using RequestService;
    using System.IO;
    using System.Text.RegularExpressions;
    using UnityEngine;
    using UnityEngine.Profiling;

    /// <summary>
    /// Single shared manager. Every call goes through Instance, so the progress dictionary below is
    /// shared by all uploads in flight.
    /// </summary>
    public class ResUploadMgr
    {
        private static ResUploadMgr instance = null;

        public static ResUploadMgr Instance
        {
            get
            {
                // The instance is created lazily on the first read of Instance, and every later
                // read returns that same object.
                if (instance == null) instance = new ResUploadMgr();
                return instance;
            }
        }


        #region "进度回调字典"
        /// <summary>
        /// Maps a file's strUploadID to its progress callback. Entries are added before an upload
        /// starts. When a file finishes, its value is set to null and the key is not removed, so
        /// the key set only grows. Registering the same upload ID twice replaces the earlier
        /// callback.
        /// </summary>
        Dictionary<string, System.Action<UploadProgress>> progressActions = new Dictionary<string, System.Action<UploadProgress>>();

        /// <summary>
        /// 上传进度回调字典
        /// </summary>
        public Dictionary<string, System.Action<UploadProgress>> ProgressActions { get { return progressActions; } }
        #endregion

        #region "上传接口"
        /// <summary>
        /// 创建资源入口
        /// </summary>
        /// <param name="strUserID"></param>
        /// <param name="listFileData"></param>
        /// <param name="strCoverage"></param>
        /// <param name="resData">包含从NDR中同步的缩略图信息和技术数据。如果是直接上传，创建一个新的ResourceInfoData 对象</param>
        /// <param name="finished"></param>
        public void CreateResource(string strUserID, List<FileInfoData> listFileData,string strCoverage, ResourceInfoData resData, CreateResourceFinished finished)
        {
            // CheckUploadInfo treats "none" as create mode, which requires at least one existing
            // non-preview file. The same value is sent to SendUploadRequest, and the new
            // resource's ID comes back later as getUrlResult.uuid.
            string strResourceID = "none";

            //参数基础校验
            string errorMsg = CheckUploadInfo(strResourceID, strUserID, listFileData, resData != null ? resData.logoInfoData : null, strCoverage, resData);
            // A validation message is reported only through finished. The task is dropped from
            // ResTaskMgr before the report, so a rejected request leaves no task registered.
            if (!string.IsNullOrEmpty(errorMsg) && finished != null)
            {
                //参数非法，回调报错
                if (resData == null) resData = new ResourceInfoData();
                ResTaskMgr.Instance.DelResTask(resData.ResTaskID);
                resData.IsSuccess = false;
                resData.ErrorMsg = errorMsg;
                finished(resData);
                return;
            }

            // Progress callbacks must be registered before SendUploadRequest, because the progress
            // handler further down looks them up by upload ID. A file without an upload ID or
            // without a callback receives no progress reports.
            for (int i = 0; i < listFileData.Count; i++)
            {
               
               if (null != listFileData[i].strUploadID && null != listFileData[i].ProgressAction)
                {
                    progressActions[listFileData[i].strUploadID] = listFileData[i].ProgressAction;
                }
            }
            //获取上传Url信息
            NDRHttpClient.ResourceApi.Instance.SendUploadRequest(strResourceID, strUserID, strCoverage, delegate (UploadResponceBody getUrlResult)
            {

                // Because && binds tighter than ||, this branch runs when errorMsg is non-empty,
                // or when session_id is empty and finished is not null.
                if (!string.IsNullOrEmpty(getUrlResult.errorMsg) ||
                string.IsNullOrEmpty(getUrlResult.session_id) && finished != null)
                {
                    // The failure goes out on a fresh object, so the caller's resData is left
                    // unmarked on this path.
                    ResourceInfoData resCreate = new ResourceInfoData();
                    resCreate.IsSuccess = false;
                    resCreate.ErrorMsg = "上传错误，获取session失败";
                    finished(resCreate);
                    ResTaskMgr.Instance.DelResTask(resData.ResTaskID);
                    return;
                }


                //上传
                if (ResTaskMgr.Instance.CheckResTaskIsRequest(resData.ResTaskID))
                {
                    
                    // The logos uploaded are the same resData.logoInfoData list whose file paths
                    // CheckUploadInfo already checked.
                    List<LogoInfoItem> listLogoData = resData.logoInfoData;
                    // UploadFiles receives the session response and two callbacks. The first gets
                    // the final UploadResult. The second is called with a dictionary from upload
                    // ID to a progress fraction.
                    ResUploadService.Instance.UploadFiles(listFileData, listLogoData, getUrlResult, delegate (UploadResult uploadResult)
                    {
                        // As above, && groups first: the upload fails when bSuccess is false, or
                        // when ErrMsg is non-empty and finished is not null.
                        if (!uploadResult.bSuccess ||
                            (!string.IsNullOrEmpty(uploadResult.ErrMsg) && finished!=null))
                        {
                            ResourceInfoData resCreate = new ResourceInfoData();
                            resCreate.IsSuccess = false;
                            resCreate.ErrorMsg = uploadResult.ErrMsg;
                            finished(resCreate);
                            ResTaskMgr.Instance.DelResTask(resData.ResTaskID);
                            return;
                        }
                        else if (!ResTaskMgr.Instance.CheckResTaskIsRequest(resData.ResTaskID))
                        {
                            //因某种原因被取消，传回资源接口禁止使用
                            resData.IsSuccess = false;
                            // This second task check catches a task that stopped being requested
                            // while the upload ran. Here the caller's own resData is marked failed
                            // and returned, not a new object.
                            resData.ErrorMsg = "上传任务被中断";
                            finished(resData);
                        }
                        else //成功回调
                        {
                          
                            if (resData != null)
                            {
                                // The new record's ID is the uuid from the session response, not
                                // anything the caller passed in.
                                resData.ResourceID = getUrlResult.uuid;

                                //上传资源成功设置资源技术信息和预览图信息
                                SetResourceTechInfo(resData, uploadResult);

                                // The body is built only after SetResourceTechInfo has merged the
                                // uploaded paths. Reversing the two steps would send the record
                                // without its new file locations and previews.
                                ResInforBody resInfoBody= NDRHttpClient.ResourceApi.Instance.ChangeToResInfoBody(resData);

                                // The ResourceInfoData passed to finished is the one returned by
                                // CreateNewResource, not resData. DelResTask below runs right
                                // after the request is sent, without waiting for this reply.
                                NDRRequestInterface.CreateNewResource(resData.ResourceID, resInfoBody, delegate (ResourceInfoData retResData)
                                {
                                    finished(retResData);
                                });
                                ResTaskMgr.Instance.DelResTask(resData.ResTaskID);
                            }
                        }

                    }, delegate (Dictionary<string, float> dict)
                    {
                        // The keys are copied to a list so the loop can assign into
                        // progressActions without enumerating that dictionary at the same time.
                        List<string> listIDs = new List<string>(progressActions.Keys);
                        foreach (string strID in listIDs)
                        {
                            foreach (var id in dict.Keys)
                            {
                                // strID comes from the key snapshot, so the indexer finds it. Its
                                // value may already be null for a file that reached 100% earlier.
                                System.Action<UploadProgress> act = progressActions[strID];
                                // A callback fires only for IDs present both in the registered set
                                // and in this report, and only while the callback is not null. The
                                // nested loops cost registered IDs times reported IDs on every
                                // report.
                                if (strID == id && act != null)
                                {
                                    // The lambda captures dict and id, so the UploadProgress reads
                                    // dict[id] each time it is evaluated rather than holding a
                                    // copied number.
                                    act(new UploadProgress(() => { return dict[id]; }));
                                    // Once a fraction reaches 1, for example 1.0, the callback is
                                    // delivered that last value and then set to null. The act !=
                                    // null check then skips later reports for that ID.
                                    if (dict[id] >= 1)
                                    {
                                        //回调了数据100 % 解绑
                                        if (progressActions.ContainsKey(id))
                                            progressActions[id] = null;
                                    }
                                }

                            }
                        }

                    });
                }
                else
                {
                    ResourceInfoData resCreate = new ResourceInfoData();
                    resCreate.IsSuccess = false;

                    resCreate.ErrorMsg = "中断状态，资源禁止被上传CS服务器";
                    finished(resCreate);
                    ResTaskMgr.Instance.DelResTask(resData.ResTaskID);
                }
            });
    }

        /// <summary>
        /// 更新资源与文件信息  支持为tech为url情况下更新。过滤tech上传
        /// </summary>
        /// <param name="strUserID"></param>
        /// <param name="resourceId"></param>
        /// <param name="listFileData"></param>
        /// <param name="resData"></param>
        /// <param name="strCoverage"></param>
        /// <param name="finished"></param>
        public void UpdateResAndFiles(string strUserID, string resourceId, List<FileInfoData> listFileData, ResourceInfoData resData,string strCoverage, UpdateResourceFinished finished)
        {

            // Here resourceId is not "none", so it must match the GUID pattern. In this update
            // mode listFileData is not checked for existing files; only logo paths, the user, the
            // coverage and the metadata are checked.
            string errorMsg = CheckUploadInfo(resourceId, strUserID, listFileData, resData != null ? resData.logoInfoData : null, strCoverage , resData);
            if (!string.IsNullOrEmpty(errorMsg) && finished != null)
            {
                if (resData == null) resData = new ResourceInfoData();
                ResTaskMgr.Instance.DelResTask(resData.ResTaskID);
                //参数非法，回调报错
                resData.IsSuccess = false;
                resData.ErrorMsg = errorMsg;
                finished(resData);
                return;
            }

            // listFileData may be null for an update that only changes metadata or logos, so
            // registration is guarded.
            if (listFileData != null) {
                for (int i = 0; i < listFileData.Count; i++)
                {
                    
                    if (null!=listFileData[i].strUploadID && null != listFileData[i].ProgressAction)
                    {
                        progressActions[listFileData[i].strUploadID] = listFileData[i].ProgressAction;
                    }

                }
            }
            //获取上传Url信息
            NDRHttpClient.ResourceApi.Instance.SendUploadRequest(resourceId, strUserID, strCoverage, delegate (UploadResponceBody getUrlResult)
            {
                // Same grouping as in CreateResource: a non-empty errorMsg always fails, while an
                // empty session_id fails only when finished is not null.
                if (!string.IsNullOrEmpty(getUrlResult.errorMsg) ||
                string.IsNullOrEmpty(getUrlResult.session_id) && finished != null)
                {
                    ResourceInfoData resCreate = new ResourceInfoData();
                    resCreate.IsSuccess = false;
                    resCreate.ErrorMsg = "上传错误，获取session失败";
                    finished(resCreate);
                    ResTaskMgr.Instance.DelResTask(resData.ResTaskID);
                    return;
                }

                //上传
                if (ResTaskMgr.Instance.CheckResTaskIsRequest(resData.ResTaskID))
                {
                    // An upload runs only when there are files or logos to send. Otherwise the
                    // flow goes straight to the metadata-only UpdateResInfo in the else branch.
                    if (listFileData != null || resData.logoInfoData!=null)
                    {
                        ResUploadService.Instance.UploadFiles(listFileData, resData.logoInfoData, getUrlResult, delegate (UploadResult uploadResult)
                        {
                            if (!uploadResult.bSuccess ||
                            (!string.IsNullOrEmpty(uploadResult.ErrMsg) && finished!=null))
                            {
                                ResourceInfoData resCreate = new ResourceInfoData();
                                resCreate.IsSuccess = false;
                                resCreate.ErrorMsg = uploadResult.ErrMsg;
                                finished(resCreate);
                                ResTaskMgr.Instance.DelResTask(resData.ResTaskID);
                                return;
                            }
                            else if (!ResTaskMgr.Instance.CheckResTaskIsRequest(resData.ResTaskID))
                            {
                                //因某种原因被取消，传回资源接口禁止使用
                                resData.IsSuccess = false;
                                resData.ErrorMsg = "上传任务被中断";
                                finished(resData);
                            }
                            else //成功回调
                            {
                                // An empty result list means nothing file-related changed, so only
                                // the metadata is sent. Non-empty results are first merged into
                                // the record's existing entries.
                                if (uploadResult != null && uploadResult.uploadFileResults.Count != 0)
                                {
                                    //上传资源成功设置资源技术信息和预览图信息
                                    SetResTechInfoAndPreview(resData, uploadResult);

                                    // The body is built after the merge so the update carries the
                                    // new locations. The reply from UpdateResInfo, not resData,
                                    // reaches finished.
                                    ResInforBody resInfoBody = NDRHttpClient.ResourceApi.Instance.ChangeToResInfoBody(resData);

                                    NDRRequestInterface.UpdateResInfo(resData.ResourceID, resInfoBody, delegate (ResourceInfoData retResData)
                                    {
                                        finished(retResData);
                                    });

                                    ResTaskMgr.Instance.DelResTask(resData.ResTaskID);
                                }
                                else //标签、多语言更新
                                {
                                    // With no upload results, the record is sent as it is, for
                                    // example with changed tags or titles.
                                    ResInforBody resInfoBody = NDRHttpClient.ResourceApi.Instance.ChangeToResInfoBody(resData);

                                    NDRRequestInterface.UpdateResInfo(resData.ResourceID, resInfoBody, delegate (ResourceInfoData retData)
                                    {
                                        finished(retData);
                                    });
                                }
                            }

                        }, delegate (Dictionary<string, float> dict)
                        {
                            List<string> listIDs = new List<string>(progressActions.Keys);
                            foreach (string strID in listIDs)
                            {
                                foreach (var id in dict.Keys)
                                {
                                    System.Action<UploadProgress> act = progressActions[strID];
                                    if (strID == id && act != null)
                                    {
                                        act(new UploadProgress(() => { return dict[id]; }));
                                        if (dict[id] >= 1)
                                        {
                                            //回调了数据100 % 解绑
                                            if (progressActions.ContainsKey(id))
                                                progressActions[id] = null;
                                        }
                                    }
                                }
                            }

                        });

                    }
                    else //其他信息信息更新 
                    {
                        // With neither files nor logos, no session-based upload is made and the
                        // record's metadata is sent directly.
                        ResInforBody resInfoBody = NDRHttpClient.ResourceApi.Instance.ChangeToResInfoBody(resData);

                        NDRRequestInterface.UpdateResInfo(resData.ResourceID, resInfoBody, delegate (ResourceInfoData retData)
                        {
                            finished(retData);
                        });
                    }
                }
                else
                {
                    // The task was no longer requested when the session arrived, so nothing is
                    // uploaded and a new failed object is reported.
                    ResourceInfoData resCreate = new ResourceInfoData();
                    resCreate.IsSuccess = false;

                    resCreate.ErrorMsg = "中断状态，资源禁止被上传CS服务器";
                    finished(resCreate);
                    ResTaskMgr.Instance.DelResTask(resData.ResTaskID);

                }


            });

        }
        #endregion



        #region "删除资源"
        /// <summary>
        /// 删除资源（多级）缩略图，变成默认图
        /// </summary>
        /// <param name="resData">和资源资源IDtag对应的Key么 ， 资源基础信息，传入NDR时需要组合的</param>
        /// <param name="logoInfoData">删除缩略图的multikey logotag列表是除png外的所有tag</param>
        /// <param name="finished">结束回来</param>
        public void DeleteResLogos(ResourceInfoData resData, List<LogoInfoItem> logoInfoData, UpdateResourceFinished finished)
        {
            // CheckDeleteLogoInfo needs a non-empty logo list and the same metadata rules as
            // uploads. No files or IDs are checked.
            string errorMsg = CheckDeleteLogoInfo(resData, logoInfoData);
            if (!string.IsNullOrEmpty(errorMsg) && finished != null)
            {
                //参数非法，回调报错
                if (resData == null) resData = new ResourceInfoData();
                resData.IsSuccess = false;
                resData.ErrorMsg = errorMsg;
                finished(resData);
                return;
            }

            // Deletion only applies when the record already has previews; an empty or null preview
            // dictionary ends in the error branch below.
            if ( null != resData.preview && resData.preview.Count != 0)
            {
                // The keys are copied first because the loop removes entries from resData.preview.
                List<string> listStr = new List<string>(resData.preview.Keys);
                string tag = "";
                //透传非指定Logo

                for (int i = 0; i < logoInfoData.Count; i++)
                {
                    // GetLogoTag gives the preview key for each logo. Tags the record does not
                    // have are skipped. Removing "png" does not remove the derived "240" entry
                    // unless "240" is itself one of the tags.
                    tag = logoInfoData[i].GetLogoTag();
                    if (listStr.Contains(tag))
                    {
                        resData.preview.Remove(tag);
                    }
                }
                // Nothing is uploaded. The trimmed preview dictionary is sent with the rest of the
                // record, and the server's reply goes to finished.
                ResInforBody resInfoBody = NDRHttpClient.ResourceApi.Instance.ChangeToResInfoBody(resData);
                NDRRequestInterface.UpdateResInfo(resData.ResourceID, resInfoBody, delegate (ResourceInfoData retResData)
                {
                    finished(retResData);
                });

            }
            else
            {
                //资源在NDR上缩略图信息为空
                if (finished != null)
                {
                    if (resData == null) resData = new ResourceInfoData();
                    resData.IsSuccess = false;
                    // Reached when the record has no previews, so there is nothing to delete.
                    resData.ErrorMsg = "资源在NDR上缩略图信息为空";
                    finished(resData);
                    return;
                }
            }

        }

        #endregion

        #region "逻辑层"
        /// <summary>
        /// 设置资源技术信息，预览信息
        /// 对应url还是path需要对传入的字符区别
        /// </summary>
        /// <param name="resData">资源对象NDRBase对象</param>
        /// <param name="UploadResultData">资源上传后返回信息</param>
        private void SetResourceTechInfo(ResourceInfoData resData, UploadResult UploadResultData)
        {
            // Holds the first file-tagged result's entry, used as the fallback target of href when
            // no main file has set it.
            TechInfoItem keepFirstInfo = null;
            // When ErrMsg is non-empty, nothing is merged and the record is left as it was.
            if (resData != null && string.IsNullOrEmpty(UploadResultData.ErrMsg))
            {
                // Each result is treated as a file when FileTag is set, or as a logo when only
                // LogoTag is set. A result with neither is ignored here.
                for (int i = 0; i < UploadResultData.uploadFileResults.Count; i++)
                {
                    if (!string.IsNullOrEmpty( UploadResultData.uploadFileResults[i].FileTag) )
                    {
                        UploadFileResult temp = UploadResultData.uploadFileResults[i];
                        // The entry is built from the server path, MIME type, size and MD5
                        // returned for the uploaded file.
                        TechInfoItem tempTechInfo= new TechInfoItem(temp.FileSize, temp.FileServerPath, temp.FileMime, temp.FileMD5);
                        // An existing entry with the same tag is overwritten by the new object.
                        resData.techInfoData[temp.FileTag] = tempTechInfo;
                        if (keepFirstInfo==null)
                        {
                            keepFirstInfo = tempTechInfo;
                        }
                       
                        // A main file ("pc", "config" or "pc_LOD0") fills href and source only
                        // when they are absent, so the first main file in result order wins. For
                        // example, results config then pc leave both href and source pointing at
                        // config's entry.
                        if (temp.FileTag == "pc" || temp.FileTag == "config"  || temp.FileTag == "pc_LOD0")
                        {
                            if (!resData.techInfoData.ContainsKey( "href")  )
                            {
                                resData.techInfoData["href"] = tempTechInfo;
                            }
                            if (!resData.techInfoData.ContainsKey("source"))
                            {
                                resData.techInfoData["source"] = tempTechInfo;
                            }
                        }
                        else if (temp.FileTag == "source" && !resData.techInfoData.ContainsKey("href") )
                        {
                            // A "source" file also becomes href when no href exists yet. It does
                            // not overwrite an href that is already set.
                            resData.techInfoData["href"] = tempTechInfo;
                        }
                        // If href is still missing, it falls back to the first file's entry.
                        // Example: results doc then pc give href = doc on the first pass; then pc
                        // finds href already set and only fills source, ending with href = doc and
                        // source = pc.
                        if (!resData.techInfoData.ContainsKey("href") && keepFirstInfo !=null)
                        {
                            resData.techInfoData["href"] = keepFirstInfo;
                        }

                    }
                    else if (!string.IsNullOrEmpty(UploadResultData.uploadFileResults[i].LogoTag))
                    {

                        //解析Logo信息
                        resData.SetPreview(UploadResultData.uploadFileResults[i].LogoTag, UploadResultData.uploadFileResults[i].FileServerPath, PreviewSize.SIZE_Default);
                        // A "png" logo also gets a "240" preview via SetPreview with SIZE_240,
                        // using the same server path.
                        if (UploadResultData.uploadFileResults[i].LogoTag == "png")
                        {
                            resData.SetPreview("240", UploadResultData.uploadFileResults[i].FileServerPath , PreviewSize.SIZE_240);
                        }

                    }

                }

            }

        }
        /// <summary>
        /// 设置资源技术信息，预览信息
        /// </summary>
        /// <param name="resData">资源对象NDRBase对象</param>
        /// <param name="uploadResult">资源上传后返回信息</param>
        private void SetResTechInfoAndPreview(ResourceInfoData resData, UploadResult uploadResult)
        {
            //资源原有的技术和预览信息Key
            List<string> listTechKey = null;
            // listPreviewKey stays null when preview is null or empty. bHasPreview is true
            // whenever the dictionary exists, even when it is empty.
            List<string> listPreviewKey = null;
            // Both flags must be true together with a non-null key list before any in-place
            // replacement is tried below.
            bool bHasPreview = false;
            if (null != resData.preview)
            {
                bHasPreview = true;
                if (resData.preview.Count > 0) {
                    listPreviewKey = new   List<string>( resData.preview.Keys);
                }     
            }
            // Same pattern for tech info: listTechKey holds the keys that existed before this
            // merge, snapshotted before any change.
            bool bHasTech = false;
            if (null != resData.techInfoData)
            {
                bHasTech = true;
                if (resData.techInfoData.Count > 0)
                {
                    // The snapshot keeps keys added later in this method from counting as existing
                    // entries.
                    listTechKey = new List<string>(resData.techInfoData.Keys);
                }
            }


            // Tags updated in place during the first pass. The second pass skips them and only
            // adds tags that are new.
            List<string> listReplaceTechKeys = new List<string>(); ;
            // Location of the record's source entry before any change, and the replaced keys that
            // shared it.
            string strOldSourceLocation = (listTechKey != null && listTechKey.Contains("source")) ? resData.techInfoData["source"].location : null;
            // Filled with replaced tags whose old location equalled the old source location. The
            // final loop uses it to decide whether source should follow them.
            List<string> listSourceLinkedKeys = new List<string>();
            // Logo tags updated in place, so the second pass does not Add them again.
            List<string> listReplacePreviewKeys = new List<string>();
            // First pass: updates entries that already exist. Second pass: adds the rest.
            // Splitting them this way is what makes listReplaceTechKeys and listReplacePreviewKeys
            // correct.
            for (int i = 0; i < uploadResult.uploadFileResults.Count; i++)
            {
                UploadFileResult techInfo = uploadResult.uploadFileResults[i];
                if (!string.IsNullOrEmpty( techInfo.FileTag))
                {
                    // In-place replacement only happens for tags present in the snapshot taken
                    // before this method ran.
                    if (bHasTech && listTechKey != null )
                    {
                        for (int j = 0; j < listTechKey.Count; j++)
                        {
                              if (techInfo.FileTag == listTechKey[j])
                              {
                                 // The old location is compared before being overwritten. Example:
                                 // source and pc both at path A, and pc is re-uploaded; pc's old
                                 // location A equals strOldSourceLocation, so pc is recorded as
                                 // linked to source.
                                 if (resData.techInfoData[techInfo.FileTag].location == strOldSourceLocation)
                                 {
                                     listSourceLinkedKeys.Add(techInfo.FileTag);
                                 }
                                 // The existing TechInfoItem is mutated rather than replaced. Any
                                 // other key that refers to the same instance sees the new
                                 // location, MD5, size and format as well.
                                 resData.techInfoData[techInfo.FileTag].location = techInfo.FileServerPath;
                                 resData.techInfoData[techInfo.FileTag].md5 = techInfo.FileMD5;
                                 resData.techInfoData[techInfo.FileTag].size = techInfo.FileSize;
                                 resData.techInfoData[techInfo.FileTag].format = techInfo.FileMime;
                                 listReplaceTechKeys.Add(techInfo.FileTag);

                             }
                        }
                    }
                    else
                    {
                        // With no prior tech entries, an empty dictionary is created so the second
                        // pass can Add into it. Nothing is added to it until that second pass.
                        resData.techInfoData = new Dictionary<string, TechInfoItem>();
                    }
                }
                else if (!string.IsNullOrEmpty(techInfo.LogoTag))
                {
                    // Preview replacement follows the same rule: only logo tags that existed
                    // before the call are overwritten here.
                    if (bHasPreview && listPreviewKey != null)
                    {
                        for (int j = 0; j < listPreviewKey.Count; j++)
                        {
                            if (techInfo.LogoTag == listPreviewKey[j])
                            {
                                resData.preview[techInfo.LogoTag] = techInfo.FileServerPath;
                                if (techInfo.LogoTag == "png")
                                {
                                    // A replaced "png" also refreshes the "240" preview through
                                    // SetPreview with SIZE_240.
                                    resData.SetPreview("240", techInfo.FileServerPath, PreviewSize.SIZE_240);
                                }

                                    listReplacePreviewKeys.Add(techInfo.LogoTag);
                            }
                        }
                    }
                    else
                    {
                        // With no prior previews, an empty dictionary is created for the second
                        // pass to fill.
                        resData.preview = new Dictionary<string, string>();
                    }
                }
                //只上传了一个新的预览图覆盖之前的所有信息。
                else if (bHasPreview && listPreviewKey != null)
                {
                    // A result with neither FileTag nor LogoTag is treated as the main png
                    // thumbnail. If the record had "png", that entry and "240" are repointed to
                    // the new path.
                    if (listPreviewKey.Contains("png"))
                    {
                        resData.preview["png"] = techInfo.FileServerPath;
                        resData.SetPreview("240", techInfo.FileServerPath, PreviewSize.SIZE_240);
                    }

                }
                else if (resData.preview == null)
                {
                    // A dictionary is ensured for the untagged-result branch of the second pass,
                    // which adds "png" and "240".
                    resData.preview = new Dictionary<string, string>();
                }
            }
            // Second pass: adds everything the first pass did not replace, using the same
            // tag-based case split.
            for (int i = 0; i < uploadResult.uploadFileResults.Count; i++)
            {
                UploadFileResult techInfo = uploadResult.uploadFileResults[i];
                if (!string.IsNullOrEmpty(techInfo.FileTag))
                {
                    // Dictionary.Add throws if the key already exists. If two results carry the
                    // same new FileTag, the first Add succeeds and the second raises an
                    // ArgumentException.
                    if (!listReplaceTechKeys.Contains(techInfo.FileTag))
                    {
                        TechInfoItem info = new TechInfoItem();
                        //技术数据参数，不需要memo直接添加
                        info.location = techInfo.FileServerPath;
                        info.md5 = techInfo.FileMD5;
                        info.size = techInfo.FileSize;
                        info.format = techInfo.FileMime;

                        // New tech entries are added without touching href or source; only
                        // replaced keys are considered in the final loop.
                        resData.techInfoData.Add( techInfo.FileTag, info);

                    }
                }
                else if (!string.IsNullOrEmpty(techInfo.LogoTag))
                {
                    if (!listReplacePreviewKeys.Contains(techInfo.LogoTag))
                    {
                        // A new logo tag is added with its server path. For a new "png", "240" is
                        // built by appending "?size=240"; for example, a path ending in b.png gets
                        // the "240" value b.png?size=240.
                        resData.preview.Add(techInfo.LogoTag, techInfo.FileServerPath);
                        if (techInfo.LogoTag == "png")
                        {
                            resData.preview.Add("240", techInfo.FileServerPath + "?size=240");
                        }
                    }

                }
                else if (null != listPreviewKey && listPreviewKey.Contains("png"))
                {
                    // An untagged result on a record that already had "png" is written again here,
                    // with the same values the first pass set.
                    resData.preview["png"] = techInfo.FileServerPath;
                    resData.SetPreview("240", techInfo.FileServerPath, PreviewSize.SIZE_240);

                }
                else
                {
                  
                    // An untagged result on a record with no "png" adds both "png" and "240". Add
                    // throws if either key already exists, for example on a second untagged
                    // result.
                    resData.preview.Add("png", techInfo.FileServerPath);
                    resData.preview.Add("240", techInfo.FileServerPath + "?size=240");
                }
                }

            // Only replaced keys repoint href and source; a main file newly added in the second
            // pass leaves them as they were. href follows the last qualifying key; source follows
            // it only when it is "source", when source was absent, or when source shared that
            // key's old location, so a separate source file entry is kept.
            for (int i = 0; i < listReplaceTechKeys.Count; i++)
            {
                String key = listReplaceTechKeys[i];
                // Only these four tags can move href or source. Other replaced tags keep their own
                // entry and leave href and source alone.
                if (key == "pc" || key == "pc_LOD0" || key == "config" || key == "source")
                {
                        // Example: before the merge, source and pc are at A and config is at B;
                        // results pc then config. pc is linked to source, so source = pc. config
                        // is not linked, so source stays with pc. href ends on config.
                        if (key == "source" || strOldSourceLocation == null || listSourceLinkedKeys.Contains(key))
                        {
                            resData.techInfoData["source"] = resData.techInfoData[key];
                        }
                        // href is reassigned for each qualifying key, so the last qualifying tag
                        // in result order wins.
                        resData.techInfoData["href"] = resData.techInfoData[key];
                }
            }
        }

        #endregion

        #region "辅助函数"
        /// <summary>
        /// 判定字符串是否为GUID
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private static bool IsGuid(string str)
        {
            // An empty or null ID is never a GUID, so such a resource ID fails as an incorrect ID.
            if (String.IsNullOrEmpty(str))
            {
                return false;
            }
            // Matches 8-4-4-4-12 hexadecimal groups joined by hyphens, ignoring case. Braces,
            // missing hyphens or surrounding spaces make the match fail.
            return Regex.Match(str, @"^[0-9a-f]{8}(-[0-9a-f]{4}){3}-[0-9a-f]{12}$", RegexOptions.IgnoreCase).Success;
        }

        /// <summary>
        /// Checks rules in a fixed order and returns the message of the first one that fails, or ""
        /// when all pass. Callers test only for a non-empty result.
        /// </summary>
        private string CheckUploadInfo(string strResourceID, string strUserID, List<FileInfoData> listFileData, List<LogoInfoItem> listlogoData, string strCoverage, ResourceInfoData resData)
        {
            bool bCreate = false;
            // "none" selects create mode; any other value must be a GUID and skips the local file
            // checks below.
            if (strResourceID == "none")
            {
                bCreate = true;
            }
            else if (!IsGuid(strResourceID))
            {
                //参数非法，回调报错
                return "资源ID不正确";
            }
            if (string.IsNullOrEmpty(strUserID))
            {
                //参数非法，回调报错
                return "用户ID不能为空，请登录";
            }
            if (string.IsNullOrEmpty(strCoverage))
            {
                //参数非法，回调报错
                return "覆盖范围不能为空";
            }

            if (bCreate)
            {
                int iFileNum = 0;
                foreach (FileInfoData item in listFileData)
                {
                    // Non-preview entries must exist on disk and are counted. Preview entries are
                    // checked only when they have a path, and they are not counted.
                    if (false == item.isPreview)
                    {
                        if (!File.Exists(item.strFilePath))
                        {
                            return item.strFilePath + "  资源文件不存在";
                        }
                        else
                        {
                            iFileNum++;
                        }
                    }
                    else if (!string.IsNullOrEmpty(item.strFilePath))
                    {
                        if (!File.Exists(item.strFilePath))
                        {
                            return item.strFilePath + "  缩略图文件不存在";
                        }
                    }

                }

                // Create mode needs at least one non-preview file. A list holding only preview
                // entries fails here.
                if (iFileNum == 0)
                {
                    return "资源文件不能为空";
                }
            }
            // Logo files are checked in both create and update modes; an entry with an empty path
            // is skipped.
            if (null!= listlogoData)
            {
                for (int i = 0; i < listlogoData.Count; i++)
                {
                    if (!string.IsNullOrEmpty(listlogoData[i].strFilePath))
                    {
                        if (!File.Exists(listlogoData[i].strFilePath))
                        {
                            return listlogoData[i].strFilePath + "  缩略图文件不存在";
                        }
                    }
                }
            }
            //判定资源数据
            if (resData == null)
            {
                //参数非法，回调报错
                return "资源信息不能为空";
            }
            if (string.IsNullOrEmpty(resData.title))
            {
                //参数非法，回调报错
                return "资源标题不能为空";
            }
            // Length counts UTF-16 characters, so a title of 100 characters passes and one of 101
            // fails.
            if (resData.title.Length > 100)
            {
                //参数非法，回调报错
                return "资源标题不能超过100个字符";
            }
            // Tags are concatenated without separators before measuring. For example, tags of 600
            // and 401 characters total 1001 and fail.
            string tags = "";
            for (int i = 0; i < resData.tags.Count; i++)
            {
                tags += resData.tags[i];
            }
            if (tags.Length > 1000)
            {
                //参数非法，回调报错
                return "标签总长度不能超过1000个字符";
            }
            // Each resource needs at least one category, a lifeCycle version and a lifeCycle
            // creator.
            if (resData.categoryInfo.Count == 0)
            {
                //参数非法，回调报错
                return "资源分类不能为空";
            }
            if (string.IsNullOrEmpty(resData.lifeCycle.version))
            {
                //参数非法，回调报错
                return "版本号不能为空";
            }
            if (string.IsNullOrEmpty(resData.lifeCycle.creator))
            {
                //参数非法，回调报错
                return "创建者不能为空";
            }
            // The coverages list is optional: null passes, an empty list fails, and every item
            // must have a targetTitle. This is separate from the strCoverage string checked above.
            if (null != resData.coverages)
            {
                if (resData.coverages.Count == 0)
                {
                    //参数非法，回调报错
                    return "覆盖范围不能为空";
                }


                foreach (CoverageItem item in resData.coverages)
                {
                    if (string.IsNullOrEmpty(item.targetTitle))
                    {
                        //参数非法，回调报错
                        return "覆盖范围标题不能为空";
                    }
                }
            }
             
            return "";
        }
        /// <summary>
        /// Rejects a list that mixes the "png" tag with any other tag, and returns "" otherwise,
        /// including for null or empty lists. Example: png then 120 fails at the second item; 120
        /// then 240 passes.
        /// </summary>
        public string CheckLogoInfo(List<LogoInfoItem> listLogoFiles)
        {
            string retErrMsg = "";
            if (null != listLogoFiles)
            {
                bool bHasNativePreview = false;
                bool bHasOtherPreview = false;
                for (int i = 0; i < listLogoFiles.Count; i++)
                {


                    if (listLogoFiles[i].GetLogoTag() == "png")
                    {
                        bHasNativePreview = true;
                    }
                    if (listLogoFiles[i].GetLogoTag() != "png")
                    {
                        bHasOtherPreview = true;
                    }
                    // Both flags stay set once seen, so the check fires at the first item that
                    // completes the mix and the loop stops there.
                    if (bHasOtherPreview == true && bHasNativePreview == true)
                    {
                        retErrMsg = "成品库多级缩略图与部件缩略图不能同时传入，请检测资源类型";
                        break;
                    }
                }
            }

            return retErrMsg;
        }

        /// <summary>
        /// Applies the same metadata rules as CheckUploadInfo, after first requiring a non-empty
        /// logo list. It checks no IDs, user, coverage string or files.
        /// </summary>
        private string CheckDeleteLogoInfo(ResourceInfoData resData, List<LogoInfoItem> listlogoData)
        {
           
            // An empty logo list is rejected because a delete with no tags would send the record
            // unchanged.
            if (null == listlogoData || listlogoData.Count == 0)
            {
                //参数非法，回调报错
                return "传入的缩略图数据不能为空";
            }

            //判定资源数据
            if (resData == null)
            {
                //参数非法，回调报错
                return "资源信息不能为空";
            }
            if (string.IsNullOrEmpty(resData.title))
            {
                //参数非法，回调报错
                return "资源标题不能为空";
            }
            if (resData.title.Length > 100)
            {
                //参数非法，回调报错
                return "资源标题不能超过100个字符";
            }
            string tags = "";
            for (int i = 0; i < resData.tags.Count; i++)
            {
                tags += resData.tags[i];
            }
            if (tags.Length > 1000)
            {
                //参数非法，回调报错
                return "标签总长度不能超过1000个字符";
            }
            if (resData.categoryInfo.Count == 0)
            {
                //参数非法，回调报错
                return "资源分类不能为空";
            }
            if (string.IsNullOrEmpty(resData.lifeCycle.version))
            {
                //参数非法，回调报错
                return "版本号不能为空";
            }
            if (string.IsNullOrEmpty(resData.lifeCycle.creator))
            {
                //参数非法，回调报错
                return "创建者不能为空";
            }
            if (null != resData.coverages)
            {
                if (resData.coverages.Count == 0)
                {
                    //参数非法，回调报错
                    return "覆盖范围不能为空";
                }


                foreach (CoverageItem item in resData.coverages)
                {
                    if (string.IsNullOrEmpty(item.targetTitle))
                    {
                        //参数非法，回调报错
                        return "覆盖范围标题不能为空";
                    }
                }
            }

            return "";
        }
        #endregion
        #region "JSON处理"
        private string GetJson(object o)
        {
            // Serializes with Newtonsoft.Json default settings.
            return JsonConvert.SerializeObject(o);
        }
        private T GetObject<T>(string v) where T : class
        {
            // Deserializes with Newtonsoft.Json default settings. The class constraint lets the
            // result be null.
            return JsonConvert.DeserializeObject<T>(v);
        }

        private DateTime lastTime = DateTime.Now;
        #endregion
    }
    /// <summary>
    /// Plain holder grouping an MD5 string, a local file path, a task ID and a CaculateMD5Status
    /// value; it has no behavior of its own.
    /// </summary>
    class CaculateFileParam
    {
        public string strMD5code;
        public string localFilePath;
        public string taskID;
        public CaculateMD5Status status;

    }
}
