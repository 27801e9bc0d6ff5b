/*
 * Fetches cloud resources by id and answers through callbacks: logos, paged resource lists,
 * resource details, JSON config files, multi-LOD textures, decoration models, and terrain,
 * height-map and climate files. Public methods return nothing, and errors are logged and arrive as
 * null or an empty list. Most single loads go through GetObjectByResourceId, which downloads and
 * then loads, or GetObjectPathByResourceId, which only downloads and returns the local path. Batch
 * loads drop repeated ids with a HashSet, count pending callbacks down in a captured counter, and
 * rebuild results in input order. Texture loads fall back to downloading the source file and
 * reading it from a local asset bundle.
 */
using System;
using LitJson;
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using ResTransfer;
using ResStyle = ResTransfer.ResStyle; // both GarreLor and ResTransfer name a ResStyle; the download asks ResTransfer
using MultisimLoad;
using GarreLor;

namespace VoxelTerrainCore
{
    /// <summary>
    /// Holds no state of its own; each pending request keeps its progress in variables captured by
    /// its callbacks, so one instance can serve overlapping calls.
    /// </summary>
    public class DownLoadResourceFromNDR
    {
        /// <summary>
        /// 单次请求资源类型相同的最大资源个数
        /// </summary>
        private const int MAX_PAGE_SIZE = 500;
        /// <summary>
        /// Category strings; the config, platform and source categories are handed to ResFactory by
        /// GetObjectByResourceId and GetObjectPathByResourceId.
        /// </summary>
        private const string LANBETEC_CATEGORY_NONE = "NONE";
        private const string LANBETEC_CATEGORY_PLATFORM_FILE = "PLATFORM_FILE";
        private const string LANBETEC_CATEGORY_UNITY_PACKAGE = "UNITY_PACKAGE";
        private const string LANBETEC_CATEGORY_CONFIG_FILE = "CONFIG_FILE";
        private const string LANBETEC_CATEGORY_SOURCE_FILE = "SOURCE_FILE";
        private const string LANBETEC_CATEGORY_INTRODUCTION_IMAGE = "INTRODUCTION_IMAGE";

        #region 读取缩略图
        /// <summary>
        /// Two stages: GetLogoFile fetches the big-size logo to a local file, then LoadLogoByPath
        /// loads it as a Texture2D. If either stage reports an error, that error is logged and the
        /// callback gets null.
        /// </summary>
        public void LoadLogoFromNDR(string resourceId, Action<Texture2D> callback)
        {
            ResFactory.Instance.GetLogoFile(resourceId, (DownloadData downloadData) =>
            {
                if (string.IsNullOrEmpty(downloadData.Error))
                {
                    LoadLogoByPath(downloadData.LocalPath, callback);
                }
                else
                {
                    Debug.LogError(downloadData.Error);
                    callback((Texture2D)null);
                }
            }, null, false, ImageSize.BigSize);
        }

        private void LoadLogoByPath(string localPath, Action<Texture2D> callback)
        {
            // The loaded object is cast with as, so a result that is not a Texture2D also reaches
            // the callback as null.
            ResFactory.Instance.LoadResByPath(LoaderResType.Texture2D, localPath, delegate (ResLoaderData resLoaderData)
            {
                if (string.IsNullOrEmpty(resLoaderData.errorMsg))
                {
                    callback(resLoaderData.Get() as Texture2D);
                }
                else
                {
                    Debug.LogError(resLoaderData.errorMsg);
                    callback((Texture2D)null);
                }
            }, null, false);
        }
       
        #endregion
        #region 读取云端资源列表
        /// <summary>
        /// Returns one page of up to pageSize items starting at offset, plus a flag saying whether
        /// more exist; GetResListByCategory derives that flag.
        /// </summary>
        public void LoadResourceDataByCategoryCoverage(string category, string coverage, int offset, int pageSize, Action<List<ResourceData>, bool> onFinishedCallback)
        {
            GetResListByCategory(category, coverage, offset, pageSize, onFinishedCallback);
        }

