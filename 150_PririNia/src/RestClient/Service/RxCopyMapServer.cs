/*
 * Reactive client for copy maps, which the comments call levels, and for their catalogs. It covers
 * creating maps and new versions, editing the title, description, cover and author, moving and
 * deleting maps and catalogs, listing, download and share URLs, and keyword suggestions. Most
 * methods forward their arguments to the inherited SendRequest and cast the result to an
 * observable of the named type. The two upload methods instead call UpLoadFileApi and return at
 * once with a parsed UpLoadResponseInfo or null. Awake sets Instance and calls InitBaseUrl instead
 * of a base Awake.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using PririNia.QUANONEXHttpClient;
using PririNia.QUANONEXHttpClient.Bean;
using PririNia.QUANONEXHttpClient.Common;
using PririNia.RestClient.Api;
using PririNia.RestClient.Adapter;
using PririNia.RestClient.RxApi;
using UniRx;
using PririNia.RestClient.Service;

namespace PririNia.RestClient.Service
{
    using UniRx; // IObservable<T> is UniRx's here, not System's (net48 has both)
    public class RxCopyMapServer : RxBusinessServerAdapter, ICopyMapApi
    {
        /// <summary>
        /// Set by Awake; a later Awake replaces it.
        /// </summary>
        public static RxCopyMapServer Instance;

  
        private void Awake()
        {
            Instance = this;
            // Setup goes through the inherited InitBaseUrl, not base.Awake as in the
            // ApiRestAdapter-based servers.
            InitBaseUrl();
        }

        protected override Type GetInterfaceType()
        {
            return typeof(ICopyMapApi);
        }

        /// <summary>
        /// 创建copyMap
        /// </summary>
        /// <param name="createCopyMapBody"></param>
        /// <returns></returns>
        public IObservable<CreateCopyMapResponse> CreateCopyMap(CreateCopyMapBody createCopyMapBody)
        {
            // The type argument sets the payload the observable emits; the body object is passed
            // as the only argument.
            return SendRequest<CreateCopyMapResponse>(createCopyMapBody) as IObservable<CreateCopyMapResponse>;
        }

        /// <summary>
        /// 上传资源
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <returns></returns>
        public UpLoadResponseInfo UploadResource(FileInfo fileInfo, string sessionId, string distFilePath, string upLoadUrl, UpLoadFileApi.UploadCallback upLoadCallBack = null)
        {
            // Stays null unless every guard passes and the upload returns a non-empty string.
            UpLoadResponseInfo responseInfo = null;
            // upLoadUrl is not checked here. A null fileInfo, or an empty sessionId or
            // distFilePath, skips the upload and returns null.
            if (fileInfo != null && !String.IsNullOrEmpty(sessionId) && !String.IsNullOrEmpty(distFilePath))
            {
             
                // This call takes distFilePath before sessionId, the reverse of this method's
                // parameter order, so keep the two apart when editing.
                string retStr = UpLoadFileApi.Instance.UploadFile(fileInfo, distFilePath, sessionId, true, upLoadCallBack,upLoadUrl) ;
                if (!String.IsNullOrEmpty(retStr))
                {
                    // The returned string is parsed as UpLoadResponseInfo by the inherited
                    // converter.
                    responseInfo = convert.FromBody<UpLoadResponseInfo>(retStr);
                }
            }

            return responseInfo;
        }


        public UpLoadResponseInfo UpLoadResource(string id, FileInfo fileInfo, string sessionId, string distFilePath, string upLoadUrl, UpLoadFileApi.UploadCallback upLoadCallBack = null)
        {
            UpLoadResponseInfo responseInfo = null;
            // Same flow as UploadResource, plus the record id, but exceptions are logged and then
            // rethrown to the caller.
            try
            {
                // Failing this guard is not an error: the method returns null without throwing.
                if (fileInfo != null && !String.IsNullOrEmpty(sessionId) && !String.IsNullOrEmpty(distFilePath))
                {

                    string retStr = UpLoadFileApi.Instance.UploadFileRecordId(id,fileInfo, distFilePath, sessionId, true, upLoadCallBack, upLoadUrl);
                    if (!String.IsNullOrEmpty(retStr))
                    {
                        responseInfo = convert.FromBody<UpLoadResponseInfo>(retStr);
                    }
                }

                return responseInfo;
            }
            catch (Exception ex)
            {
                // Only the message is logged; the exception itself still reaches the caller.
                Debug.LogErrorFormat(ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// 创建新版本copy
        /// </summary>
        /// <returns></returns>
        public IObservable<CreateCopyMapResponse> CreateCopyMapByCatalogId(string catalogId,CreateCopyMapBody createCopyMapBody)
        {
            // Creates the map inside the given catalog; the catalog id comes before the body.
            return SendRequest<CreateCopyMapResponse>(catalogId,createCopyMapBody) as IObservable<CreateCopyMapResponse>;
        }

        /// <summary>
        /// 新版本copymap
        /// </summary>
        /// <param name="createCopyMapBody"></param>
        /// <returns></returns>
        public IObservable<CreateCopyMapResponse> CreateCopyMapNewVersion(string copyMapId, CreateCopyMapBody createCopyMapBody)
        {
            // Adds a version to an existing copy map, named by copyMapId.
            return SendRequest<CreateCopyMapResponse>(copyMapId,createCopyMapBody) as IObservable<CreateCopyMapResponse>;
        }

        /// <summary>
        /// 新建关卡目录
        /// </summary>
        /// <param name="copyMapCatalogBody"></param>
        /// <returns></returns>
        public IObservable<CopyMapCategoryBean> CreateCopyMapCatalog(CopyMapCatalogBody copyMapCatalogBody)
        {
            return SendRequest<CopyMapCategoryBean>(copyMapCatalogBody) as IObservable<CopyMapCategoryBean>;
        }

    
        /// <summary>
        /// 批量删除关卡
        /// </summary>
        /// <param name="copyMapIdList"></param>
        /// <returns></returns>
        public IObservable<string> DelCopyMap(string copyMapIdList)
        {
            // The ids arrive as one string and are forwarded unchanged; nothing here splits or
            // checks it.
            return SendRequest<string>(copyMapIdList) as IObservable<string>;
        }

        /// <summary>
        /// 批量删除关卡目录
        /// </summary>
        /// <param name="catalogId"></param>
        /// <returns></returns>
        public IObservable<BusinessEntry<CopyMapCategoryBean>> DelCopyMapCatalog(string catalogId)
        {
            return SendRequest<BusinessEntry<CopyMapCategoryBean>>(catalogId) as IObservable<BusinessEntry<CopyMapCategoryBean>>;
        }

        /// <summary>
        /// 获取关卡目录串
        /// </summary>
        /// <returns></returns>
        public IObservable<string> GetCopyMapCatalogList()
        {
            // Takes no arguments and emits the catalog list as a raw string rather than a typed
            // object.
            return SendRequest<string>() as IObservable<string>;
        }

        /// <summary>
        /// 获取关卡目录
        /// </summary>
        /// <param name="catalogId"></param>
        /// <returns></returns>
        public IObservable<BusinessEntry<CopyMapItemInfo>> GetCopyMapListByCatalog(string catalogId, string words, string page, string size, string sorts)
        {
            // Page and size are strings here, unlike the int paging used elsewhere, and are
            // forwarded as they are.
            return SendRequest<BusinessEntry<CopyMapItemInfo>>(catalogId,words,page,size,sorts) as IObservable<BusinessEntry<CopyMapItemInfo>>;
        }

        /// <summary>
        /// 获取上传信息
        /// </summary>
        /// <param name="copyMapId"></param>
        /// <returns></returns>
        public IObservable<UpLoadInfo> GetCopyMapUpLoadInfo(string copyMapId)
        {
            // Returns the upload info for one copy map, which a caller can read before calling the
            // upload methods.
            return SendRequest<UpLoadInfo>(copyMapId) as IObservable<UpLoadInfo>;
        }

        /// <summary>
        /// 获取新建关卡目录名字
        /// </summary>
        /// <param name="copyMapCatalogName"></param>
        /// <returns></returns>
        public IObservable<NewCopyMapCatalog> GetNewCopyMapCatalogName(string catalogId, string copyMapCatalogName)
        {
            // Sends a catalog id and a proposed name and emits the NewCopyMapCatalog the server
            // returns.
            return SendRequest<NewCopyMapCatalog>(catalogId,copyMapCatalogName) as IObservable<NewCopyMapCatalog>;
        }

        /// <summary>
        /// 关卡目录移动
        /// </summary>
        /// <param name="catalogId"></param>
        /// <param name="copyMapCatalogBody"></param>
        /// <returns></returns>
        public IObservable<BusinessEntry<CopyMapCategoryBean>> ModifyCopyMapCatalog(string catalogId,CopyMapCatalogBody copyMapCatalogBody)
        {
            // Moves a catalog: the catalog id names the one to move and the body carries its new
            // position.
            return SendRequest<BusinessEntry<CopyMapCategoryBean>>(catalogId, copyMapCatalogBody) as IObservable<BusinessEntry<CopyMapCategoryBean>>;
        }

        /// <summary>
        /// 在线编辑runtime 关卡详情获取
        /// </summary>
        /// <param name="copyMapId"></param>
        /// <returns></returns>
        public IObservable<CopyMapItemInfo> GetCopyMapInfo(string copyMapId)
        {
            return SendRequest<CopyMapItemInfo>(copyMapId) as IObservable<CopyMapItemInfo>;
        }

        /// <summary>
        /// 修改关卡名称
        /// </summary>
        /// <param name="copyMapId"></param>
        /// <param name="copyMapTitleBody"></param>
        /// <returns></returns>
        public IObservable<string> ModifyCopyMapName(string copyMapId,CopyMapTitleBody copyMapTitleBody)
        {
            // This edit, like the other copy-map edits, takes the map id and a typed body and
            // emits a plain string result.
            return SendRequest<string>(copyMapId,copyMapTitleBody) as IObservable<string>;

        }

        /// <summary>
        /// 修改关卡描述
        /// </summary>
        /// <param name="copyMapId"></param>
        /// <param name="copyMapDesBody"></param>
        /// <returns></returns>
        public IObservable<string> ModifyCopyMapDes(string copyMapId, CopymapDesBody copyMapDesBody)
        {
            return SendRequest<string>(copyMapId, copyMapDesBody) as IObservable<string>;

        }


        /// <summary>
        /// 修改封面图
        /// </summary>
        /// <param name="copyMapId"></param>
        /// <param name="copyMapCoverBody"></param>
        /// <returns></returns>
        public IObservable<string> ModifyCopyMapCover(string copyMapId, CopyMapCoverBody copyMapCoverBody)
        {
            return SendRequest<string>(copyMapId, copyMapCoverBody) as IObservable<string>;

        }

        /// <summary>
        /// 批量移动copyMap
        /// </summary>
        /// <param name="targetCatalogBody"></param>
        /// <returns></returns> 
        public IObservable<string> MoveCopyMapTNewCatalog(string copyMapIds, TargetCatalogBody targetCatalogBody)
        {
            // The ids arrive as one string, with the target catalog given in the body.
            return SendRequest<string>(copyMapIds, targetCatalogBody) as IObservable<string>;
        }

        /// <summary>
        /// 获取下载地址
        /// </summary>
        /// <param name="copyMapId"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public IObservable<UrlResponse> GetCopyMapDownLoadUrl(string copyMapId, string userId)
        {
            // Needs both the copy-map id and a user id to request the download URL.
            return SendRequest<UrlResponse>(copyMapId,userId) as IObservable<UrlResponse>;
        }


        /// <summary>
        /// 修改作者
        /// </summary>
        /// <param name="copyMapId"></param>
        /// <param name="copyMapAuthorBean"></param>
        /// <returns></returns>
        public IObservable<string> ModifyCopyMapAuthor(string copyMapId, CopyMapAuthorBean copyMapAuthorBean)
        {
            return SendRequest<string>(copyMapId, copyMapAuthorBean) as IObservable<string>;
        }
    
        /// <summary>
        /// 获取默认推荐关键字
        /// </summary>
        /// <param name="daysBefore"></param>
        /// <param name="minCnt"></param>
        /// <returns></returns>
        public IObservable<KeywordResponse> GetDefaultKeyWord(string daysBefore, string minCnt)
        {
            // Both thresholds are passed as strings, unchanged.
            return SendRequest<KeywordResponse>(daysBefore, minCnt) as IObservable<KeywordResponse>;
        }

        public IObservable<List<string>> GetHotSearchList(string daysBefore, string maxReturnNum)
        {
            // Emits a list of search strings, capped by maxReturnNum.
            return SendRequest<List<string>>(daysBefore, maxReturnNum) as IObservable<List<string>>;
        }

        /// <summary>
        /// Emits suggestions related to the keyword, capped by maxReturnNum.
        /// </summary>
        public IObservable<List<string>> GetAssociateContent(string keyword, string maxReturnNum)
        {
            return SendRequest<List<string>>(keyword, maxReturnNum) as IObservable<List<string>>;
        }

        public IObservable<CopyMapShareItem> GetCopyMapShareId(string resourceId,CopyMapShareBody copyMapShareBody)
        {
            // Sends the resource id and share body and emits the CopyMapShareItem.
            return SendRequest<CopyMapShareItem>(resourceId,copyMapShareBody) as IObservable<CopyMapShareItem>;
        }
    }
}
