/*
 * Loads one body part's model, its related bone-weight data, its skin materials and textures, and
 * its cloth textures for Owner, then combines them into a LoadBodyPartResult. LoadInfo is the
 * entry point. It first runs LoadBodypartInfo to get the model and the bone-weight text into
 * Owner.CacheData, and then reads both back from that cache. It then runs LoadSkinMatAndTex and
 * LoadCloth as two parallel promises. These build lists of ResIds and start a loader worker,
 * through ModifierFactory, for each resource the cache lacks. When both promises resolve,
 * Finish(LoadBodyPartResult) stores the result as OutputData and signals completion.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Linq;
using CommonUtility;
using System.IO;
using UniRx;
namespace HDAvatarEditer
{
    /// <summary>
    /// Proxy specialised for ModifierDataBodyPart input and LoadBodyPartResult output. Owner,
    /// InputData, OutputData and the parameterless Finish come from LoaderProxyBase.
    /// </summary>
    public class LoaderBodyPartProxy : LoaderProxyBase<ModifierDataBodyPart, LoadBodyPartResult>, ILoaderProxy
    {
        /// <summary>
        /// Passes the owning character, the part description and the completion callback straight
        /// to the base proxy.
        /// </summary>
        public LoaderBodyPartProxy(CharacterBase InOwner, ModifierDataBodyPart inputData, Action OnLoadFinish) : base(InOwner, inputData, OnLoadFinish)
        {
        }
        public LoaderBodyPartProxy()
        {

        }
        /// <summary>
        /// Loads the part model and, when the style config names one, the related bone-weight file.
        /// Finished receives an error string only when the style config is missing. Once every
        /// loader observable has completed, it always receives null, whatever error strings the
        /// loaders emitted.
        /// </summary>
        public void LoadBodypartInfo(Action<string> Finished)
        {
            // Each observable emits one string, the loader's error or null, and then completes.
            var loaders = new List<UniRx.IObservable<string>>();
            var styleconfig = HDAvartarModule.HDModuleHandle.ResMgr.GetRoleStyleConfig(Owner.CharacterStyle);
            // A missing style config is reported synchronously, and no loading starts.
            if (styleconfig == null)
            {
                var error = "styleconfig is null, check RoleStyleConfig xmlFile";
                Finished(error);
                return;
            }
            // The descriptor is nullable. It is looked up by the part category, and it only
            // decides whether the bone-weight loader is added.
            var RolePartDes = styleconfig.QueryPartDescriptor(InputData.BodypartCate);
            // CreateSafe builds a cold observable, so the cache check and the worker start only
            // run when WhenAll subscribes below.
            var loaderModel = Observable.CreateSafe<string>(bobserver =>
            {

                // The model is skipped when Owner.CacheData already holds an entry whose Resid
                // equals BodyAssetPath, so loading the same part again costs nothing.
                if (Owner.CacheData.PartModelReses != null && Owner.CacheData.PartModelReses.Datas.Length > 0 && Owner.CacheData.PartModelReses.IsExist(p => p.HasValue && p.Value.Resid.Equal(InputData.BodyAssetPath)))
                {
                    // A null emission means no error.
                    bobserver.OnNext(null);
                    bobserver.OnCompleted();
                }
                else
                {
                    // The asset path is wrapped as an "assetbundle" resource with an empty first
                    // field. LoadInfo later looks the model up in the cache with the same
                    // BodyAssetPath.
                    var resid = new ResId("", InputData.BodyAssetPath, "assetbundle");
                    var loaderInfo = new LoaderWorkerInfo(resid, InputData.BodypartCate);
                    // The worker's completion callback is the only place the observable emits. If
                    // it never calls back, WhenAll never fires.
                    var loaderBodyPart = new BodyPartLoaderWorker(loaderInfo, Owner, err =>
                    {
                        bobserver.OnNext(err);
                        bobserver.OnCompleted();
                    });
                    loaderBodyPart.LoadResinfo();
                }
                // The observer is returned as the subscription when it is disposable, otherwise an
                // empty disposable.
                return bobserver as IDisposable ?? Disposable.Empty;
            });


            loaders.Add(loaderModel);
            // Only the first entry of RPartInfos is used. The bone-weight file is loaded only when
            // that entry has a non-empty path.
            if (RolePartDes.HasValue && RolePartDes.Value.RPartInfos != null && RolePartDes.Value.RPartInfos.Length > 0 && !RolePartDes.Value.RPartInfos[0].RealtivePartInfoFilePath.IsNullOrEmpty())
                loaders.Add(LoadRelativeBWInfo(RolePartDes.Value.RPartInfos[0].RealtivePartInfoFilePath));
            // Subscribing here is what starts both cold observables. The handler runs once, after
            // every observable in the list has completed.
            Observable
                .WhenAll(loaders)
                .Subscribe(_ =>
                {
                    Finished(null);

                });


        }

        /// <summary>
        /// Same cache-then-load pattern as the model observable, for the bone-weight text file. Its
        /// ResId uses the txt type, which LoadInfo must reproduce to find the entry again.
        /// </summary>
        private UniRx.IObservable<string> LoadRelativeBWInfo(string RelativePartInfoFilePath)
        {
            return Observable.CreateSafe<string>(ob =>
            {
                // Skips loading when a cached bone-weight entry with this exact path already
                // exists.
                if (Owner.CacheData.BpartReletiveBWinfos != null && Owner.CacheData.BpartReletiveBWinfos.Datas.Length > 0 && Owner.CacheData.BpartReletiveBWinfos.IsExist(p => p.HasValue && p.Value.Resid.Equal(RelativePartInfoFilePath)))
                {
                    ob.OnNext(null);
                    ob.OnCompleted();
                }
                else
                {

                    // The resource type here is RESTYPE.txt rather than "assetbundle".
                    var resid = new ResId("", RelativePartInfoFilePath, RESTYPE.txt.ToString());
                    var loaderInfo = new LoaderWorkerInfo(resid, InputData.BodypartCate);
                    var loaderBWInfo = new LoaderBpartRealtiveBWinfo(loaderInfo, Owner, err =>
                    {
                        ob.OnNext(err);
                        ob.OnCompleted();
                    });
                    loaderBWInfo.LoadResinfo();
                }
                return ob as IDisposable ?? Disposable.Empty;
            });

        }
        /// <summary>
        /// Entry point. It fills a LoadBodyPartResult from the cache once the model is loaded, then
        /// waits for the skin and cloth loads before finishing with it.
        /// </summary>
        public void LoadInfo()
        {
            var finalResult = new LoadBodyPartResult();

            // partguid is the asset path. LoadCloth later strips ".assetbundle" from it to build
            // texture names.
            finalResult.partguid = InputData.BodyAssetPath;
            LoadBodypartInfo(err =>
            {
                // On an error it ends with the parameterless Finish, so Finish(LoadBodyPartResult)
                // does not run and no output is stored.
                if (!err.IsNullOrEmpty())
                {
                    Finish();
                    return;
                }
                // The model is read back from the cache that LoadBodypartInfo checked, using the
                // same BodyAssetPath key.
                var partResult = Owner.CacheData.PartModelReses.FindData(p => p.HasValue && p.Value.Resid.Equal(InputData.BodyAssetPath));

                // If the model is still not cached, loading stops without a result.
                if (partResult == null || partResult.HasValue == false)
                {
                    Finish();
                    return;
                }
                finalResult.part = new RolePartObj();
                finalResult.part.DmapFiles = partResult.Value.DmapInfos;
                finalResult.part.model = partResult.Value.PartModel;
                finalResult.part.layer = InputData.RoleLayer;
                finalResult.part.PartName = InputData.Name;
                // The part's sex type is taken from the loaded model's object name, not from the
                // input data.
                finalResult.part.pType = RolePartInfo.GetRolePartSex(partResult.Value.PartModel.name);
                finalResult.part.SubPartName = InputData.SubPartCate;
                // RelativeResIdList collects every resource this part depends on. The model comes
                // first, and the bone-weight file and the material and texture ids are added
                // below.
                finalResult.RelativeResIdList = new List<ResId>();
                finalResult.RelativeResIdList.Add(partResult.Value.Resid);
                // This is not null-checked here. Reaching this point means LoadBodypartInfo
                // already found the config for the same CharacterStyle.
                var styleconfig = HDAvartarModule.HDModuleHandle.ResMgr.GetRoleStyleConfig(Owner.CharacterStyle);

                var partdes = styleconfig.QueryPartDescriptor(InputData.BodypartCate);
                // As in LoadBodypartInfo, only RPartInfos[0] is considered.
                if (partdes.HasValue && partdes.HasValue && partdes.Value.RPartInfos != null && partdes.Value.RPartInfos.Length > 0)
                {
                    var relp = partdes.Value.RPartInfos[0];
                    // Rebuilt with the txt type so it matches the key LoadRelativeBWInfo loaded
                    // under.
                    var resid = new ResId("", relp.RealtivePartInfoFilePath, RESTYPE.txt.ToString());

                    var relInfo = Owner.CacheData.BpartReletiveBWinfos.GetData(resid);
                    if (relInfo.HasValue && relInfo.HasValue && relInfo.Value.BoneWeights != null)
                    {
                        var reletiveInfo = new ReletiveModifierInfo();
                        reletiveInfo.ReletivePartName = relp.RealtivePartName;
                        // The bone weights are copied into a new list, so the result does not
                        // share the cached array.
                        reletiveInfo.BWeights = new List<BoneWeight>(relInfo.Value.BoneWeights);
                        finalResult.ReletiveInfo = reletiveInfo;
                        // The bone-weight file becomes a dependency only when its weights were
                        // actually found.
                        finalResult.RelativeResIdList.AddIfNotExsit(resid);
                    }

                }

                //皮肤质感
                var SkinTexLoader = new Promise<object>((p, d) =>
                {
                    // reslist includes materials and textures that were already cached as well as
                    // newly loaded ones.
                    LoadSkinMatAndTex(Owner.CharacterStyle, finalResult, (texerr, reslist) =>
                    {
                        if (reslist != null && reslist.Count > 0)
                            finalResult.RelativeResIdList.AddRange(reslist);
                        p.Resolve(null);
                    });
                });
                // Starting both promises before Promise.all lets the skin and cloth loads run side
                // by side.
                SkinTexLoader.Start(null);
                //布料
                var clothLoader = new Promise<object>((p, d) =>
                {
                    // The cloth textures are added to the dependency list before the colour data
                    // is resolved.
                    LoadCloth(Owner.CharacterStyle, finalResult, (texerr, reslist) =>
                    {
                        if (reslist != null && reslist.Count > 0)
                            finalResult.RelativeResIdList.AddRange(reslist);

                        // Colour ranges are reused from any existing body part entry whose
                        // partguid matches this asset path, ignoring case. If several match, the
                        // last non-empty one wins.
                        var old = Owner.Data.BodyPartDatas.Datas.ToList();
                        var colorInfo = new List<ColorRangeInfo>();
                        foreach (var item in old)
                        {
                            if (!item.HasValue || !item.HasValue)
                            {
                                continue;
                            }
                            if (item.Value.partguid.Equals(InputData.BodyAssetPath, StringComparison.OrdinalIgnoreCase))
                            {
                                // 直接覆盖,这样可以减少文件的加载
                                if (item.Value.colorInfos != null && item.Value.colorInfos.Count > 0)
                                {
                                    finalResult.colorInfos = item.Value.colorInfos;
                                }
                            }
                        }
                        // Colour data is loaded from Owner only when nothing was reused above.
                        if (finalResult.colorInfos == null || finalResult.colorInfos.Count == 0)
                        {
                            var itemcolorInfo = new List<ColorRangeInfo>();
                            Owner.LoadClothColorInfo(finalResult, out itemcolorInfo);
                            if (itemcolorInfo != null)
                            {
                                finalResult.colorInfos = itemcolorInfo;
                            }

                            // The serialized role part whose type matches this part's name,
                            // ignoring case, has its colour data synced.
                            var colorOjbIndex = Owner.CharacterSerializedata.RoleParts.FindIndex(r => r.type.Equals(InputData.GetPartName(), StringComparison.OrdinalIgnoreCase));
                            if (colorOjbIndex != -1)
                            {
                                var colorObj = Owner.CharacterSerializedata.RoleParts[colorOjbIndex];
                                colorObj.SyncColorData();
                                // The element is written back to the list after SyncColorData, so
                                // the change persists when RoleParts holds value types.
                                Owner.CharacterSerializedata.RoleParts[colorOjbIndex] = colorObj;
                            }

                            // Both branches resolve, so the outer Promise.all always gets a value
                            // from this promise once LoadCloth calls back.
                            p.Resolve(null);
                        }
                        else
                        {
                            p.Resolve(null);
                        }
                    });
                });

                clothLoader.Start(null);

                // Runs after both the skin and cloth promises resolve. Only then is the result
                // stored through Finish.
                Promise.all<object>((p, d) =>
                {

                    Finish(finalResult);
                }, new IPromise[] { SkinTexLoader, clothLoader });
            });
        }
        /// <summary>
        /// 布料
        /// </summary>
        /// <param name="style"></param>
        /// <param name="part"></param>
        /// <param name="Finished"></param>
        private void LoadCloth(string style, LoadBodyPartResult part, Action<string, List<ResId>> Finished)
        {

            // Texture resources still to be requested, each paired with the loader type that
            // handles it.
            var loaderReses = new List<ResToLoaderInfo>();
            // Every texture id this part needs, cached or not. It is returned to the caller as
            // dependencies.
            var texlist = new List<ResId>();

            // Only the first SkinnedMeshRenderer under the model is inspected.
            var sRender = part.part.model.GetComponentInChildren<SkinnedMeshRenderer>();
            if (sRender == null)
            {
                Finished("the body skin is null!", null);
                return;
            }
            // sharedMaterials is read rather than materials, so this method does not instantiate
            // any material.
            var mats = sRender.sharedMaterials;
            if (mats == null)
            {
                Finished("the body skin material is null!", null);
                return;
            }

            // Used only by IsSkinMat below. Its null case is passed through unchecked.
            var styleconfig = HDAvartarModule.HDModuleHandle.ResMgr.GetRoleStyleConfig(style);
            // The loop index i is the material slot index. It feeds the generated cloth texture
            // names.
            for (var i = 0; i < mats.Length; ++i)
            {
                var mat = mats[i];
                if (mat == null)
                {
                    continue;
                }
                if (Owner.IsSkinMat(styleconfig, mat.name, part.part.PartName))
                {
                    //如果是皮肤材质球，就不依靠附加的布料对应的材质进行加载，这边使用配置文件，动态加载：皮肤材质的网格，
                    continue;
                }
                //通过shader中所有的材质球名称
                var ClothTexs = GetClothTexByMaterial(style, part.partguid.Replace(".assetbundle", ""), mat, i);
                // A material without a registered shader, and with no edited texture data, yields
                // nothing and is skipped.
                if (ClothTexs == null || ClothTexs.Count == 0)
                {
                    continue;
                }
                // Each entry maps a shader property to a texture resource name. A name already
                // queued is skipped, so two properties or slots sharing one texture produce a
                // single request.
                foreach (var item in ClothTexs)
                {
                    if (string.IsNullOrEmpty(item.Value))
                    {
                        continue;
                    }
                    if (texlist.Exists(id => id.Equal(item.Value)))
                    {
                        continue;
                    }
                    if (loaderReses.Exists(l => l.resid.Equal(item.Value)))
                    {
                        continue;
                    }
                    ResId resid;
                    // A ResId already registered in the character's serialized resource list is
                    // preferred. Otherwise a plain assetbundle id is built from the name.
                    var resT = Owner.CharacterSerializedata.GetResInfoList();
                    if (resT != null && resT.Count > 0)
                    {
                        //此处需要结合CharacterSerializedata中对应的规则，
                        var rt = resT.Find(g => g.resid.Equal(item.Value));
                        if (rt.HasValue && rt.HasValue && !rt.Value.resid.isEmpty())
                        {
                            resid = rt.Value.resid;
                        }
                        else
                        {
                            resid = new ResId("", item.Value, RESTYPE.assetbundle.ToString());
                        }
                    }
                    else
                    {
                        resid = new ResId("", item.Value, RESTYPE.assetbundle.ToString());
                    }

                    texlist.Add(resid);

                    var Cloth = new ResToLoaderInfo();
                    // The loader type's full name is the key ModifierFactory uses to create the
                    // matching worker.
                    Cloth.LoaderName = typeof(TexLoaderWorker).FullName;
                    Cloth.resid = resid;
                    loaderReses.Add(Cloth);
                }
            }
            //负责衣服上面皮肤的材质
            var covermatinfos = Owner.CharacterSerializedata.GetRoleMatColorInfos(style, part.part.PartName);
            // Colour mask textures for the skin areas on this cloth, one per configured material
            // index.
            if (covermatinfos != null)
            {
                foreach (var item in covermatinfos)
                {

                    // An index past the renderer's material count, or a null slot, is logged and
                    // skipped.
                    if (item.MatIndex >= mats.Length || mats[item.MatIndex] == null)
                    {
                        Debug.LogFormat("Function{{ LoadCloth }}: cannot find matname： {0} in body :{1}", item.MatIndex, part.partguid);
                        continue;
                    }
                    string MaskTexLocalName = "";
                    // Without an explicit mask name, the name is derived from the model file name
                    // and the slot. For example, partguid "coat01.assetbundle" gives modelName
                    // "coat01", which is passed with MatIndex.
                    if (string.IsNullOrEmpty(item.ColorMaskName))
                    {
                        string modelName = Path.GetFileNameWithoutExtension(part.partguid);
                        MaskTexLocalName = CharacterInfo.GetColorMaskTextureName(modelName, item.MatIndex);
                    }
                    else
                    {
                        MaskTexLocalName = item.ColorMaskName;
                    }
                    // Resolution follows the same rule as the cloth textures: a registered ResId
                    // if there is one, else a new assetbundle id.
                    ResId resid;

                    var rest = Owner.CharacterSerializedata.GetResInfoList();
                    if (rest != null && rest.Count > 0)
                    {
                        var rt = rest.Find(g => g.resid.Equal(MaskTexLocalName));
                        //此处需要结合CharacterSerializedata中对应的规则，
                        if (rt.HasValue && rt.HasValue && !rt.Value.resid.isEmpty())
                        {
                            resid = rt.Value.resid;
                        }
                        else
                        {
                            resid = new ResId("", MaskTexLocalName, RESTYPE.assetbundle.ToString());
                        }

                    }
                    else
                    {
                        resid = new ResId("", MaskTexLocalName, RESTYPE.assetbundle.ToString());
                    }


                    texlist.Add(resid);
                    var temp = new ResToLoaderInfo();
                    // Masks go through TexMaskLoaderWorker instead of TexLoaderWorker.
                    temp.LoaderName = typeof(TexMaskLoaderWorker).FullName;
                    temp.resid = resid;
                    loaderReses.Add(temp);
                }

            }


            var proxys = new List<IPromise>();
            // Nothing to request is reported as an error string, but texlist is still returned.
            if (loaderReses == null || loaderReses.Count == 0)
            {
                Finished("there is not any tex to load!!!", texlist);
                return;
            }
            foreach (var res in loaderReses)
            {
                // Textures already in the cache get no promise, though they stay in texlist.
                if (Owner.CacheData.TexReses.IsExist(res.resid))
                {
                    continue;
                }
                // Each promise resolves with the worker's error string, which is null on success.
                // Promise.all collects these values.
                var loaderMat = new Promise<object>((resp, d) =>
                {
                    var loaderInfo = new LoaderWorkerInfo(res.resid, "");
                    var loaderCreated = ModifierFactory.CreateLoaderWorker(res.LoaderName, Owner, loaderInfo, err =>
                    {
                        resp.Resolve(err);
                    });
                    if (loaderCreated != null)
                    {
                        loaderCreated.LoadResinfo();
                    }
                    else
                    {
                        // A loader name the factory cannot create resolves with a message instead
                        // of leaving the promise pending.
                        resp.Resolve("create LoaderWorker failed,loaderName:" + res.LoaderName);
                    }
                });
                loaderMat.Start(null);
                proxys.Add(loaderMat);
            }

            Promise.all<object>(proxys.ToArray(),
                (allp, alldata) =>
                {
                    // A result that is not an object array is treated as success.
                    if (alldata == null || !(alldata is object[]))
                    {
                        Finished(null, texlist);
                        return;
                    }

                    var allError = alldata as object[];
                    string errorMsg = null;
                    // Non-null errors are concatenated into one message. errorMsg stays null when
                    // every loader succeeded.
                    foreach (var err in allError)
                    {
                        if (err == null)
                        {
                            continue;
                        }
                        errorMsg += err as string;
                    }
                    Finished(errorMsg, texlist);
                });
        }
        /// <summary>
        /// 肤质
        /// </summary>
        /// <param name="style"></param>
        /// <param name="part"></param>
        /// <param name="Finished"></param>
        public void LoadSkinMatAndTex(string style, LoadBodyPartResult part, Action<string, List<ResId>> Finished)
        {

            // Material ids and texture ids are gathered separately and merged into this list at
            // the end.
            List<ResId> AllResInfos;
            var matsList = new List<ResId>();
            var texsList = new List<ResId>();



            // The message names BodyPartDatas, but the condition checked is the part model being
            // null.
            if (part.part.model == null)
            {
                var error = "Data.BodyPartDatas is null or Data.BodyPartDatas.Datas is null!";
                Finished(error, null);
                return;
            }


            {
                var data = part;

                var modelpart = data.part;
                if (modelpart.model == null)
                {
                    var temp = "skinmodel is null PartName : " + modelpart.PartName;
                    Finished(temp, null);
                    return;
                }
                // 当前身体部位

                var styleconfig = HDAvartarModule.HDModuleHandle.ResMgr.GetRoleStyleConfig(style);
                if (styleconfig == null)
                {
                    Debug.LogFormat("[LoadSkinMatAndTex] StyleConfig is null ! :{0}", style);
                    return;
                }
                // The descriptor is looked up by PartName here, while LoadInfo looks it up by
                // BodypartCate.
                var partdes = styleconfig.QueryPartDescriptor(modelpart.PartName);
                if (!partdes.HasValue || !partdes.HasValue)
                {
                    var temp = "cannot find PartDescriptor in styleconfig ,partname: " + modelpart.PartName;
                    Finished(temp, null);
                    return;
                }

                // Picks the skin material set whose RoleType matches the character's physique,
                // ignoring case.
                var matinfo = partdes.Value.QuerySkinMatInfo(m => m.RoleType.Equals(Owner.GetRolePhysique(), StringComparison.OrdinalIgnoreCase));

                if (!matinfo.HasValue || !matinfo.HasValue || matinfo.Value.Skinmats == null || matinfo.Value.Skinmats.Length == 0)
                {
                    var temp = "cannot find skinmatinfo or  matinfo.Value.Skinmats is empty in styleconfig! partname: " + modelpart.PartName;
                    Finished(temp, null);
                    return;
                }
                var skinMats = new List<SkinMatInfo>(matinfo.Value.Skinmats);
                var SkinnedMeshRenderer = modelpart.model.GetComponentInChildren<SkinnedMeshRenderer>();
                // No renderer or no materials ends the method with an error before anything is
                // queued.
                if (SkinnedMeshRenderer == null || SkinnedMeshRenderer.sharedMaterials == null || SkinnedMeshRenderer.sharedMaterials.Length == 0)
                {
                    var temp = "SkinnedMeshRenderer is null or skinRenderer.sharedMaterials is empty,partname: " + modelpart.PartName;
                    Finished(temp, null);
                    return;
                }
                var mats = SkinnedMeshRenderer.sharedMaterials;

                // The serialized resource list is consulted only in the edited-material branch
                // below.
                var resT = Owner.CharacterSerializedata.GetResInfoList();

                // Only materials that IsSkinMat accepts for this part are processed. All others
                // are skipped.
                foreach (var mat in mats)
                {
                    if (mat == null || string.IsNullOrEmpty(mat.name))
                    {
                        Debug.Log("there has empty mat in model :" + modelpart.model.name);
                        continue;
                    }
                    //此处还是通过更改shader来进行判断

                    // 一级索引：材质的名称，二级索引，所有参与替换的材质属性
                    //StyleConfigNode: RoleStyleDatabase/RolestyleConfig/MatShaderConfig 包括NSkinMat的 ShaderMatConfig 属性列
                    if (!Owner.IsSkinMat(styleconfig, mat.name, modelpart.PartName))
                    {
                        // Non-skin materials are handled by LoadCloth instead.
                        continue;
                    }

                    // Config entry whose SkinMat equals this material's name, ignoring case, or
                    // null when there is none.
                    var matinfo0 = skinMats.Exists(mi => mi.SkinMat.Equals(mat.name, StringComparison.OrdinalIgnoreCase)) ? skinMats.Find(mi => mi.SkinMat.Equals(mat.name, StringComparison.OrdinalIgnoreCase)) : (SkinMatInfo?)null;
                    // Edited skin data, matched by comparing the stored material file name without
                    // extension to the material name.
                    var matinfoInRelative = Owner.CharacterSerializedata.SkinMatRelatives == null ? default(MatRelativeTex?) : Owner.CharacterSerializedata.SkinMatRelatives.Find(m => (Path.GetFileNameWithoutExtension(m.Value.Matname)).Equals(mat.name, StringComparison.OrdinalIgnoreCase));


                    // Without edited data, the material and textures come from the style config.
                    if (!matinfoInRelative.HasValue || !matinfoInRelative.HasValue || string.IsNullOrEmpty(matinfoInRelative.Value.Matname))
                    {
                        // The default skin-in-cloth material expands to every skin material
                        // configured for this physique, not just itself.
                        if (mat.name.Equals(RetargetAvatar.RoleDefaltMatInClothName, StringComparison.OrdinalIgnoreCase))
                        {
                            //皮肤材质球
                            foreach (var matitem in skinMats)
                            {
                                if (string.IsNullOrEmpty(matitem.SkinMat))
                                {
                                    continue;
                                }

                                if (string.IsNullOrEmpty(matitem.ShaderName))
                                {
                                    Debug.LogWarningFormat("风格配置表中皮肤材质ShaderName为空，请检查！！！ {0} ", modelpart.PartName);
                                    continue;
                                }

                                // For example, SkinMat "skinA" becomes "skinA.assetbundle", and it
                                // is added once.
                                var matid = matitem.SkinMat + ".assetbundle";

                                if (!matsList.Exists(m => m.Equal(matid)))
                                {
                                    var resid = new ResId("", matid, RESTYPE.assetbundle.ToString());
                                    matsList.Add(resid);
                                }
                                //正片参数-->属性与相印贴图的映射关系
                                var id = matitem.ShaderName;
                                // The texture properties come from the config shader listed for
                                // the skin material, not from the material's current shader.
                                List<string> propties = HDAvartarModule.HDModuleHandle.ResMgr.GetShaderProptery(style, id);
                                foreach (var within in propties)
                                {
                                    // The texture name is built from the physique, the texture
                                    // combine name and the property. An empty result means that
                                    // property has no texture.
                                    var texresname = CharacterInfo.GetSkinTexResNameByShaderProperty(Owner.GetRolePhysique(), matitem.TexCombineName, within);
                                    if (string.IsNullOrEmpty(texresname))
                                    {
                                        continue;
                                    }

                                    if (texsList.Exists(i => i.Equal(texresname)))
                                    {
                                        continue;
                                    }

                                    var resid = new ResId("", texresname, RESTYPE.assetbundle.ToString());
                                    texsList.Add(resid);
                                }
                            }
                        }
                        else if (matinfo0.HasValue && matinfo0.HasValue)
                        {

                            //自定义皮肤质感材质球的命名 规则： 名称++用户ID+ runtimeID  修改名称   .assetbundle
                            var matid = mat.name + ".assetbundle";
                            // The material's own name is used as the bundle name, and its current
                            // shader decides which properties need textures.
                            if (!matsList.Exists(m => m.Equal(matid)))
                            {
                                var resid = new ResId("", matid, RESTYPE.assetbundle.ToString());
                                matsList.Add(resid);
                            }

                            if (mat.shader != null)
                            {
                                var idß = mat.shader.name;

                                List<string> propties = HDAvartarModule.HDModuleHandle.ResMgr.GetShaderProptery(style, idß);
                                foreach (var within in propties)
                                {

                                    // The combine name comes from the matching config entry,
                                    // matinfo0.
                                    var texresname = CharacterInfo.GetSkinTexResNameByShaderProperty(Owner.GetRolePhysique(), matinfo0.Value.TexCombineName, within);
                                    if (string.IsNullOrEmpty(texresname))
                                    {
                                        continue;
                                    }
                                    if (texsList.Exists(i => i.Equal(texresname)))
                                    {
                                        continue;
                                    }
                                    var resid = new ResId("", texresname, RESTYPE.assetbundle.ToString());
                                    texsList.Add(resid);
                                }
                            }
                        }
                    }
                    else
                    {
                        // With edited data, the material id comes from the serialized resource
                        // list when it is registered there. Otherwise it is derived from the file
                        // name.
                        var midindex = resT.FindIndex(mid => mid.resid.Equal(matinfoInRelative.Value.Matname));
                        if (midindex == -1)
                        {
                            var mid = Path.GetFileNameWithoutExtension(matinfoInRelative.Value.Matname);
                            // For example, Matname "Mats/skin_b.mat" becomes "skin_b.assetbundle".
                            matsList.Add(new ResId("", mid + ".assetbundle", RESTYPE.assetbundle.ToString()));
                        }
                        else
                        {
                            matsList.Add(resT[midindex].resid);
                        }

                        // An edited material without property textures still gets its material
                        // queued. Only its texture step is skipped.
                        if (matinfoInRelative.Value.PropertiesToTex == null || matinfoInRelative.Value.PropertiesToTex.Count == 0)
                        {
                            continue;
                        }

                        foreach (var texitem in matinfoInRelative.Value.PropertiesToTex)
                        {
                            // Texture paths are checked against texsList by their raw value before
                            // being converted to bundle names.
                            if (string.IsNullOrEmpty(texitem.Value) || texsList.Exists(t => t.Equal(texitem.Value)))
                            {
                                continue;
                            }
                            var index = resT.FindIndex(texid => texid.resid.Equal(texitem.Value));
                            ResId resid;
                            if (index == -1)
                            {
                                // An unregistered texture path is turned into its file name plus
                                // ".assetbundle".
                                var name = Path.GetFileNameWithoutExtension(texitem.Value) + ".assetbundle";
                                resid = new ResId("", name, RESTYPE.assetbundle.ToString());
                            }
                            else
                            {
                                resid = resT[index].resid;
                            }
                            texsList.Add(resid);
                        }
                    }
                }
            }

            // The returned list holds all materials and textures, including those already cached.
            AllResInfos = new List<ResId>();
            AllResInfos.AddRange(matsList);
            AllResInfos.AddRange(texsList);

            var needRequestRes = new List<ResToLoaderInfo>();
            // An empty material cache requests every material and texture without consulting the
            // texture cache. Otherwise each one is checked against its own cache.
            if (Owner.CacheData.MatsReses == null || Owner.CacheData.MatsReses.Datas == null || Owner.CacheData.MatsReses.Datas.Length == 0)
            {

                foreach (var mat in matsList)
                {
                    var temp = new ResToLoaderInfo();
                    temp.resid = mat;
                    temp.LoaderName = typeof(MatLoaderWorker).FullName;
                    needRequestRes.Add(temp);
                }
                foreach (var tex in texsList)
                {
                    var temp = new ResToLoaderInfo();
                    temp.resid = tex;
                    temp.LoaderName = typeof(TexLoaderWorker).FullName;
                    needRequestRes.Add(temp);
                }

            }
            else
            {

                foreach (var mat in matsList)
                {
                    if (Owner.CacheData.MatsReses.IsExist(mat))
                    {
                        continue;
                    }
                    var temp = new ResToLoaderInfo();
                    temp.resid = mat;
                    temp.LoaderName = typeof(MatLoaderWorker).FullName;
                    needRequestRes.Add(temp);
                }
                foreach (var tex in texsList)
                {
                    if (Owner.CacheData.TexReses.IsExist(tex))
                    {
                        continue;
                    }
                    var temp = new ResToLoaderInfo();
                    temp.resid = tex;
                    temp.LoaderName = typeof(TexLoaderWorker).FullName;
                    needRequestRes.Add(temp);
                }
            }


            // One promise per uncached resource, each resolving with its worker's error string.
            var proxys = new List<IPromise>();
            foreach (var res in needRequestRes)
            {
                var loaderMat = new Promise<object>((resp, d) =>
                {
                    var loaderInfo = new LoaderWorkerInfo(res.resid, "");
                    var loaderCreated = ModifierFactory.CreateLoaderWorker(res.LoaderName, Owner, loaderInfo, err =>
                    {
                        resp.Resolve(err);
                    });
                    if (loaderCreated != null)
                    {
                        loaderCreated.LoadResinfo();
                    }
                    else
                    {
                        resp.Resolve("create LoaderWorker failed,loaderName:" + res.LoaderName);
                    }
                });
                loaderMat.Start(null);
                proxys.Add(loaderMat);
            }


            // Both branches hand AllResInfos back, so dependencies are reported even when some
            // loads failed.
            Promise.all<object>(proxys.ToArray(),
                (allp, alldata) =>
                {
                    if (alldata == null || !(alldata is object[]))
                    {
                        Finished(null, AllResInfos);
                        return;
                    }

                    var allError = alldata as object[];
                    string errorMsg = null;
                    // Unlike LoadCloth, null results are not skipped. Concatenating a null string
                    // yields an empty string, so a batch where every loader succeeded reports ""
                    // rather than null.
                    foreach (var err in allError)
                    {
                        errorMsg += err as string;
                    }
                    Finished(errorMsg, AllResInfos);
                });
        }

        // 获取当前布料中所有需要设置的Tex
        public Dictionary<string, string> GetClothTexByMaterial(string style, string ModelName, Material ClothMat, int MatIndex)
        {
            // A null or unnamed material returns null rather than an empty dictionary, and
            // LoadCloth treats both alike.
            if (ClothMat == null)
            {
                Debug.Log("the clothMat is null!");
                return null;
            }
            if (string.IsNullOrEmpty(ClothMat.name))
            {
                Debug.Log("matname IsNullOrEmpty! ");
                return null;
            }
            var result = new Dictionary<string, string>();//key 属性，texname 贴图完整地址
            // Edited cloth data is matched by file name without extension. The comparison is
            // case-sensitive, unlike the skin lookup.
            var matrealtive = Owner.CharacterSerializedata.ClothMatRelatives == null ? default(MatRelativeTex?) : Owner.CharacterSerializedata.ClothMatRelatives.Find(m => m.HasValue && Path.GetFileNameWithoutExtension(m.Value.Matname) == ClothMat.name);

            // Without edited data, the texture properties come from the "Cloth" shader
            // configuration for the style.
            if (!matrealtive.HasValue || !matrealtive.HasValue || string.IsNullOrEmpty(matrealtive.Value.Matname))
            {
                //没有进行编辑的数据
                var shadernameandProptery = HDAvartarModule.HDModuleHandle.ResMgr.GetShaderInfos(style, "Cloth");
                if (shadernameandProptery == null || shadernameandProptery.Count == 0)
                {
                    Debug.Log("没有找到任何shader相关的信息配置，请ShaderConfig的服装相关的数据");
                    return null;
                }

                var shader = ClothMat.shader;
                if (shader == null)
                {
                    Debug.LogFormat("the clothmat : {0}  shader is null!!!", ClothMat.name);
                    return null;
                }
                // A shader that is not registered in the configuration yields null.
                if (!shadernameandProptery.ContainsKey(shader.name))
                {
                    Debug.Log(string.Format("当前shader：{0} 数据库并没有录入进去，请检查是否需要录入", shader.name));
                    return null;
                }
                var properties = shadernameandProptery[shader.name];
                // Only properties the material actually has are kept. Their texture names derive
                // from the model name and the material slot.
                for (int texindex = 0; texindex < properties.Count; texindex++)
                {
                    if (string.IsNullOrEmpty(properties[texindex]) || !ClothMat.HasProperty(properties[texindex]))
                    {
                        continue;
                    }
                    //最终的贴图格式
                    var textureName = CharacterInfo.GetClothTexResNameByShaderProperty(ModelName, MatIndex, properties[texindex]);
                    // Duplicate property names in the configuration keep their first texture name.
                    if (!result.ContainsKey(properties[texindex]))
                    {
                        result.Add(properties[texindex], textureName);
                    }
                }
            }
            else
            {
                // Edited data with no property textures yields null.
                if (matrealtive.Value.PropertiesToTex == null || matrealtive.Value.PropertiesToTex.Count == 0)
                {
                    return null;
                }
                // For example, a property mapped to "Tex/coat_d.png" yields "coat_d.assetbundle".
                foreach (var texitem in matrealtive.Value.PropertiesToTex)
                {
                    if (string.IsNullOrEmpty(texitem.Value))
                    {
                        continue;
                    }
                    var texname = Path.GetFileNameWithoutExtension(texitem.Value);
                    var texresName = texname + ".assetbundle";
                    if (!result.ContainsKey(texitem.Key))
                    {
                        result.Add(texitem.Key, texresName);
                    }
                }
            }
            // The dictionary can be empty when no configured property exists on the material.
            return result;
        }

        /// <summary>
        /// For each transform under StandardRootBone, including the root, that has a same-named
        /// transform in BonesToModify, records the modified bone's local offset from the standard
        /// one. The Origin fields hold the standard bone's values.
        /// </summary>
        protected List<BoneInfo> GetDeltaBoneinfoByModel(List<Transform> BonesToModify, Transform StandardRootBone)
        {
            var bones = StandardRootBone.GetComponentsInChildren<Transform>();
            var Deltabones = new List<BoneInfo>();
            foreach (var bone in bones)
            {
                // Matching is by name only. If names repeat, the first transform in BonesToModify
                // is used.
                if (!BonesToModify.Exists(b => b.name == bone.name))
                {
                    continue;
                }
                var deltaBone = BonesToModify.Find(b => b.name == bone.name);
                if (deltaBone == null)
                {
                    continue;
                }
                // For example, a standard localPosition of (0,1,0) and a modified one of (0,1.2,0)
                // give LocalTranslate (0,0.2,0). The rotation delta subtracts Euler angles
                // component-wise, so 10 and 350 give -340, which Quaternion.Euler treats as 20
                // degrees.
                var deltaInfo = new BoneInfo
                {
                    BoneName = bone.name,
                    LocalTranslate = deltaBone.localPosition - bone.localPosition,
                    LocalRotation = Quaternion.Euler(deltaBone.localRotation.eulerAngles - bone.localRotation.eulerAngles),
                    LocalScale = bone.localScale,
                    OriginTranslation = bone.localPosition,
                    OriginRotation = bone.localRotation,
                    OriginScale = bone.localScale
                };
                Deltabones.Add(deltaInfo);
            }
            return Deltabones;
        }
        /// <summary>
        /// Overload that compares stored BoneInfo values against the transforms under
        /// BonesToModify, matched by BoneName. It returns null when the list is null, and names
        /// with no matching transform are skipped.
        /// </summary>
        protected List<BoneInfo> GetDeltaBoneinfoByModel(List<BoneInfo> StandardRootBone, Transform BonesToModify)
        {
            if (StandardRootBone == null)
            {
                return null;
            }
            var bones = BonesToModify.GetComponentsInChildren<Transform>();
            var Deltabones = new List<BoneInfo>();
            var boneLists = bones.ToList();
            foreach (var bone in StandardRootBone)
            {
                if (!boneLists.Exists(b => b.name == bone.BoneName))
                {
                    continue;
                }
                var deltaBone = boneLists.Find(b => b.name == bone.BoneName);
                var deltaInfo = new BoneInfo
                {
                    BoneName = bone.BoneName,
                    LocalTranslate = deltaBone.localPosition - bone.LocalTranslate,
                    LocalRotation = Quaternion.Euler(deltaBone.localRotation.eulerAngles - bone.LocalRotation.eulerAngles),
                    LocalScale = bone.LocalScale,
                    OriginTranslation = deltaBone.localPosition - bone.LocalTranslate,
                    OriginRotation = Quaternion.Euler(deltaBone.localRotation.eulerAngles - bone.LocalRotation.eulerAngles),
                    OriginScale = deltaBone.localScale
                };
                Deltabones.Add(deltaInfo);
            }
            return Deltabones;
        }

        /// <summary>
        /// Names the result after the input part, stores it as OutputData, and then calls the
        /// parameterless Finish. LoadInfo's early exits call that parameterless Finish directly and
        /// store nothing.
        /// </summary>
        public override void Finish(LoadBodyPartResult Result)
        {
            Result.Name = InputData.GetPartName();
            OutputData = Result;
            Finish();
        }
    }
}