        /// <summary>
        /// Starts the page walk at offset 0 with a fresh list that every page appends to, and calls
        /// back once with the whole list.
        /// </summary>
        public void LoadAllResourceDataByCategoryCoverage(string category, string coverage, Action<List<ResourceData>> onFinishedCallback)
        {
            List<ResourceData> accumulation = new List<ResourceData>();
            LoadAllResourceDataByCategoryCoverage(category, coverage, 0, accumulation, onFinishedCallback);
        }

        private void LoadAllResourceDataByCategoryCoverage(string category, string coverage, int offset, List<ResourceData> accumulation, Action<List<ResourceData>> onFinishedCallback)
        {
            // Asks for one less than MAX_PAGE_SIZE because GetResListByCategory requests pageSize
            // + 1 items to detect a next page, so each request stays at 500. For 1200 matching
            // items the pages start at 0, 499 and 998 and return 499, 499 and 202 items.
            int pageSize = MAX_PAGE_SIZE - 1;
            LoadResourceDataByCategoryCoverage(category, coverage, offset, pageSize, (List<ResourceData> resouceDataList, bool hasNextPage) =>
            {
                accumulation.AddRange(resouceDataList);
                if (hasNextPage)
                {
                    // The next page starts where this one ended; the call is made inside the
                    // callback, so pages are fetched strictly one after another.
                    LoadAllResourceDataByCategoryCoverage(category, coverage, offset + pageSize, accumulation, onFinishedCallback);
                }
                else
                {
                    onFinishedCallback(accumulation);
                }
            });
        }
		
        /// <summary>
        /// A null callback returns before any request. A leading "category=" prefix is cut off, so
        /// "category=X" and "X" query the same category; no coverage is passed.
        /// </summary>
        public void LoadResourceDataByTags(string strTags, int offset, int pageSize, Action<List<ResourceData>, bool> onFinishedCallback)
        {
            if (onFinishedCallback == null)
            {
                return;
            }
            string strCategoryIndex = "category=";
            int index = strCategoryIndex.Length;
            if (strTags.StartsWith(strCategoryIndex))
            {
                strTags = strTags.Remove(0, index);
            }
            GetResListByCategory(strTags, null, offset, pageSize, onFinishedCallback);
        }

        public void LoadAllResourceDataByTags(string tags, Action<List<ResourceData>> onFinishedCallback)
        {
            List<ResourceData> accumulation = new List<ResourceData>();
            LoadAllResourceDataByTags(tags, 0, accumulation, onFinishedCallback);
        }

        private void LoadAllResourceDataByTags(string tags, int offset, List<ResourceData> accumulation, Action<List<ResourceData>> onFinishedCallback)
        {
            // Same sizing as the category walk: 499 items per page, 500 requested.
            int pageSize = MAX_PAGE_SIZE - 1;
            LoadResourceDataByTags(tags, offset, pageSize, (List<ResourceData> resourceDataList, bool hasNextPage) =>
            {
                // Only non-null pages are appended to the accumulation.
                if (resourceDataList != null)
                {
                    accumulation.AddRange(resourceDataList);
                }
                if (hasNextPage)
                {
                    LoadAllResourceDataByTags(tags, offset + pageSize, accumulation, onFinishedCallback);
                }
                else
                {
                    onFinishedCallback(accumulation);
                }
            });
        }

