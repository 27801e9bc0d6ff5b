/*
 * Turns an animal resource config into an upload plan: it builds a trimmed copy of the config,
 * then walks the skeleton, skins, animations, slots and decals, adding upload tasks for their
 * assets to a shared UploadTaskSequence and finally a task that uploads the copy itself. Some
 * steps must first load and parse XML through the asset manager, so task creation runs as an
 * AsyncSequence whose end hands the finished UploadTaskSequence to the caller. Upload callbacks
 * write each returned resId back into the copy or into parsed child configs. The config-saving
 * tasks serialize their XML only when they run, so they must sit after the asset tasks whose guids
 * they carry. Most uploads take their update flag from their own UploadTaskInfo.ToUpdate, read at
 * run time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace AnimalEditor.Common
{
    /// <summary>
    /// Keeps only the collaborators; every call builds its own config copies and sequences, so no
    /// upload state is shared between calls.
    /// </summary>
    public class ResourceUploadManager
    {
        /// <summary>
        /// Uploads either given bytes or an asset addressed by AssetInfo, and reports an
        /// UploadResultInfo (resId, tags, state) through a callback, plus progress.
        /// </summary>
        private IUploader _uploader;
        /// <summary>
        /// Loads skeleton, slot item and material configs asynchronously; the loaded object is read
        /// as a LoadAssetInfo whose Asset holds the XML text.
        /// </summary>
        private IAssetManager _assetManager;
        /// <summary>
        /// Maps an AssetInfo to a local path, tells whether a texture is uploadable, and supplies
        /// AnimalResRootPath for the texture preview file.
        /// </summary>
        private ILocalPathFinder _finder;
        /// <summary>
        /// Renders a 64 by 64 preview of a texture before that texture is uploaded.
        /// </summary>
        private IPreviewMaker _previewMaker;
        /// <summary>
        /// Update flag used only by the top-level species config upload; child assets use their
        /// task's ToUpdate instead, and the skeleton upload always passes false.
        /// </summary>
        private bool _toUpdate;

        /// <summary>
        /// Stores the collaborators as given; nothing is checked here, so a null argument shows up
        /// only when a step uses it.
        /// </summary>
        public ResourceUploadManager(IUploader uploader, IAssetManager assetManager, ILocalPathFinder finder, IPreviewMaker previewMaker, bool toUpdate)
        {
            _uploader = uploader;
            _assetManager = assetManager;
            _finder = finder;
            _previewMaker = previewMaker;
            _toUpdate = toUpdate;
        }

        /// <summary>
        /// 获取物种上传序列
        /// </summary>
        /// <param name="animalResCfg"></param>
        /// <param name="uploadInfo"></param>
        /// <param name="completeCb"></param>
        /// <param name="taskCallback"></param>
        public void GetAnimalResourceUpLoadSequence(AnimalResourceConfig animalResCfg, UploadInfo uploadInfo, Action<AsyncResult<string>> completeCb, Action<AsyncResult<UploadTaskSequence>> taskCallback)
        {
            // 要上传的动作配置
            var animalResourceConfigToUpload = new AnimalResourceConfig()
            {
                replaceableTexturePropertyList = animalResCfg.replaceableTexturePropertyList,
                populationCfg = animalResCfg.populationCfg,
            };

            // Completion handler for the whole upload run: on success the sequence result's Data
            // is passed on as a string (null if it is not one), on failure only its error message.
            UploadTaskSequence uploadTaskSeq = new UploadTaskSequence((result) =>
            {
                if (result)
                    completeCb?.Invoke(AsyncResult<string>.GetSuccess(result.Data as string));
                else
                    completeCb?.Invoke(AsyncResult<string>.GetFailed(result.ErrorMsg));
            });

            // Ends the task-creation phase: on success the caller gets the filled
            // UploadTaskSequence through taskCallback, on failure only the error message and no
            // sequence.
            AsyncSequence asyncSeq = new AsyncSequence((res) =>
            {
                if(res)
                {
                    taskCallback?.Invoke(AsyncResult<UploadTaskSequence>.GetSuccess(uploadTaskSeq));
                }
                else
                {
                    taskCallback?.Invoke(AsyncResult<UploadTaskSequence>.GetFailed(res.ErrorMsg));
                }
            });

            // A first step that succeeds at once without adding any task.
            asyncSeq.Add((cb) => { cb.Invoke(AsyncResult.Success); });

            // 添加骨骼Task
            asyncSeq.Add((cb) => AddUploadSkelton(uploadTaskSeq, animalResourceConfigToUpload, animalResCfg.skeletonGuid, cb));

            // 添加皮肤Task
            asyncSeq.Add((cb) => AddUploadSkinToSequence(uploadTaskSeq, animalResourceConfigToUpload, animalResCfg.skinPartResList, cb));

            // 添加动画Task
            asyncSeq.Add((cb) => AddUploadAnimationSequence(uploadTaskSeq, animalResourceConfigToUpload, animalResCfg.AmtStates, cb));
            
            // 插槽
            if (animalResCfg.slotPartList != null)
            {
                // Slot and decal steps are added only when their lists are present, so a config
                // without them still yields a sequence.
                asyncSeq.Add((cb) => AddUploadSlotToSequence(uploadTaskSeq, animalResourceConfigToUpload, animalResCfg.slotPartList, cb));
            }
            
            // 贴花
            if (animalResCfg.decalPartResourceList != null)
            {
                asyncSeq.Add((cb) => AddUploadDecalToSequence(uploadTaskSeq, animalResourceConfigToUpload, animalResCfg.decalPartResourceList, cb));
            }

            // 添加物种配置Task
            asyncSeq.Add((cb) =>
            {
                // Created in the last creation step, so this task sits after every asset task and
                // every guid-assigning task the earlier steps queued; its display name is the
                // caller's title.
                UploadTaskInfo taskInfo = new UploadTaskInfo(AnimalAssetType.AnimalResourceConfig, uploadInfo.title, "物种配置文件", null);
                // Declared before Add so the task body can capture it and reach its own TaskInfo
                // and Progress when it runs later.
                AsyncTaskSequence<UploadTaskInfo>.AsyncTask task = null;
                task = uploadTaskSeq.Add((animalResUpCb) =>
                {
                    // 上传当前物种配置
                    string animalResCfgStr = animalResourceConfigToUpload.ToXml();
                    // Serialized inside the task, so the XML reflects every guid written into
                    // animalResourceConfigToUpload by tasks that ran before this one.
                    var animalResCfgBytes = Encoding.UTF8.GetBytes(animalResCfgStr);

                    Debug.Log($"上传物种配置文件: {animalResCfgStr}");
                    // The configuration is uploaded under the source config's guid with the
                    // manager's update flag, unlike the child assets, which use each task's own ToUpdate.
                    _uploader.Upload(new AssetInfo(AnimalAssetType.AnimalResourceConfig, animalResCfg.guid),
                                             animalResCfgBytes,
                                             uploadInfo, _toUpdate,
                                             (r) =>
                                             {
                                                 // On success the resId, the tags joined with commas
                                                 // (empty when absent) and the state are recorded on
                                                 // the task info.
                                                 if (r)
                                                 {
                                                     task.TaskInfo.ReturnGuid = r.Object?.resId;
                                                     task.TaskInfo.Tags = r.Object?.tags == null ? "" : string.Join(",", r.Object?.tags);
                                                     task.TaskInfo.uploadState = r.Object.state;
                                                 }

                                                 // The result is forwarded unchanged, success or
                                                 // failure.
                                                 animalResUpCb?.Invoke(r);
                                             },
                                             task.Progress);
                }, taskInfo);

                // This creation step succeeds as soon as the task is queued; the upload itself
                // happens later, when the sequence runs.
                cb.Invoke(AsyncResult.Success);
            });

            // Starts the creation steps; the outcome reaches the caller through taskCallback, not
            // through this method's return.
            asyncSeq.Do();
        }

        #region 骨骼上传
        /// <summary>
        /// Loads the skeleton config named by skeletonGuid, parses it and queues one task that
        /// uploads its re-serialized XML as a Skeleton asset. callback only reports whether the
        /// task was queued, and a parse failure reports an error instead of queuing anything.
        /// </summary>
        private void AddUploadSkelton(UploadTaskSequence aqTask, AnimalResourceConfig animalResCfgToUpload, string skeletonGuid, Action<AsyncResult> callback)
        {
            // 读取骨骼信息
            var skeletonCfgPath = _finder.GetAssetPath(new AssetInfo(AnimalAssetType.SkeletonConfig, skeletonGuid));
            // File name of the local skeleton config, used as the task's display name and as the
            // upload's file name.
            string skeletonCfgName = Path.GetFileName(skeletonCfgPath);
            _assetManager.Load(AnimalAssetType.SkeletonConfig, skeletonGuid, (obj) =>
            {
                // A load result that is not a LoadAssetInfo, or whose Asset is not a string,
                // leaves this null.
                string skeletonCfgXml = (obj as LoadAssetInfo)?.Asset as string;
                try
                {
                    // 骨骼配置文件
                    var skeletonConfigToUp = SkeletonConfig.LoadFormXml(skeletonCfgXml);
                    
                    // 创建 骨骼配置 单个上传任务
                    UploadTaskInfo taskInfo = new UploadTaskInfo(AnimalAssetType.Skeleton, skeletonCfgName, skeletonGuid, null);
                    AsyncTaskSequence<UploadTaskInfo>.AsyncTask task = null;
                    task = aqTask.Add((cb) =>
                    {
                        // The parsed config is serialized again at run time instead of uploading
                        // the loaded text.
                        var skeletonConfigBytes = System.Text.Encoding.UTF8.GetBytes(skeletonConfigToUp.ToXml());

                        // 上传骨骼配置文件
                        _uploader.Upload(new AssetInfo(AnimalAssetType.Skeleton, skeletonGuid), skeletonConfigBytes,
                                new UploadInfo(){title = skeletonGuid, fileName = skeletonCfgName, assetType = AnimalAssetType.Skeleton}, false, (result) =>
                                {
                                    // On success the new resId also replaces skeletonGuid in the
                                    // config copy, which the species config task serializes later.
                                    if (result)
                                    {
                                        taskInfo.ReturnGuid = result.Object?.resId;
                                        taskInfo.Tags = result.Object?.tags == null ? "" : string.Join(",", result.Object?.tags);
                                        taskInfo.uploadState = result.Object.state;

                                        // 更新当前物种配置的骨骼guid
                                        animalResCfgToUpload.skeletonGuid = result.Object?.resId;

                                        cb?.Invoke(AsyncResult.Success);
                                    }
                                    else
                                    {
                                        cb?.Invoke(AsyncResult.GetFailed($"上传骨架失败: {result.ErrorMsg}"));
                                    }
                                },
                                task.Progress);
                    }, taskInfo);

                    // Success here means the task was queued; the upload outcome goes to the task
                    // sequence later.
                    callback?.Invoke(AsyncResult.Success);
                }
                catch (Exception e)
                {
                    // Any exception while parsing or queuing becomes a failed creation result
                    // carrying the exception message.
                    callback?.Invoke(AsyncResult.GetFailed("解析骨架配置失败: " + e.Message));
                }
            }, null);
        }
        #endregion

        #region 蒙皮上传
        /// <summary>
        /// Maps the skin's DmapType to the asset type used for both the upload and its task info;
        /// None and any unlisted value fall back to Dmap.
        /// </summary>
        private AnimalAssetType GetDmapAssetType(DmapType dMapType)
        {
            switch (dMapType)
            {
                case DmapType.Assetbundle: return AnimalAssetType.DmapAssetbundle;
                case DmapType.Dmap: return AnimalAssetType.DmapSOAssetbundle;
                default: return AnimalAssetType.Dmap;
            }
        }

        /// <summary>
        /// Uploads one Dmap by guid with no byte payload, using the guid as both title and file
        /// name.
        /// </summary>
        private void UploadDmap(string guid, DmapType dMapType, bool toUpdate, Action<AsyncResult<UploadResultInfo>> cb, Action<float> progressCb)
        {
            // An empty guid gives the callback null instead of an AsyncResult, and nothing is
            // uploaded.
            if (String.IsNullOrEmpty(guid))
            {
                cb.Invoke(null);
                return;
            }

            AnimalAssetType assetType = GetDmapAssetType(dMapType);
            AssetInfo assetInfo = new AssetInfo(assetType, guid);

            UploadInfo info = new UploadInfo()
            {
                title = guid,
                fileName = guid,
                assetType = assetType,
                preview = null,
                version = null,
            };

            // Only the plain Dmap type gets the guid's file extension appended to resId, unless
            // resId already ends with it. Example: guid a.png and resId 42 give 42.png; a guid
            // without extension yields an empty suffix, which EndsWith always matches, so nothing
            // is added.
            if (dMapType == DmapType.None)
                _uploader.Upload(assetInfo, null, info, toUpdate, r =>
                {
                    if (r && !(r.Object.resId?.EndsWith(Path.GetExtension(guid)) ?? false))
                        r.Object.resId += Path.GetExtension(guid);
                    cb?.Invoke(r);
                }, progressCb);
            else
                _uploader.Upload(assetInfo, null, info, toUpdate, cb, progressCb);
        }

        /// <summary>
        /// Rebuilds the skin part list as upload copies with unset guids, queues upload tasks for
        /// every skin and its optional thin and fat Dmaps at once, and defers resource materials to
        /// asyncSeq because each must load its material config first. callback fires from
        /// asyncSeq's completion handler.
        /// </summary>
        private void AddUploadSkinToSequence(UploadTaskSequence aqTask, AnimalResourceConfig animalResCfg, ArcSkinPart[] skinPartResList, Action<AsyncResult> callback)
        {
            // Upload copies of the parts, fully built in this method; the task callbacks later
            // fill guids into the same ArcSkin and ArcMaterialInfo objects these copies reference.
            var skinPartResListToUp = new List<ArcSkinPart>();

            // Runs after the material creation steps, so the task that stores the copied parts is
            // queued after every skin, Dmap, texture and material task of this method; it is
            // queued whatever r is.
            AsyncSequence asyncSeq = new AsyncSequence(r =>
            {
                aqTask.Add(cb =>
                {
                    // ArcSkin(蒙皮)配置的上传任务结果在ArcSkinPart(部件)，需要等待ArcSkinPart上传结果
                    animalResCfg.skinPartResList = skinPartResListToUp.ToArray();
                    cb?.Invoke(AsyncResult.Success);
                }, null);
                // Forwards r, so a material load failure here stops the outer sequence.
                callback?.Invoke(r);
            });

            // Each part gets one ArcSkin copy per skin option at the same index, so the copied
            // list keeps the source order.
            foreach (var skinPartRes in skinPartResList)
            {
                // 皮肤表
                var skinOptionsToUp = new ArcSkin[skinPartRes.SkinOptionList.Length];

                // 所有蒙皮
                for (int skinIndex = 0; skinIndex < skinPartRes.SkinOptionList.Length; ++skinIndex)
                {
                    // 一个蒙皮
                    ArcSkin skinRes = skinPartRes.SkinOptionList[skinIndex];  // 蒙皮资源信息

                    // Upload copies of this skin's materials, filled in the loop below and
                    // assigned to skinResToUp after it.
                    List<ArcSkinMaterial> materialListToUp = new List<ArcSkinMaterial>();

                    // 蒙皮上传
                    ArcSkin skinResToUp = new ArcSkin() // 待上传的蒙皮
                    {
                        Name = skinRes.Name,
                        DynamicBoneConfig = skinRes.DynamicBoneConfig,
                        DMapType = skinRes.DMapType,
                    };
                    // The copy is stored before any upload runs; its Guid, DMapThin and DMapFat
                    // stay unset until the matching task succeeds.
                    skinOptionsToUp[skinIndex] = skinResToUp;
                    string skinGuid = skinRes.Guid;

                    // 创建上传任务
                    UploadTaskInfo taskInfo = new UploadTaskInfo(AnimalAssetType.Skin, skinRes.Name, skinGuid, skinPartRes.Name);
                    AsyncTaskSequence<UploadTaskInfo>.AsyncTask skinTask = null;
                    // The skin is uploaded with no bytes, addressed by guid and part name; its
                    // title joins both, e.g. part Body and guid s1 give Body_s1.
                    skinTask = aqTask.Add(cbPart =>
                    {
                        string part = skinPartRes.Name;
                        _uploader.Upload(new AssetInfo(AnimalAssetType.Skin, skinGuid, null, part), null,
                                        new UploadInfo()
                                        {
                                            title = $"{part}_{skinGuid}",
                                            fileName = Path.GetFileName(skinGuid),
                                            assetType = AnimalAssetType.Skin,
                                            preview = null,
                                            version = null,
                                        }, taskInfo.ToUpdate, result =>
                                        {
                                            if (result)
                                            {
                                                taskInfo.ReturnGuid = result.Object?.resId;
                                                // Only a successful upload sets the copy's Guid; a
                                                // failed skin leaves it unset while the failure goes
                                                // to the sequence.
                                                skinResToUp.Guid = result.Object?.resId;  // 蒙皮guid更新
                                                taskInfo.Tags = result.Object?.tags == null ? "" : string.Join(",", result.Object?.tags);
                                                taskInfo.uploadState = result.Object.state;
                                                cbPart?.Invoke(AsyncResult.Success);
                                            }
                                            else
                                            {
                                                cbPart?.Invoke(AsyncResult.GetFailed($"上传\"{skinPartRes.Name}\"蒙皮失败:{result.ErrorMsg}"));
                                            }
                                        }, skinTask.Progress);
                    }, taskInfo);

                    // 上传Dmap瘦
					if (!String.IsNullOrEmpty(skinRes.DMapThin))
                    {
                        // Queued only when the source skin names a thin Dmap; the asset type
                        // follows the skin's DMapType through GetDmapAssetType.
                        UploadTaskInfo dmapTaskInfo = new UploadTaskInfo(GetDmapAssetType(skinRes.DMapType), $"{skinRes.Name}瘦脂肪图", skinRes.DMapThin);
                        AsyncTaskSequence<UploadTaskInfo>.AsyncTask dmapTask = null;
                        dmapTask = aqTask.Add(cbPart =>
                        {
                            // Uses the Dmap task's own ToUpdate, read when the task runs.
                            UploadDmap(skinRes.DMapThin, skinRes.DMapType, dmapTaskInfo.ToUpdate, result =>
                            {
                                if (result)
                                {
                                    dmapTaskInfo.ReturnGuid = result.Object?.resId;
                                    dmapTaskInfo.Tags = result.Object?.tags == null ? "" : string.Join(",", result.Object?.tags);
                                    dmapTaskInfo.uploadState = result.Object.state;
                                    skinResToUp.DMapThin = result.Object?.resId;  // 蒙皮关联瘦guid更新
                                    Debug.Log("瘦贴图上传成功: " + result.Object);
                                    cbPart?.Invoke(AsyncResult.Success);
                                }
                                else
                                {
                                    cbPart?.Invoke(AsyncResult.GetFailed($"上传Dmap(瘦)\"{skinPartRes.Name}\"蒙皮失败: {result.ErrorMsg}"));
                                }
                            }, dmapTask.Progress);
                        }, dmapTaskInfo);
                    }

					// 上传Dmap胖
					if (!String.IsNullOrEmpty(skinRes.DMapFat))
					{
						// Same as the thin map above, but the result fills DMapFat.
						UploadTaskInfo dmapTaskInfo = new UploadTaskInfo(GetDmapAssetType(skinRes.DMapType), $"{skinRes.Name}胖脂肪图", skinRes.DMapFat);
						AsyncTaskSequence<UploadTaskInfo>.AsyncTask dmapTask = null;
						dmapTask = aqTask.Add(cbPart =>
						{
							UploadDmap(skinRes.DMapFat, skinRes.DMapType, dmapTaskInfo.ToUpdate, result =>
							{
								if (result)
								{
                                    dmapTaskInfo.ReturnGuid = result.Object?.resId;
                                    dmapTaskInfo.Tags = result.Object?.tags == null ? "" : string.Join(",", result.Object?.tags);
                                    dmapTaskInfo.uploadState = result.Object.state;
                                    skinResToUp.DMapFat = result.Object?.resId;  // 蒙皮关联胖guid更新
									Debug.Log("胖贴图上传成功: " + result.Object);
									cbPart?.Invoke(AsyncResult.Success);
								}
								else
								{
									cbPart?.Invoke(AsyncResult.GetFailed($"上传Dmap(胖)\"{skinPartRes.Name}\"蒙皮失败: {result.ErrorMsg}"));
								}
							}, dmapTask.Progress);
						}, dmapTaskInfo);
					}

					// 蒙皮的材质组
					foreach (var materialRes in skinRes.MaterialList)
                    {
                        var materialOptins = materialRes.Options; // 当前材质选项
                        // The options array is shared by reference with the group copy added next,
                        // so filling its slots later also updates that copy.
                        ArcMaterialInfo[] materialOptionsToUp = new ArcMaterialInfo[materialOptins.Length]; // 上传后的材质选项
                        // 上传后的材质
                        materialListToUp.Add(new ArcSkinMaterial()
                        {
                            Name = materialRes.Name,
                            Index = materialRes.Index,
                            Options = materialOptionsToUp
                        });

                        // 所有材质的选项
                        for (int materialIndex = 0; materialIndex < materialOptins.Length; ++materialIndex)
                        {
                            // Copy of the loop counter: a C# for variable is shared across
                            // iterations, so the deferred lambda would otherwise read its final
                            // value.
                            int curIndex = materialIndex;

                            // resource material
                            if (materialOptins[curIndex].Type == MaterialType.Resource)
                            {
                                // Resource materials get a placeholder holding only the type;
                                // UploadMaterial fills its Name and Guid when the material config
                                // upload succeeds.
                                materialOptionsToUp[curIndex] = new ArcMaterialInfo { Type = materialOptins[curIndex].Type };
                                // Added to asyncSeq rather than the task sequence, because
                                // UploadMaterial must load and parse the material config before it
                                // can queue texture and material tasks.
                                asyncSeq.Add(cb =>
                                {
                                    UploadMaterial(aqTask, materialOptins[curIndex].Guid, materialOptionsToUp[curIndex], cb);
                                });
                            }
                            else // 组合材质，直接保存关联guid
                            {
                                // Other material types keep the source object unchanged.
                                materialOptionsToUp[curIndex] = materialOptins[curIndex];
                            }
                        }
                    }
                    // Taken once every group of this skin is added; later changes go into the
                    // shared ArcMaterialInfo objects, not into this list.
                    skinResToUp.MaterialList = materialListToUp.ToArray();
                }
                // One part copy per source part, holding the skin copies by reference.
                skinPartResListToUp.Add(new ArcSkinPart()
                {
                    Name = skinPartRes.Name,
                    SkinOptionList = skinOptionsToUp,
                });
            }

            // Starts the material steps; callback is invoked from the completion handler above,
            // not here.
            asyncSeq.Do();
        }
        #endregion

        #region 插槽上传
        /// <summary>
        /// Copies the slot part list with placeholder categories. For each category it loads and
        /// parses the slot item config, queues uploads for its item models and materials, then
        /// queues the upload of the rewritten config, whose resId becomes the category's Guid.
        /// taskCreatedCb hears the outcome after the category steps finish.
        /// </summary>
        private void AddUploadSlotToSequence(UploadTaskSequence uploadTaskAsync, AnimalResourceConfig animalResCfgToUp, SlotPartResourceConfig[] slotPartResCfgs, Action<AsyncResult> taskCreatedCb)
        {
            var slotPartResCfgToUp = new List<SlotPartResourceConfig>();

            // Only when the category steps succeeded is the task that stores the copied parts
            // queued; the result goes to taskCreatedCb either way.
            AsyncSequence asyncSeq = new AsyncSequence(r =>
            {
                if (r)
                {
                    uploadTaskAsync.Add(cb =>
                    {
                        animalResCfgToUp.slotPartList = slotPartResCfgToUp.ToArray();
                        cb?.Invoke(AsyncResult.Success);
                    }, null);  // 在上传序列结尾添加保存物种配置的上传Task
                }
                taskCreatedCb?.Invoke(r);
            }); // 所有异步任务的最后保存物种配置上传Task

            foreach (var slotPartResCfg in slotPartResCfgs)
            {
                // Category copies keep the source index, so deferred callbacks can write back into
                // the matching slot.
                SlotCategory[] slotCategorys = new SlotCategory[slotPartResCfg.slotCategory.Length];
                for (int index = 0; index < slotPartResCfg.slotCategory.Length; ++index)
                {
                    // Per-iteration copy so the lambdas capture this index and not the shared loop
                    // counter.
                    int curIndex = index;
                    var slotCategory = slotPartResCfg.slotCategory[index];
                    slotCategorys[curIndex] = new SlotCategory()
                    {
                        Name = slotCategory.Name,
                    };

                    // Loading is asynchronous, so each category becomes its own creation step.
                    asyncSeq.Add(slotPartTaskCreatedCb =>
                    {
                        // Label joining part and category names, e.g. Head and Horns give
                        // Head/Horns; it goes to the loader and to every task and asset info of
                        // this category.
                        string slotPart = $"{slotPartResCfg.Name}/{slotCategory.Name}";
                        _assetManager.Load(AnimalAssetType.SlotItemConfig, slotCategory.Guid, slotPart, (obj) =>
                        {
                            var assetInfo = obj as LoadAssetInfo;
                            string slotCfgText = assetInfo.Asset as string;

                            try
                            {
                                // The parsed config is updated in place by the item and material
                                // tasks, and the same instance is serialized by the config task
                                // below.
                                var slotItemCfgToUp = SlotItemConfig.LoadFromXml(slotCfgText);

                                // 添加上传配置task
                                AddSlotCategoryToUploadAsync(uploadTaskAsync, slotItemCfgToUp, slotCategory, slotPart, createdResult =>
                                {
                                    // 创建插槽模型和材质上传任务成功
                                    if(createdResult)
                                    {
                                        // 上传配置文件
                                        UploadTaskInfo slotCfgTaskInfo = new UploadTaskInfo(AnimalAssetType.SlotItemConfig, slotItemCfgToUp.Name, slotCategory.Guid, slotPart);
                                        // Queued inside the creation callback, after
                                        // AddSlotCategoryToUploadAsync has queued the item and
                                        // material tasks, so it uploads after they have written
                                        // their new guids.
                                        AsyncTaskSequence<UploadTaskInfo>.AsyncTask slotCfgTask = null;
                                        slotCfgTask = uploadTaskAsync.Add(cb =>
                                        {
                                            string wholeCfg = slotItemCfgToUp.ToXml(); // 插槽配置最后包含新guid

                                            var bytes = System.Text.Encoding.UTF8.GetBytes(wholeCfg);
                                            // Uploaded under the category's original guid, with
                                            // the guid plus .xml as file name and the config's own
                                            // Version.
                                            _uploader.Upload(new AssetInfo(AnimalAssetType.SlotItemConfig, slotCategory.Guid, null, slotPart), bytes,
                                                            new UploadInfo()
                                                            {
                                                                title = slotItemCfgToUp.Name,
                                                                fileName = slotCategory.Guid + ".xml",
                                                                assetType = AnimalAssetType.SlotItemConfig,
                                                                preview = null,
                                                                version = slotItemCfgToUp.Version
                                                            }, slotCfgTaskInfo.ToUpdate, result =>
                                                                {
                                                                    if (result)
                                                                    {
                                                                        slotCfgTaskInfo.ReturnGuid = result.Object?.resId;
                                                                        slotCfgTaskInfo.Tags = result.Object?.tags == null ? "" : string.Join(",", result.Object?.tags);
                                                                        slotCfgTaskInfo.uploadState = result.Object.state;
                                                                        slotCategorys[curIndex].Guid = result.Object?.resId; // 当前插槽的配置文件中的模型guid更新
                                                                        cb?.Invoke(AsyncResult.Success);
                                                                    }
                                                                    else
                                                                    {
                                                                        cb?.Invoke(AsyncResult.GetFailed($"上传插槽\"{slotCategory.Guid}\"失败: {result.ErrorMsg}"));
                                                                    }
                                                                }, slotCfgTask.Progress);
                                        }, slotCfgTaskInfo);
                                    }
                                    // The creation result is passed on even on failure; in that
                                    // case no config task was queued for this category.
                                    slotPartTaskCreatedCb.Invoke(createdResult);
                                });
                            }
                            catch (Exception e)
                            {
                                // A parse failure ends this step with an error instead of queuing
                                // tasks.
                                slotPartTaskCreatedCb?.Invoke(AsyncResult.GetFailed("解析插槽失败: " + e.Message));
                            }
                        }, null);
                    });
                }

                // Added before any category step runs; each SlotCategory in it gets its Guid only
                // from a successful config upload.
                slotPartResCfgToUp.Add(new SlotPartResourceConfig()
                {
                    Name = slotPartResCfg.Name,
                    slotCategory = slotCategorys
                });
            }

            asyncSeq.Do();
        }

        /// <summary>
        /// Queues one upload task per slot item model at once, then adds a creation step per
        /// material that goes through UploadMaterial. taskCreatedCb serves as the completion
        /// handler, so it fires after the material steps.
        /// </summary>
        private void AddSlotCategoryToUploadAsync(UploadTaskSequence uploadTaskAsync, SlotItemConfig slotItemCfgToUp, SlotCategory slotCategoryToUp, string slotPart, Action<AsyncResult> taskCreatedCb)
        {
            AsyncSequence asyncSeq = new AsyncSequence(taskCreatedCb);
            foreach (var slotItemRes in slotItemCfgToUp.ItemList)
            {
                // Item models are uploaded with no bytes, with the item's Name as file name and
                // the config's Name as title.
                UploadTaskInfo slotItemTaskInfo = new UploadTaskInfo(AnimalAssetType.SlotItem, slotItemRes.Name, slotItemRes.Guid, slotPart);
                AsyncTaskSequence<UploadTaskInfo>.AsyncTask slotItemTask = null;
                slotItemTask = uploadTaskAsync.Add(slotCb =>
                {
                    _uploader.Upload(new AssetInfo(AnimalAssetType.SlotItem, slotItemRes.Guid, null, slotPart),
                                     null, new UploadInfo()
                                     {
                                         title = $"{slotItemCfgToUp.Name}",
                                         fileName = slotItemRes.Name,
                                         assetType = AnimalAssetType.SlotItem,
                                         preview = null,
                                         version = null
                                     },
                                     slotItemTaskInfo.ToUpdate,
                                     result =>
                                     {
                                         if (result)
                                         {
                                             slotItemTaskInfo.ReturnGuid = result.Object?.resId;
                                             slotItemTaskInfo.Tags = result.Object?.tags == null ? "" : string.Join(",", result.Object?.tags);
                                             slotItemTaskInfo.uploadState = result.Object.state;
                                             slotItemRes.Guid = result.Object?.resId;  // 配置文件中插槽模型的guid更新
                                             slotCb?.Invoke(AsyncResult.Success);
                                         }
                                         else
                                         {
                                             slotCb?.Invoke(AsyncResult.GetFailed($"上传插槽模型\"{slotItemRes.Name}\"失败: {result.ErrorMsg}"));
                                         }
                                     }, slotItemTask.Progress);
                }, slotItemTaskInfo);
            }

            // Each MaterialList entry is both the guid source and the object to update, so a
            // successful material upload rewrites the entry in place with the new config guid and
            // name.
            for (int index = 0; index < slotItemCfgToUp.MaterialList.Count; ++index)
            {
                int curIndex = index;   // 保证匿名函数捕获的索引为循环变量索引当前的值
                asyncSeq.Add(cb =>
                {
                    UploadMaterial(uploadTaskAsync, slotItemCfgToUp.MaterialList[curIndex].Guid, slotItemCfgToUp.MaterialList[curIndex], cb);
                });
            }
            // Starts the material steps; the item tasks were queued above, so they come before any
            // material task.
            asyncSeq.Do();
        }

        #endregion

        /// <summary>
        /// Loads and parses a material config, queues one texture upload task per option of every
        /// texture entry, then one task that uploads the re-serialized config and writes its resId
        /// and Name into matInfoToUp. callback only reports whether the tasks were queued.
        /// </summary>
        private void UploadMaterial(UploadTaskSequence uploadTaskAsync, string matGuid, ArcMaterialInfo matInfoToUp, Action<AsyncResult> callback)
        {
            // Local path of the config, used only for the upload's file name.
            string matCfgPath = _finder.GetAssetPath(new AssetInfo(AnimalAssetType.MaterialConfig, matGuid));
            _assetManager.Load(AnimalAssetType.MaterialConfig, matGuid, (obj) =>
            {
                var assetInfo = obj as LoadAssetInfo;
                string matCfgContent = assetInfo.Asset as string;
                // Empty or missing content fails the step with the material guid in the message
                // and queues nothing.
                if (string.IsNullOrEmpty(matCfgContent))
                {
                    callback?.Invoke(AsyncResult.GetFailed($"材质模板\"{matGuid}\"加载失败"));
                    return;
                }

                try
                {
                    MaterialData matCfgToUpload = MaterialData.LoadFromXml(matCfgContent);

                    // 创建贴图任务
                    UploadTaskInfo matTaskInfo = new UploadTaskInfo(AnimalAssetType.MaterialConfig, matCfgToUpload.Name, matGuid);
                    // 贴图选项
                    foreach (var texData in matCfgToUpload.TextureList)
                    {
                        // Each texture entry may hold several options, and each option becomes its
                        // own task; the asset type follows the entry's Type.
                        var texOptions = texData.Options;
                        for (int texIndex = 0; texIndex < texOptions.Length; ++texIndex)
                        {
                            // Per-iteration copies; tex is read from the parsed config's options
                            // and its Guid is written back on success.
                            int curTexIndex = texIndex;
                            var tex = texOptions[curTexIndex];

                            UploadTaskInfo texTaskInfo = new UploadTaskInfo(texData.Type == TextureType.Assetbundle ? AnimalAssetType.TextureAssetbundle : AnimalAssetType.Texture2D, tex.Name, tex.Guid);

                            AsyncTaskSequence<UploadTaskInfo>.AsyncTask texTask = null;
                            texTask = uploadTaskAsync.Add(cbTex =>
                            {
                                // The texture is marked for update only when both the material
                                // task and its own task have ToUpdate set.
                                UploadTexture(texData.Type, tex.Guid, matTaskInfo.ToUpdate && texTaskInfo.ToUpdate, result =>
                                {
                                    if (result)
                                    {
                                        texTaskInfo.ReturnGuid = result.Object?.resId;
                                        texTaskInfo.Tags = result.Object?.tags == null ? "" : string.Join(",", result.Object?.tags);
                                        texTaskInfo.uploadState = result.Object.state;
                                        // New guid is the resId plus the old guid's extension,
                                        // e.g. old a.png and resId 77 give 77.png; an old guid
                                        // without extension adds nothing.
                                        tex.Guid = result.Object?.resId + ((texData.Type == TextureType.Assetbundle && !tex.Guid.Contains(Path.GetExtension(tex.Guid))) ? string.Empty : Path.GetExtension(tex.Guid)); // 更新材质中的贴图guid
                                        cbTex?.Invoke(AsyncResult.Success);
                                    }
                                    else
                                    {
                                        cbTex?.Invoke(AsyncResult.GetFailed($"上传贴图\"{tex.Name}\"失败: {result.ErrorMsg}"));
                                    }
                                }, texTask.Progress);
                            }, texTaskInfo);
                        }
                    }

                    // 上传材质配置
                    AsyncTaskSequence<UploadTaskInfo>.AsyncTask task = null;
                    // Queued after all of this material's texture tasks and serialized when it
                    // runs, so the uploaded XML carries the new texture guids.
                    task = uploadTaskAsync.Add(cb =>
                    {
                        string matCfgText = matCfgToUpload.ToXml();
                        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(matCfgText);

                        // Uploaded under the config's original guid, with its local file name and
                        // its Version.
                        _uploader.Upload(new AssetInfo(AnimalAssetType.MaterialConfig, matGuid), bytes,
                                new UploadInfo()
                                {
                                    title = matCfgToUpload.Name,
                                    fileName = Path.GetFileName(matCfgPath),
                                    assetType = AnimalAssetType.MaterialConfig,
                                    preview = null,
                                    version = matCfgToUpload.Version
                                }, matTaskInfo.ToUpdate, result =>
                                {
                                    if (result)
                                    {
                                        matTaskInfo.ReturnGuid = result.Object?.resId;
                                        matTaskInfo.Tags = result.Object?.tags == null ? "" : string.Join(",", result.Object?.tags);
                                        matTaskInfo.uploadState = result.Object.state;
                                        // Writes back into the caller's object: a skin's
                                        // placeholder ArcMaterialInfo or a slot config's
                                        // MaterialList entry.
                                        matInfoToUp.Name = matCfgToUpload.Name;
                                        matInfoToUp.Guid = result.Object?.resId;  // 材质关联的配置文件guid
                                        cb?.Invoke(AsyncResult.Success);
                                    }
                                    else
                                    {
                                        cb?.Invoke(AsyncResult.GetFailed($"上传材质\"{matCfgToUpload.Name}\"失败: {result.ErrorMsg}"));
                                    }
                                }, task.Progress);
                    }, matTaskInfo);
                }
                catch (System.Exception e)
                {
                    // Parse or queuing failures report the exception message and skip the success
                    // call below.
                    callback?.Invoke(AsyncResult.GetFailed(e.Message));
                    return;
                }

                // Reached only after every task for this material is queued.
                callback?.Invoke(AsyncResult.Success);
            }, null);
        }

        /// <summary>
        /// Uploads a texture by guid after making a preview. A texture that is not uploadable
        /// succeeds at once with its own guid and state NoUpload, and a missing local file fails.
        /// </summary>
        private void UploadTexture(TextureType textureType, string guid, bool ToUpdate, Action<AsyncResult<UploadResultInfo>> completeCb, Action<float> progressCb)
        {
            // Assetbundle textures map to TextureAssetbundle and every other TextureType to
            // Texture2D, the same mapping the callers use for their task infos.
            AnimalAssetType assetType = textureType == TextureType.Assetbundle ? AnimalAssetType.TextureAssetbundle : AnimalAssetType.Texture2D;

            // 获取texture路径
            AssetInfo assetInfo = new AssetInfo(assetType, guid);
            if (!_finder.IsUploadable(assetInfo))
            {
                // Nothing is uploaded; callers then treat the original guid as the returned resId.
                completeCb?.Invoke(AsyncResult<UploadResultInfo>.GetSuccess(new UploadResultInfo() { resId = guid, state = UploadState.NoUpload }));
                return;
            }

            string texPath = _finder.GetAssetPath(assetInfo);
            // Checked only after IsUploadable, so a texture that is not uploadable needs no local
            // file.
            if (!File.Exists(texPath))
            {
                completeCb.Invoke(AsyncResult<UploadResultInfo>.GetFailed($"不存在贴图: {texPath}"));
                return;
            }

            // 制作贴图预览图
            string texPreviewPath = _finder.AnimalResRootPath + "/texPreview.jpg";
            // The 64 by 64 preview goes to one fixed file under AnimalResRootPath, made again for
            // each texture right before its upload.
            _previewMaker.Make(textureType, texPath, 64, 64, texPreviewPath);

            // The file name comes from the local path, while the title is the guid.
            _uploader.Upload(new AssetInfo(assetType, guid), null, new UploadInfo() { title = guid, fileName = Path.GetFileName(texPath), assetType = assetType, preview = texPreviewPath, version = null }, ToUpdate, completeCb, progressCb);
        }

        /// <summary>
        /// Builds copies of the decal parts whose DecalInfo arrays start empty, queues one texture
        /// upload per decal that fills its slot on success, then a task that stores the copies in
        /// the config copy. Nothing is loaded first, so callback succeeds as soon as the tasks are
        /// queued.
        /// </summary>
        private void AddUploadDecalToSequence(UploadTaskSequence aq, AnimalResourceConfig animalResCfgToUpload, DecalPartResourceConfig[] decalPartResources, Action<AsyncResult> callback)
        {
            // 要上传的贴花配置
            List<DecalPartResourceConfig> decalPartResourceList = new List<DecalPartResourceConfig>();

            // Copies keep source order: each part keeps its groups in order, and each group's
            // array has one slot per source decal.
            foreach (var decalPartResource in decalPartResources)
            {
                // 贴花资源
                List<DecalResourceConfig> decalResourceList = new List<DecalResourceConfig>();

                // 贴花组资源
                foreach (var decalRes in decalPartResource.decalResourceList)
                {
                    // Slots stay null until their decal uploads; a failed upload leaves its slot
                    // null.
                    DecalInfo[] decalList = new DecalInfo[decalRes.DecalList.Length];   // 上传后的贴花资源列表

                    // The array is added by reference, so the upload callbacks fill it after this
                    // point.
                    decalResourceList.Add(new DecalResourceConfig { Name = decalRes.Name, DecalList = decalList });

                    // 当前贴花组中的贴花
                    for (int texIndex = 0; texIndex < decalRes.DecalList.Length; ++texIndex)
                    {
                        var decal = decalRes.DecalList[texIndex];
                        // Per-iteration copy of the index so each callback writes its own slot.
                        int idx = texIndex;
                        UploadTaskInfo texTaskInfo = new UploadTaskInfo(decal.textureType == TextureType.Assetbundle ? AnimalAssetType.TextureAssetbundle : AnimalAssetType.Texture2D, decal.Name, decal.Guid);

                        AsyncTaskSequence<UploadTaskInfo>.AsyncTask texTask = null;
                        texTask = aq.Add(cbTex =>
                        {
                            // Decal textures use only their own task's ToUpdate.
                            UploadTexture(decal.textureType, decal.Guid, texTaskInfo.ToUpdate, result =>
                            {
                                // On success the slot gets a new DecalInfo with the original name,
                                // transform and hit type, and a guid built as in UploadMaterial,
                                // e.g. d.png and resId 9 give 9.png.
                                if (result)
                                {
                                    // 保存上传后的贴花
                                    decalList[idx] = new DecalInfo()
                                    {
                                        Name = decal.Name,
                                        Guid = result.Object?.resId + ((decal.textureType == TextureType.Assetbundle && !decal.Guid.Contains(Path.GetExtension(decal.Guid))) ? string.Empty : Path.GetExtension(decal.Guid)),
                                        transfrom = decal.transfrom,
                                        hitType = decal.hitType
                                    };
                                    texTaskInfo.ReturnGuid = result.Object?.resId;
                                    texTaskInfo.Tags = result.Object?.tags == null ? "" : string.Join(",", result.Object?.tags);
                                    texTaskInfo.uploadState = result.Object.state;
                                    cbTex?.Invoke(AsyncResult.Success);
                                }
                                else
                                {
                                    cbTex?.Invoke(AsyncResult.GetFailed($"上传贴花\"{decal.Name}\"失败: {result.ErrorMsg}"));
                                }
                            }, texTask.Progress);

                        }, texTaskInfo);
                    }
                }

                // 上传后的贴花配置
                decalPartResourceList.Add(new DecalPartResourceConfig
                {
                    Name = decalPartResource.Name,
                    decalResourceList = decalResourceList.ToArray()
                });
            }

            // Queued after every decal texture task of this call, so the copied arrays hold
            // whatever those uploads filled in before it runs.
            aq.Add(cb =>
                   {
                       // 更新动作配置中的贴花guid
                       animalResCfgToUpload.decalPartResourceList = decalPartResourceList.ToArray();
                       cb?.Invoke(AsyncResult.Success);
                   }, null);

            // Only the tasks are created here; decal upload results arrive through the task
            // sequence.
            callback?.Invoke(AsyncResult.Success);
        }

        /// <summary>
        /// Queues one upload per animation state and a final task that stores the uploaded states
        /// in the config copy; callback succeeds once they are queued.
        /// </summary>
        private void AddUploadAnimationSequence(UploadTaskSequence aq, AnimalResourceConfig animalResCfgToUpload, AmtState[] amtStates, Action<AsyncResult> callback)
        {
            // Filled only by successful uploads, in completion order, so the stored AmtStates
            // lists just the clips that uploaded, each with its new guid.
            List<AmtState> animationClipList = new List<AmtState>();

            // 添加动画资源上传任务
            foreach (var amtState in amtStates)
            {
                UploadTaskInfo taskInfo = new UploadTaskInfo(AnimalAssetType.AnimationClip, amtState.Name, amtState.Guid);
                AsyncTaskSequence<UploadTaskInfo>.AsyncTask task = null;
                task = aq.Add(cb =>
                {
                    // The clip is sent with no bytes and no file name; its title is its guid.
                    _uploader.Upload(new AssetInfo(AnimalAssetType.AnimationClip, amtState.Guid), null,
                                     new UploadInfo()
                                     {
                                         title = amtState.Guid,
                                         assetType = AnimalAssetType.AnimationClip,
                                         preview = null,
                                         version = null,
                                     }, taskInfo.ToUpdate, result =>
                                     {
                                         if (result)
                                         {
                                             animationClipList.Add(new AmtState()
                                             {
                                                 Name = amtState.Name,
                                                 Guid = result.Object?.resId
                                             });
                                             taskInfo.ReturnGuid = result.Object?.resId;
                                             taskInfo.Tags = result.Object?.tags == null ? "" : string.Join(",", result.Object?.tags);
                                             taskInfo.uploadState = result.Object.state;
                                             cb?.Invoke(AsyncResult.Success);
                                         }
                                         else
                                         {
                                             cb?.Invoke(AsyncResult.GetFailed($"上传动画\"{amtState.Name}\"失败: {result.ErrorMsg}"));
                                         }
                                     }, task.Progress);
                }, taskInfo);
            }

            // Queued after the animation tasks, so the array taken here holds every clip that
            // uploaded successfully.
            aq.Add(cb =>
            {
                // 更新动作配置中的动画guid
                animalResCfgToUpload.AmtStates = animationClipList.ToArray();
                cb?.Invoke(AsyncResult.Success);
            }, null);

            callback?.Invoke(AsyncResult.Success);
        }
    }
}
