/*
 * Keeps a personal repository's resources in step with local files through a server service. Init
 * loads the user's folder nodes, records their ids against the folder names it needs, and creates
 * any folder that still has no id. When every folder has an id, folderReady turns true. The upload
 * and update chains wait for that before they ask for an upload credential, send a temporary copy
 * of the file to the content service and create the resource node in the folder chosen by resource
 * type. folderDict is shared between Init's replies and the upload steps that read folder ids.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ResClassify;
using ResClassify.Adapter;
using ResClassify.Scripts.Service;
using ResTransfer;
using UniRx;
using UnityEngine;
using GarreLor;

namespace ResManagerPlugin.Scripts
{
    using UniRx; // IObservable<T> is UniRx's here, not System's (net48 has both)

    public class ResApi
    {
        /// <summary>
        /// The only folder registered in folderDict; Init looks for a server folder with exactly
        /// this name and creates one if none exists.
        /// </summary>
        private const string DOUDLE_FOLDER = "MYDOUDLE";

        /// <summary>
        /// Sent both when asking for an upload credential and when creating the resource, so the
        /// two requests name the same format.
        /// </summary>
        private const string FORMAT_TYPE = "EFFECT_CONFIG_FILE";

        /// <summary>
        /// Category passed to ResFactory for every download.
        /// </summary>
        private const string RESFACTORY_CATEGORY = "CONFIG_FILE";

        /// <summary>
        /// Set by the creator before uploads; it is written into the upload attributes as the
        /// owner.
        /// </summary>
        public string USER_ID;
        
        //各个资源类型对文件夹ID的映射，当一个新的类型资源添加时，要添加这个映射表
        private Dictionary<string, string> folderDict = new Dictionary<string, string>();

        // True once Init has every folder's id in the map; uploads and updates wait for it.
        private readonly ReactiveProperty<bool> folderReady = new ReactiveProperty<bool>(false);
        
        #region 对外接口

        /// <summary>
        /// Call once per instance: a second call would add DOUDLE_FOLDER to folderDict again, and
        /// Dictionary.Add throws on a duplicate key.
        /// </summary>
        public void Init()
        {
            InitFolderIDDictKey();
			// The result selector ignores the returned dict and calls GetNoExistFolder after
			// AddFolderIDToDict has filled in the ids, so the subscriber receives the names still
			// without an id; with no server folder named MYDOUDLE that list is [MYDOUDLE].
			GetFolderList().SelectMany(folderList => AddFolderIDToDict(folderList), (folderList, dict) => GetNoExistFolder())
				.Subscribe(noExistFolderList =>
				{
					if (noExistFolderList == null || noExistFolderList.Count <= 0)
					{
						// Every folder already exists on the server, so uploads waiting on
						// folderReady can go on at once.
						folderReady.Value = true;
						return;
					}
					for (int i = 0; i < noExistFolderList.Count; i++)
					{
						// Copied into a local so each reply's lambda keeps its own name instead of
						// sharing the loop index.
						var folderName = noExistFolderList[i];
						// Each missing folder is created by its own request; uploads wait until
						// every reply has arrived.
						AddFolder(folderName).Subscribe(folderInfo =>
						{
							folderDict[folderName] = folderInfo.nodeId;
							// Readiness is recomputed from the map rather than by counting
							// replies.
							folderReady.Value = GetNoExistFolder().Count <= 0;
						});
					}
				});
        }

        //上传文件资源
        public IObservable<string> UploadRes(string filePath, ResType resType)
        {
            // An upload started before Init has the folder ids waits for them; the id is read at
            // the create step.
            // A temporary copy is uploaded so the user's file is untouched; the copy is removed in
            // AfterUploadRes once the create step has produced a reply.
            var copyFileInfo = CopyUploadFile(filePath);
            // ReactiveProperty sends its current value on subscribe, and First stops after the
            // first true value. A chain built after Init has finished therefore passes straight
            // on, and later changes do not start it again. The steps then run in order:
            // credential, file upload, create. The last result selector turns the create reply
            // into the resource id.
            return folderReady.First(ready => ready).SelectMany(ready => GetPersonalResUploadInfo())
                .SelectMany(uploadInfo => UploadFileToCs(copyFileInfo), (uploadInfo, uploadFilesData) => new { uploadInfo, uploadFilesData })
                .SelectMany(x => CreatePersonalRes(GetFolderIDByType(resType), x.uploadInfo, x.uploadFilesData), (x, uploadResInfo) => AfterUploadRes(copyFileInfo, uploadResInfo));
        }

        //上传完成后删除拷贝出的文件，返回资源ID
        private String AfterUploadRes(FileInfo copyFileInfo, PersonalRepBean.PersonalResCreateResponse uploadResInfo)
        {
            // The copy is deleted before the reply is read, so it is removed even when the reply
            // is null.
            File.Delete(copyFileInfo.FullName);
            if (uploadResInfo != null)
            {
                return uploadResInfo.resId;
            }

            return null;
        }

        //下载文件资源
        public void DownloadRes(string resID, Action<string> OnDownLoadFinish = null, Action<float> OnDownLoading = null)
        {
            // The progress callback receives a function, and each report calls it and casts the
            // result to float.
            ResFactory.Instance.GetAssetFile(resID, info =>
            {
                if (OnDownLoadFinish != null)
                {
                    OnDownLoadFinish(info.LocalPath);
                }
            }, info =>
            {
                var progress = (float)info();
                if (OnDownLoading != null)
                {
                    OnDownLoading(progress);
                }
            }, false, RESFACTORY_CATEGORY);
        }

        //删除文件资源
        public void DelRes(string resID, Action<bool> OnDelFinish = null)
        {
            // Any emitted value counts as success and any error counts as failure; the reply's
            // content is not read.
            PersonalApiService.Instance.DelPersonalRes(resID).Subscribe(info =>
            {
                if (OnDelFinish != null)
                {
                    OnDelFinish(true);
                }
            }, error =>
            {
                if (OnDelFinish != null)
                {
                    OnDelFinish(false);
                }
            });
        }


        //更新文件资源
        public IObservable<string> UpdateRes(string filePath, ResType resType, string resID)
        {
            var copyFileInfo = CopyUploadFile(filePath);
			// The old resource is deleted before anything is uploaded, and an error from the
			// delete ends the chain with that error. The remaining steps match UploadRes, and the
			// value returned is the id from the create reply.
			return folderReady.First(ready => ready).SelectMany(ready => PersonalApiService.Instance.DelPersonalRes(resID))
									.SelectMany(isSuccess => GetPersonalResUploadInfo(), (isSuccess, uploadInfo) => new { isSuccess, uploadInfo })
									.SelectMany(x => UploadFileToCs(copyFileInfo), (x, uploadFilesData) => new { x, uploadFilesData })
									.SelectMany(x => CreatePersonalRes(GetFolderIDByType(resType), x.x.uploadInfo, x.uploadFilesData), (x, uploadResInfo) => AfterUploadRes(copyFileInfo, uploadResInfo));
		}
        #endregion

        /// <summary>
        /// 拷贝出一份上传文件
        /// </summary>
        /// <param name="sourcefilePath">原始路径</param>
        private FileInfo CopyUploadFile(string sourcefilePath)
        {
            // Returns null on a missing file or a failed copy; UploadFileToCs then ends without a
            // value, so the upload or update ends with no id and no error.
            if (!File.Exists(sourcefilePath))
            {
                Debug.LogError("sourcefile is not exist :" + sourcefilePath);
                return null;
            }

            try
            {
                var sourcefileInfo = new FileInfo(sourcefilePath);
                // The copy goes in the same folder under a new GUID name with the same extension,
                // so a.png gets a sibling named after the GUID with .png, and it does not clash
                // with the source.
                var targetDataPath = Path.Combine(sourcefileInfo.DirectoryName, Guid.NewGuid().ToString() + sourcefileInfo.Extension);
                File.Copy(sourcefilePath, targetDataPath);
                if (File.Exists(targetDataPath) == true)
                {
                    return new FileInfo(targetDataPath);
                }
                Debug.LogError("copyfile fail");
                return null;
            }
            catch (Exception)
            {
                Debug.LogError("copyfile fail");
                return null;
            }
        }

        #region 资源类型-文件夹映射实现

        //初始化映射表，添加所有类型
        private void InitFolderIDDictKey()
        {
            if (folderDict == null)
            {
                folderDict = new Dictionary<string, string>();
            }
            // An empty id marks a folder that still has to be found or created; GetNoExistFolder
            // treats it as missing.
            folderDict.Add(DOUDLE_FOLDER, "");
        }
        
        //先获取各个文件夹ID存入Dictionary
        private Dictionary<string, string> AddFolderIDToDict(List<PersonalRepBean.PersonalRepNodeInfo> folderInfoList)
        {
            if (folderInfoList == null || folderInfoList.Count <= 0)
            {
                return folderDict;
            }
            for (int i = 0; i < folderInfoList.Count; i++)
            {
                // Only names that are already keys are taken, and other server folders are
                // ignored. If two folders share a name, the later one in the list wins.
                if (folderDict.ContainsKey(folderInfoList[i].name))
                {
                    folderDict[folderInfoList[i].name] = folderInfoList[i].nodeId;
                }
            }
            return folderDict;

        }

        //判断是否存在不存在对应的文件夹
        private List<string> GetNoExistFolder()
        {
            var noExistFolderList = new List<string>();
            foreach (KeyValuePair<string, string> model in folderDict)
            {
                if (string.IsNullOrEmpty(model.Value))
                {
                    noExistFolderList.Add(model.Key);
                }
            }
            return noExistFolderList;
        }

        //根据资源类型获取资源对应的文件夹ID
        private string GetFolderIDByType(ResType resType)
        {
            var folderID = "";
            // Image is an alias of Doudle in ResType, so both map to the DOUDLE_FOLDER id; any
            // other value gives an empty id.
            if (resType == ResType.Doudle)
            {
                folderID = folderDict[DOUDLE_FOLDER];
            }

            return folderID;
        }
        #endregion

        #region 具体的服务器请求

        //服务器添加文件夹节点
        private IObservable<PersonalRepBean.PersonalRepNodeInfo> AddFolder(string fileName, bool isStick = false)
        {
            PersonalRepBean.PersonalRepCreateRequest req = new PersonalRepBean.PersonalRepCreateRequest();
            req.name = fileName;
            return PersonalApiService.Instance.CreatePersonalRepNode(req).BindLifecycle();
        }

        //获取个人仓库的资源节点
        private IObservable<List<PersonalRepBean.PersonalRepNodeInfo>> GetFolderList()
        {
            return PersonalApiService.Instance.GetPersonalRepNodeList();
        }

        //获取上传的凭证(资源上传token)
        private IObservable<PersonalRepBean.PersonalResUploadInfo> GetPersonalResUploadInfo() 
        {
            return PersonalApiService.Instance.GetPersonalResUploadInfo(FORMAT_TYPE);
        }

        //上传到ContentService
        private IObservable<UploadResult> UploadFileToCs(FileInfo copyFileInfo)
        {
            if (copyFileInfo == null)
            {
                return Observable.Create<UploadResult>(observer => { observer.OnCompleted(); return Disposable.Empty; });
            }
            return Observable.Create<UploadResult>(observer =>
            {
                try
                {
                    // Marks the upload as owned by USER_ID, for example User/42/OWNER for user 42.
                    string attributes = String.Format("User/{0}/OWNER", USER_ID);
                    var fileInfos = new List<FileInfoData>();
                    var fileInfo = new FileInfoData(Path.Combine(copyFileInfo.DirectoryName, copyFileInfo.Name),
                        ResPlatform.IOS, ResFileType.PLATFORM_FILE); // named RsIOS and FIleAssetBundle here; 110's enums call them so
                    fileInfo.ProgressAction = progress => { };
                    fileInfos.Add(fileInfo);
                    ResTransferCompontent.Instance.UploadFileToCS(fileInfos, result =>
                    {
                        // A non-empty ErrMsg turns the result into an error; otherwise the result
                        // is passed on as the one value.
                        if (!string.IsNullOrEmpty(result.ErrMsg))
                        {
                            observer.OnError(new Exception(result.ErrMsg));
                        }
                        else
                        {
                            observer.OnNext(result);
                        }
                    }, attributes);
                }
                catch (Exception ex)
                {
                    observer.OnError(ex);
                }
                
                // Disposable.Empty means that unsubscribing does not stop a transfer already
                // started.
                return Disposable.Empty;
            });
        }

        //创建个人资源节点
        private IObservable<PersonalRepBean.PersonalResCreateResponse> CreatePersonalRes(string folderID, PersonalRepBean.PersonalResUploadInfo uploadInfo, UploadResult uploadFilesData)
        {
            if (string.IsNullOrEmpty(folderID)||uploadInfo == null || uploadFilesData == null)
            {
                return null;
            }
            PersonalRepBean.PersonalResCreateRequest data = new PersonalRepBean.PersonalResCreateRequest();
            data.title = "";
            // resId and sessionId come from the credential, which ties the new node to that upload
            // session.
            data.resId = uploadInfo.resId;
            data.formatType = FORMAT_TYPE;
            data.sessionId = uploadInfo.sessionId;
            // Only the first upload result's DentryId is read, which matches the single file that
            // UploadFileToCs sends.
            data.resDentryId = uploadFilesData.uploadFileResults[0].DentryId;
            return PersonalApiService.Instance.CreatePersonalRes(folderID, data).BindLifecycle();
        }
        #endregion

     
    }
}