        /// <summary>
        /// Requests pageSize + 1 items from offset and uses the extra item only as a sign that a
        /// further page exists. Without a coverage, a fixed coverage string is sent. When category
        /// is null no request is made and the callback is not called.
        /// </summary>
        private void GetResListByCategory(string category, string coverage, int offset, int pageSize, Action<List<ResourceData>, bool> onFinishedCallback)
        {
            string message;
            if (coverage != null)
                message = string.Format("{0}:{1},{2}:{3},{4},{5}", category.Length, category, coverage.Length, coverage, offset, pageSize);
            else
                message = string.Format("{0}:{1},{2},{3}", category.Length, category, offset, pageSize);

            ResTransfer.GetResListFinished getFunc = (ResListInfoData result) =>
            {
                List<ResourceInfoData> resourceInfoList = result.listRes;
                List<ResourceData> resultList = new List<ResourceData>();

                foreach (ResourceInfoData resInfoData in resourceInfoList)
                {
                    ResourceData resourceData = new ResourceData(resInfoData);
                    resultList.Add(resourceData);
                }
                // Example: with pageSize 499 and 500 items returned, hasNextPage is true and the
                // list is cut to the first 499; with 499 or fewer, it is false and the list passes
                // whole.
                bool hasNextPage = resultList.Count > pageSize;
                if (hasNextPage)
                {
                    resultList = resultList.GetRange(0, pageSize);
                }
                onFinishedCallback(resultList, hasNextPage);
            };
            ResTransfer.GetResListFinished getFuncWrapper = (ResListInfoData result) =>
            {
                // A null result, a failed request and an empty page all end the walk the same way:
                // an empty list with hasNextPage false, so a failed page stops paging rather than
                // retrying.
                if (result != null && result.IsSuccess && result.listRes.Count != 0)
                {
                    getFunc(result);
                }
                else
                {
                    List<ResourceData> resultList = new List<ResourceData>();
                    onFinishedCallback(resultList, false);
                }
            };
            if (category != null)
            {
                if (coverage == null)
                    ResTransferCompontent.Instance.GetResListByCategory(category, "", offset, pageSize + 1, getFuncWrapper, ResLifeCycleStatus.RESOURCE_STATUS_RELEASE_TO_CLOUD_COVERAGE, "Org/nd/OWNER");
                else
                    ResTransferCompontent.Instance.GetResListByCategory(category, "", offset, pageSize + 1, getFuncWrapper, ResLifeCycleStatus.RESOURCE_STATUS_RELEASE_TO_CLOUD_COVERAGE, coverage);
            }
        }
        #endregion

        #region 读取资源详情
        /// <summary>
        /// Calls back with the resource title, or null when GetResDetail reports failure.
        /// </summary>
        public  void GetResourceName(string resourceId, Action<string> onFinishedCallback)
        {
            GetResDetail(
                resourceId,
                (ResourceInfoData resInfoData) => {
                    if (resInfoData == null)
                    {
                        onFinishedCallback(null);
                    }
                    else
                    {
                        onFinishedCallback(resInfoData.title);
                    }
                }
            );
        }

        /// <summary>
        /// Turns both failure shapes from ResTransferCompontent, a null info and an info carrying
        /// ErrorMsg, into a logged error and a null callback, so callers only need to test for
        /// null.
        /// </summary>
        public void GetResDetail(string strGuid, Action<ResourceInfoData> callback)
        {
            ResTransferCompontent.Instance.GetResDetail(strGuid, (ResourceInfoData resInfoData) => {
                if (resInfoData == null)
                {
                    Debug.LogError("GetResDetail is error ! strGuid = " + strGuid);
                    callback(null);
                    return;
                }
                if (!string.IsNullOrEmpty(resInfoData.ErrorMsg))
                {
                    Debug.LogError("GetResDetail is error ! strGuid = " + strGuid + " ErrorMsg = " + resInfoData.ErrorMsg);
                    callback(null);
                    return;
                }
                callback(resInfoData);
            });
        }
        #endregion

        #region 读取text文件
        /// <summary>
        /// Loads each id once, then lays out the results in the order of resourceIdList, one entry
        /// per input. A repeated id gets the same JsonData in every position, and a file that
        /// failed to load or parse appears as null.
        /// </summary>
        public void LoadJsonDatasByJsonGuids(List<string> resourceIdList, Action<List<JsonData>> callback)
        {
            _LoadJsonDatasByJsonGuids(resourceIdList, delegate (Dictionary<string, JsonData> dict)
            {
                List<JsonData> result = new List<JsonData>();
                int i = 0;
                resourceIdList.ForEach((string resourceId) =>
                {
                    i++;
                    if (dict.ContainsKey(resourceId))
                    {
                        result.Add(dict[resourceId]);
                    }
                    else
                    {
                        result.Add(null);
                    }
                });
                callback(result);
            });
        }

        public void _LoadJsonDatasByJsonGuids(List<string> resourceIdList, Action<Dictionary<string, JsonData>> callback)
        {
            if (resourceIdList == null)
            {
                callback(new Dictionary<string, JsonData>());
                return;
            }
            // The set removes repeated ids so each file is fetched and parsed only once.
            HashSet<string> resourceIdSet = new HashSet<string>(resourceIdList);
            LoadJsonDatasByJsonGuids(resourceIdSet, callback);
        }

        /// <summary>
        /// Starts every load at once and counts completions down in remain. The callback fires
        /// once, from whichever load finishes last, with one entry per id and null for failures. An
        /// empty set calls back immediately, since no load would ever bring remain to zero.
        /// </summary>
        public void LoadJsonDatasByJsonGuids(HashSet<string> resourceIdSet, Action<Dictionary<string, JsonData>> callback)
        {
            Dictionary<string, JsonData> result = new Dictionary<string, JsonData>();
            int remain = resourceIdSet.Count;
            if (remain == 0)
            {
                callback(result);
                return;
            }
            foreach (string resourceId in resourceIdSet)
            {
                LoadJsonDataByJsonGuid(resourceId, delegate (JsonData jsonData)
                {
                    // Keys come from a set, so Add never meets an existing key.
                    result.Add(resourceId, jsonData);
                    remain--;
                    if (remain == 0)
                    {
                        callback(result);
                    }
                });
            }
        }

        /// <summary>
        /// A null or empty id calls back null without a request. Otherwise the file is fetched in
        /// the config category as an UnknownFile, its content arrives as a string, and that string
        /// is parsed.
        /// </summary>
        public void LoadJsonDataByJsonGuid(string resourceId, Action<JsonData> callback)
        {
            if (string.IsNullOrEmpty(resourceId))
            {
                callback(null);
                return;
            }
            GetObjectByResourceId<string>(
                LoaderResType.UnknownFile,
                resourceId,
                LANBETEC_CATEGORY_CONFIG_FILE,
                (string jsonString) => callback(LoadJsonDataFromJsonString(jsonString)));
        }

        /// <summary>
        /// Logs and returns null unless the text mentions TerraTexture or TerraDecoration, parses
        /// without error, is not empty and has an object at its top level. A null string throws
        /// inside the try and also ends as null.
        /// </summary>
        private JsonData LoadJsonDataFromJsonString(string jsonString)
        {
            try
            {
                if (!jsonString.Contains("TerraTexture") && !jsonString.Contains("TerraDecoration"))
                {
                    Debug.LogError(string.Format("Don't Contains TerraTexture && TerraDecoration, json = {0}", jsonString));
                    return null;
                }
                var json = JsonMapper.ToObject(TrimBom(jsonString));
                if (json.IsEmpty())
                {
                    Debug.LogError("json.IsEmpty");
                    return null;
                }
                if (json.GetJsonType() != JsonType.Object)
                {
                    Debug.LogError("json.GetJsonType() != JsonType.Object");
                    return null;
                }
                return json;
            }
            catch (Exception e)
            {
                Debug.LogError(string.Format("Parse json string: {0} failed, {1}", jsonString, e.Message));
                return null;
            }
        }

        /// <summary>
        /// Generic counterpart of the JsonData batch: the same countdown over a set, but LitJson
        /// maps each file onto T.
        /// </summary>
        public void LoadJsonDatasByJsonGuids<T>(HashSet<string> resourceIdSet, Action<Dictionary<string, T>> callback)
            where T : class
        {
            Dictionary<string, T> result = new Dictionary<string, T>();
            int remain = resourceIdSet.Count;
            if (remain == 0)
            {
                callback(result);
                return;
            }
            foreach (string resourceId in resourceIdSet)
            {
                LoadObjectByJsonResourceId<T>(resourceId, delegate (T obj)
                {
                    result.Add(resourceId, obj);
                    remain--;
                    if (remain == 0)
                    {
                        callback(result);
                    }
                });
            }
        }

        public void LoadObjectByJsonResourceId<T>(string resourceId, Action<T> callback)
            where T : class
        {
            if (string.IsNullOrEmpty(resourceId))
            {
                callback(null);
                return;
            }
            GetObjectByResourceId<string>(
                LoaderResType.UnknownFile,
                resourceId,
                LANBETEC_CATEGORY_CONFIG_FILE,
                (string jsonString) => callback(LoadObjectFromJsonString<T>(jsonString)));
        }

        /// <summary>
        /// A null result is logged yet still returned, and an exception becomes default(T), which
        /// is null because T is a class, so callers see null for either failure.
        /// </summary>
        private T LoadObjectFromJsonString<T>(string jsonString)
            where T : class
        {
            try
            {
                T result = JsonMapper.ToObject<T>(TrimBom(jsonString));
                if (result == null)
                {
                    Debug.LogError(string.Format("Parse json failed, jsonString: {0}", jsonString));
                }
                return result;
            }
            catch (Exception e)
            {
                Debug.LogError(string.Format("Parse json string: {0} failed, {1}", jsonString, e.Message));
                return default(T);
            }
        }
        #endregion

        #region 读取贴图
        /// <summary>
        /// Reports a level once every position of that level holds a texture. Each level keeps its
        /// own list, sized to resourceIdList and starting all null, so positions match the input. A
        /// level is reported only if none has been reported yet or its value compares lower than
        /// the last reported one. A failed texture leaves its slot null, so that level is never
        /// reported. Example: for ids [a, b, a], a at level L fills slots 0 and 2, then b fills
        /// slot 1 and L is reported.
        /// </summary>
        public void MultiLoadNDRTexturesFromLowToHigh(List<string> resourceIdList, Action<LODValue, List<Texture>> onLodLoaded)
        {
            var dict = new Dictionary<LODValue, List<Texture>>();
            LODValue? minLod = null;
            MultiLoadNDRTextures(resourceIdList, (string resourceId, LODValue lod, Texture texture) =>
            {
                if (!dict.ContainsKey(lod))
                {
                    dict.Add(lod, resourceIdList.ConvertAll((string _) => null as Texture));
                }
                // Every slot holding this id is filled, so duplicate ids complete together.
                for (int index = 0; index < resourceIdList.Count; index++)
                {
                    if (resourceIdList[index] == resourceId)
                    {
                        dict[lod][index] = texture;
                    }
                }
                if (!minLod.HasValue || lod < minLod.Value)
                {
                    if (dict[lod].TrueForAll((Texture tex) => tex != null))
                    {
                        // The list handed out is the object kept in the dictionary, so later
                        // results for the same level are still written into it.
                        onLodLoaded(lod, dict[lod]);
                        minLod = lod;
                    }
                }
            });
        }

        /// <summary>
        /// Starts one multi-LOD load per list entry, repeated ids included, and forwards every
        /// result tagged with its id.
        /// </summary>
        private void MultiLoadNDRTextures(List<string> resourceIdList, Action<string, LODValue, Texture> onLodLoaded)
        {
            int count = resourceIdList.Count;
            for (int i = 0; i < count; i++)
            {
                MultiLoadNDRTexture(resourceIdList[i], onLodLoaded);
            }
        }

        /// <summary>
        /// Passes a result on only when its level compares lower than every level already passed
        /// on, so the callback sees strictly decreasing levels. A failure carries a null texture
        /// and is passed on like any other result.
        /// </summary>
        public void MultiLoadNDRTextureFromLowToHigh(string resourceId, Action<LODValue, Texture> onLodLoaded)
        {
            LODValue? minLod = null;
            MultiLoadNDRTexture(resourceId, (string _, LODValue lod, Texture texture) =>
            {
                if (!minLod.HasValue || lod < minLod.Value)
                {
                    minLod = lod;
                    onLodLoaded(lod, texture);
                }
            });
        }

        /// <summary>
        /// Starts a MultisimLoader load from LV_0 and forwards each result it delivers with its
        /// level. An error at LV_0 triggers a fallback: the source file is downloaded into the
        /// streaming assets file folder, loaded as a local texture, and reported as LV_0. An error
        /// at any other level is forwarded as a null texture.
        /// </summary>
        private void MultiLoadNDRTexture(string resourceId, Action<string, LODValue, Texture> onLodLoaded)
        {
            string loadFileName = resourceId;
            LODValue eLod = LODValue.LV_0;

            MultisimLoader.MultiTextureLoad(
                loadFileName,
                eLod,
                null,
                (MultiLoader.Data.TextureLoaderData result) =>
                {
                    if (string.IsNullOrEmpty(result.errorMsg))
                    {
                        onLodLoaded(resourceId, result.lod, (Texture)result.loadObject);
                    }
                    else
                    {
                        Debug.LogError(result.errorMsg);

                        if (result.lod == LODValue.LV_0)
                        {
                            // The download asks for the source file with no LOD, no style and a
                            // fixed version string, and GetResPlatform picks the running platform.
                            DownloadInfoData downloadInfo = new DownloadInfoData(resourceId,
                            GetFilePath(),
                            ResFileType.RES_FILE_TYPE_SOURCE,
                            GetResPlatform(),
                            ResLod.RES_LOD_NONE,
                            "U3D2017.4.5f1",
                            ResStyle.RES_STYLE_NONE);
                            ResTransferCompontent.Instance.GetResourceFile(downloadInfo, delegate (DownloadResult downLoadResult)
                            {
                                if (string.IsNullOrEmpty(downLoadResult.Error))
                                {
                                    AssetBundleLoader.Instance.GetLoadLocalResource().LoadLocalTexture(downLoadResult.LocalPath, delegate (Texture texture)
                                    {
                                        onLodLoaded(resourceId, LODValue.LV_0, texture);
                                    });
                                }
                                else
                                {
                                    Debug.LogError(downLoadResult.Error);
                                    onLodLoaded(resourceId, LODValue.LV_0, null);
                                }
                            }, null
                            , false);
                        }
                        else
                        {
                            onLodLoaded(resourceId, result.lod, null);
                        }
                    }
                }
            );
        }

        /// <summary>
        /// Null or empty input calls back an empty list at once. Otherwise each distinct id loads
        /// once and completions are counted down. The last completion builds the output in input
        /// order, so repeated ids share one texture and the list has as many entries as
        /// resourceIdList.
        /// </summary>
        public void LoadTexturesFromNDR(List<string> resourceIdList, Action<List<Texture>> callback)
        {
            if (resourceIdList == null || resourceIdList.Count == 0)
            {
                callback(new List<Texture>());
                return;
            }
            HashSet<string> resourceIdSet = new HashSet<string>(resourceIdList);
            int remain = resourceIdSet.Count;
            Dictionary<string, Texture> resourceDict = new Dictionary<string, Texture>();
            foreach (string resourceId in resourceIdSet)
            {
                LoadTextureFromNDR(resourceId, delegate (Texture texture)
                {
                    resourceDict.Add(resourceId, texture);

                    remain--;
                    if (remain == 0)
                    {
                        int count = resourceIdList.Count;
                        List<Texture> textureList = new List<Texture>(count);
                        for (int i = 0; i < count; i++)
                        {
                            if (resourceDict.ContainsKey(resourceIdList[i]))
                            {
                                textureList.Add(resourceDict[resourceIdList[i]]);
                            }
                            else
                            {
                                textureList.Add(null);
                            }
                        }
                        callback(textureList);
                    }
                });
            }
        }

        /// <summary>
        /// First tries the platform-file asset through GetObjectByResourceId. A null result, from
        /// an error or from an object that is not a Texture, triggers the same source-file download
        /// and local load as the LV_0 fallback in MultiLoadNDRTexture. Only a failed download then
        /// gives null.
        /// </summary>
        public void LoadTextureFromNDR(string resourceId, Action<Texture> callback)
        {
            GetObjectByResourceId<Texture>(
                LoaderResType.Texture,
                resourceId,
                LANBETEC_CATEGORY_PLATFORM_FILE,
                delegate (Texture texture)
                {
                    if (texture == null)
                    {
                        DownloadInfoData downloadInfo = new DownloadInfoData(resourceId,
                            GetFilePath(),
                            ResFileType.RES_FILE_TYPE_SOURCE,
                            GetResPlatform(),
                            ResLod.RES_LOD_NONE,
                            "U3D2017.4.5f1",
                            ResStyle.RES_STYLE_NONE);
                        ResTransferCompontent.Instance.GetResourceFile(downloadInfo, delegate (DownloadResult downLoadResult)
                        {
                            if (string.IsNullOrEmpty(downLoadResult.Error))
                            {
                                AssetBundleLoader.Instance.GetLoadLocalResource().LoadLocalTexture(downLoadResult.LocalPath, callback);
                            }
                            else
                            {
                                Debug.LogError(downLoadResult.Error);
                                callback(null);
                            }
                        }, null, false);
                    }
                    else
                    {
                        callback(texture);
                    }
                });
        }
        #endregion


        #region 读取Decoration模型
        /// <summary>
        /// Loads a model from LV_0 through MultisimLoader. The callback is driven only by the
        /// load-complete handler, which gives the GameObject, or null on error; texture update
        /// errors are logged and never reach the callback.
        /// </summary>
        public void MultiLoadNDRDecoration(string resourceId, Action<GameObject> callback)
        {
            MultiLoader.Data.LoadComplete multiLoaderLoadComplete = (ResLoaderData resLoaderData) =>
            {
                if (string.IsNullOrEmpty(resLoaderData.errorMsg))
                {
                    callback(resLoaderData.Get() as GameObject);
                }
                else
                {
                    Debug.LogError(resLoaderData.errorMsg);
                    callback(null);
                }
            };
            MultiLoader.Data.TextureUpdateComplete multiLoaderUpdateTextureComplete = (MultiLoader.Data.TextureUpdateResult result) =>
            {
                if (result.bError)
                {
                    Debug.LogError(result.errorMsg);
                }
            };
            MultisimLoader.MultiModelLoad(resourceId, LODValue.LV_0, null, multiLoaderLoadComplete, multiLoaderUpdateTextureComplete);
        }

        /// <summary>
        /// Single-stage counterpart: the platform-file asset is loaded as an MVModel and cast to
        /// GameObject, giving null on any failure.
        /// </summary>
        public void LoadDecorationFromNDR(string resourceId, Action<GameObject> callback)
        {
            GetObjectByResourceId<GameObject>(
                LoaderResType.MVModel,
                resourceId,
                LANBETEC_CATEGORY_PLATFORM_FILE,
                callback);
        }
        #endregion

        #region 读取CheckerBoard
        /// <summary>
        /// Delivers the config file's text rather than a path, or null on a download or load
        /// failure.
        /// </summary>
        public void LoadTerrainConfigFileFromNDR(string resourceId, Action<string> callback)
        {
            GetObjectByResourceId<string>(
                LoaderResType.UnknownFile,
                resourceId,
                LANBETEC_CATEGORY_CONFIG_FILE,
                callback);
        }
        #endregion

        #region 读取指定格式的terrain文件 全路径
        /// <summary>
        /// Downloads the source file and hands the callback an open FileStream with the file name
        /// taken from the local path; a failed download gives (null, null).
        /// </summary>
        public void LoadTerrainFileFromNDR(string resourceId, Action<Stream, string> callback)
        {
            GetObjectPathByResourceId(
                LoaderResType.Stream,
                resourceId,
                LANBETEC_CATEGORY_SOURCE_FILE,
                delegate (string path)
                {
                    CreateLocalFileStreamWithExtension(path, callback);
                });
        }
        #endregion


        #region 读取高度图
        //读取高度图
        public void LoadHeightMapFromNDR(string resourceId, Action<string> callback)
        {
            // Only the local path of the downloaded source file is returned, or null on failure;
            // reading the file is left to the caller.
            GetObjectPathByResourceId(
                LoaderResType.Stream,
                resourceId,
                LANBETEC_CATEGORY_SOURCE_FILE,
                (string path) => callback(path));
        }

        #endregion

        //读取气候区配置表 全路径
        public void LoadClimaticZoneFromNDR(string resourceId, Action<string> callback)
        {
           // As with the height map, only the local path is returned, here for a config-category
           // file.
           GetObjectPathByResourceId(
               LoaderResType.UnknownFile,
               resourceId,
               LANBETEC_CATEGORY_CONFIG_FILE,
               callback);
        }

        #region 私有方法
        /// <summary>
        /// Two stages: GetAssetFile downloads the resource in the given category, then LoadRes
        /// loads it by id as loaderResType. The loaded object is cast with as, so a type mismatch
        /// yields null just like an error. An error at either stage is logged and reported as null.
        /// </summary>
        private void GetObjectByResourceId<T>(
            LoaderResType loaderResType,
            string resourceId,
            string lanbetecCategory,
            Action<T> callback)
            where T : class
        {
            ResFactory.Instance.GetAssetFile(resourceId, (DownloadData downloadData) =>
            {
                if (string.IsNullOrEmpty(downloadData.Error))
                {
                    ResFactory.Instance.LoadRes(loaderResType, resourceId, delegate (ResLoaderData resLoaderData)
                    {
                        if (string.IsNullOrEmpty(resLoaderData.errorMsg))
                        {
                            callback(resLoaderData.Get() as T);
                        }
                        else
                        {
                            Debug.LogError(resLoaderData.errorMsg);
                            callback(null);
                        }
                    }, null, false, lanbetecCategory);
                }
                else
                {
                    Debug.LogError(downloadData.Error);
                    callback(null);
                }
            }, null, false, lanbetecCategory);
        }

        /// <summary>
        /// Download-only variant: calls back with the local file path, or with null after logging
        /// the download error.
        /// </summary>
        private void GetObjectPathByResourceId(
            LoaderResType loaderResType,
            string resourceId,
            string lanbetecCategory,
            Action<string> callback)
        {
            ResFactory.Instance.GetAssetFile(resourceId, (DownloadData downloadData) =>
            {
                if (string.IsNullOrEmpty(downloadData.Error))
                {
                    callback(downloadData.LocalPath);
                }
                else
                {
                    Debug.LogError(downloadData.Error);
                    callback(null);
                }
            }, null, false, lanbetecCategory);
        }

        static string GetFilePath()
        {
            // Target folder for the fallback source downloads; it ends in a slash.
            return Application.streamingAssetsPath + "/file/";
        }

        static ResPlatform GetResPlatform()
        {
            // Only iPhone and Android builds map to their own platform; every other runtime, the
            // editor included, gets the PC files.
            switch (Application.platform)
            {
                case RuntimePlatform.IPhonePlayer:
                    return ResPlatform.RES_PLATFORM_IOS;
                case RuntimePlatform.Android:
                    return ResPlatform.RES_PLATFORM_ANDROID;
            }
            return (ResPlatform.RES_PLATFORM_PC);
        }

        private static string TrimBom(string text)
        {
            // Removes leading and trailing white space before JSON parsing; a null text throws,
            // and the parse helpers catch that.
            return text.Trim();
        }

        private void CreateLocalFileStreamWithExtension(string strLocalPath, Action<Stream, string> onFinishedCallback)
        {
            // A null path gives the callback, if there is one, (null, null), and no file is
            // touched.
            if (strLocalPath == null)
            {
                if (onFinishedCallback != null)
                {
                    onFinishedCallback(null, null);
                }
                return;
            }

            string strExtension = strLocalPath;

            // The name is everything after the last '/': "/data/file/terrain.raw" gives
            // "terrain.raw". A path with no '/' gives LastIndexOf -1, index 0, and the whole path.
            int nExtensionIndex = strExtension.LastIndexOf('/') + 1;

            strExtension = strExtension.Substring(nExtensionIndex, strExtension.Length - nExtensionIndex);

            // FileMode.Open throws if the file is missing; a null path from a failed download
            // calls back null above.
            FileStream fileStream = new FileStream(strLocalPath, FileMode.Open);

            // The stream is not closed here, so the receiver must dispose it.
            if (onFinishedCallback!=null)
            {
                onFinishedCallback(fileStream, strExtension);
            }
        }
        #endregion
    }
}
