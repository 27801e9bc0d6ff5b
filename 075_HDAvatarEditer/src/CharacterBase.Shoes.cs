/*
 * Handles putting shoes on and taking them off an editor character, and frees the render textures,
 * materials and meshes made for it when the component is destroyed. A whole shoe is loaded by id
 * as a CharacterInfo XML, its role parts get loader entries, and it goes to ChangeEditorShoe.
 * Subpart shoes are built from database categories matched against the style's shoe subparts. The
 * put-on and take-off routes chain two UniRx Subjects: LoadRoleResInfo loads resources, then role
 * parts and modifiers in CharacterSerializedata and the loaded list Data.BodyPartDatas.Datas are
 * edited, CombineResinfos runs, meshes are recombined, shaders reset and Finished(null) is called.
 * Lookup and load failures pass a message string to Finished instead.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using UniRx;
using CommonUtility;
using System.Xml.Serialization;
using HDAvartarModule;

namespace HDAvatarEditer
{
    public partial class CharacterBase : MonoBehaviour
    {
        /// <summary>
        /// Runs when the component is destroyed. For each body part model it releases and destroys
        /// render textures bound to the shader's listed texture properties, destroys materials
        /// whose names mark them as instances, and destroys the shared mesh of the part's skinned
        /// renderer.
        /// </summary>
        private void OnDestroy()
        {
            SkinnedMeshRenderer[] skins = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
            // With no role there are no part models to clean up, so nothing below runs.
            if (AvatarRole == null)
            {
                return;
            }
            foreach (var p in AvatarRole.ModelsInBody)
            {
                if (p.model == null)
                {
                    continue;
                }

                SkinnedMeshRenderer skin = p.model.GetComponentInChildren<SkinnedMeshRenderer>();

                Material[] mats = skin.sharedMaterials;

                for (int j = 0; j < mats.Length; j++)
                {
                    Material m = mats[j];
                    // Texture property names come from the resource manager per character style
                    // and shader name. A shader with no listed properties is skipped entirely,
                    // including the material destroy check further down.
                    List<string> propertys = HDModuleHandle.ResMgr.GetShaderProptery(CharacterStyle, m.shader.name);
                    if (propertys == null || propertys.Count == 0)
                    {
                        continue;

                    }

                    foreach (string pro in propertys)
                    {

                        string tempname = pro;
                        Texture tex = m.GetTexture(tempname);
                        if (tex == null)
                        {
                            continue;
                        }
                        else
                        {
                            // Only render textures are freed. Release drops their GPU buffer
                            // before the object is destroyed; passing true to DestroyImmediate
                            // allows asset objects to be destroyed as well.
                            if (tex.GetType() == typeof(RenderTexture))
                            {
                                RenderTexture temp = tex as RenderTexture;
                                temp.Release();
                                DestroyImmediate(temp, true);
                            }
                        }
                    }

                    // Only materials whose names contain one of these markers are destroyed;
                    // materials under other names are left in place.
                    if (m.name.Contains("Clone") || m.name.Contains("Instaniste"))
                    {
                        DestroyImmediate(m);
                    }
                }

                // The shared mesh is destroyed for every part that has a model, whatever its name.
                Mesh mesh = skin.sharedMesh;
                if (mesh != null)
                {
                    Debug.Log("destoryclonmesh:" + mesh.name);
                    DestroyImmediate(mesh);
                }
            }
          
            Debug.Log("destory the character!");
        }

        /// <summary>
        /// Puts on a whole shoe. It loads the resource with this id for the current style and LOD,
        /// reads the cached file as CharacterInfo XML, and applies it as a non-subpart shoe under
        /// ShoePartName. Finished gets the load error, or null after recombining.
        /// </summary>
        public void ChangeEditorShoes(ResId shoeId, Action<string> Finished, int layer = 0)
        {
            // The timing record covers only the download; start and end use the same role name and
            // key, so they pair up.
            if (HDModuleHandle.IsDebugRoleTime)
            {
                HDModuleHandle.ModuleTime.StartRecord(CharacterSerializedata.RoleName, "download_roleXml", DebugModuleTime.RECORD_TYPE.DOWNLOAD);
            }

            HDModuleHandle.ResMgr.LoadResByGuid(shoeId, CharacterStyle, CharacterLodLevel, result =>
            {
                if (HDModuleHandle.IsDebugRoleTime)
                {
                    HDModuleHandle.ModuleTime.EndRecord(CharacterSerializedata.RoleName, "download_roleXml", DebugModuleTime.RECORD_TYPE.DOWNLOAD);
                }
                if (!string.IsNullOrEmpty(result.error))
                {
                    Finished((result.error));
                }
                else
                {
                    CharacterInfo shoesinfo = new CharacterInfo();
                    DeserializeRolePartsToCharacterInfo(result.CachePath, ref shoesinfo);
                    ChangeEditorShoe(shoesinfo, Finished, ShoePartName, false, layer);
                }
            });
        }
        /// <summary>
        /// Removes shoes by id, choosing the route from the ids' database entries. Assetbundle
        /// entries are grouped by category, and a mix of whole-shoe and platter subpart categories
        /// is rejected before anything loads.
        /// </summary>
        public void TakeOffEditorShoes(ResId[] shoeIds, Action<string> Finished, int layer = 0)
        {
            Dictionary<ResId, ResInfo> resinfo = HDModuleHandle.ResMgr.GetResInfoByGuid(shoeIds.ToList(), CharacterStyle);
            if (resinfo == null || resinfo.Count == 0)
            {
                string error = "在数据库没有找对应的guid，是否是角色资源？？或者是否更新数据库信息。";
                Debug.LogWarning(error);
                Finished((error));
                return;
            }

            // Only assetbundle entries count. For example, ids mapping to one XML entry and two
            // assetbundles of category PLATTER_SUBPARTNAME give a list of two categories.
            List<string> infotypes = resinfo.Values.Where(info => info.ResType == RESTYPE.assetbundle.ToString()).Select(info => info.Category).ToList<string>();

            bool hasShoe = infotypes.Exists(info => info == ShoePartName);
            bool hasSubpart = infotypes.Exists(info => info == PLATTER_SUBPARTNAME);

            if (hasShoe && hasSubpart)
            {
                string error = "传入的参数既有成品鞋子又有部件鞋子，不符合规范。请传入统一类型的资源";
                Debug.LogWarning(error);
                Finished((error));
                return;
            }
            // All returns true for an empty list, so ids with no assetbundle entries also take the
            // platter route.
            bool IsPlatter = infotypes.All(info => info == PLATTER_SUBPARTNAME);
            if (IsPlatter)
            {
                // The last id is read as the shoe XML. Its role parts must include a
                // PLATTER_SUBPARTNAME part; when they do, the described shoe is applied through
                // ChangeEditorShoe as a whole shoe.
                ResId shoexmlid = shoeIds[shoeIds.Length - 1];
                HDModuleHandle.ResMgr.LoadResByGuid(shoexmlid, CharacterStyle, CharacterLodLevel, result =>
                {
                    if (!string.IsNullOrEmpty(result.error))
                    {
                        Finished((result.error));
                    }
                    else
                    {
                        CharacterInfo shoesinfo = new CharacterInfo();
                        DeserializeRolePartsToCharacterInfo(result.CachePath, ref shoesinfo);
                        RolePartInfo tempinfo = shoesinfo.RoleParts.Find(p => p.PartName == PLATTER_SUBPARTNAME);
                        if (tempinfo == null)
                        {
                            Finished("你要穿上的鞋子id不是摘取了托盘鞋垫的那部分鞋子！");
                        }
                        else
                        {
                            ChangeEditorShoe(shoesinfo, Finished, ShoePartName, isSubPart: false, layer: layer);
                        }
                    }
                });
            }
            else
            {
                // Every other mix reaches this branch: whole-shoe categories, or categories other
                // than the two named.
                TakeOffShoeSubpart(shoeIds, Finished, layer);
            }

        }
        /// <summary>
        /// Takes off shoe parts in ordered stages: it loads info.ResInfoList, strips parts and
        /// modifiers from the role data, runs CombineResinfos, then recombines. The subscriptions
        /// come before LoadRoleResInfo because a plain Subject does not replay, so a completion
        /// that fired at once would otherwise be lost.
        /// </summary>
        void TakeOffEditorShoe(CharacterInfo info, Action<string> Finished, string PartName = "Shoe", bool isSubPart = false, int layer = 0)
        {
            Subject<string> LoadRoleTask = new Subject<string>();
            Subject<string> CombineTask = new Subject<string>();

            // Collects the names of every transform under the root bone, every loaded body part
            // model and the role object before anything is removed. m_DelRoleModify therefore
            // receives the names as they were before the take-off.
            List<string> ResNames = GetResNamesByTran(AvatarRole.RootBone);
            AddResNamesByRolePart(ref ResNames);
            ResNames.Add(AvatarRole.gameObject.name);

            LoadRoleTask.Subscribe(result =>
            {
                // The subpart route matches by part name only. The whole-shoe route matches part
                // name and resource path and never touches Foot parts.
                if (isSubPart)
                    RemoveSubPartShoeInfosToRole(ref info);
                else
                    RemoveWholeShoeInfosToRole(ref info, PartName);

                CombineResinfos(() =>
                {
                    // After combining, the shoe info modifier takes its mesh delta name from the
                    // shoe bone data keyed by the modifier's Name. With no matching entry it keeps
                    // its value; a changed value is written back at the same index.
                    int index = CharacterSerializedata.Modifierdatalist.FindIndex(m => m.Type == MODIFIER_TYPE.ShoesInfo);
                    if (index != -1)
                    {
                        IModifierData shoemodify = CharacterSerializedata.Modifierdatalist[index];
                        var temsh = Data.ShoesBoneDatas.GetData(shoemodify.Name);
                        if (temsh.HasValue)
                        {
                            ModifierDataShoesInfo tempdata = (ModifierDataShoesInfo)shoemodify;
                            tempdata.MeshDeltaName = temsh.Value.BSName;
                            CharacterSerializedata.Modifierdatalist[index] = tempdata;
                        }
                    }
                    // OnNext followed by OnCompleted makes each Subject carry exactly one step of
                    // this single run.
                    CombineTask.OnNext(null);
                    CombineTask.OnCompleted();
                });
            });

            CombineTask.Subscribe(result =>
            {

                // The list returned by CombinePartsMesh is ignored here; the names collected
                // before removal are passed on instead.
                CombinePartsMesh(true, true);
                ChangeRoleShaderToLocal();
                if (m_DelRoleModify != null)
                {
                    m_DelRoleModify(this, ROLEMODTYPE.ALLMODTYPES, ResNames);
                }

                Finished(null);
            });

            LoadRoleResInfo(info.ResInfoList, () =>
            {
                LoadRoleTask.OnNext(null);
                LoadRoleTask.OnCompleted();
            });



        }


        /// <summary>
        /// Appends the model name of each loaded body part entry. Entries are read through .Value,
        /// so every entry in Data.BodyPartDatas.Datas needs a value here.
        /// </summary>
        void AddResNamesByRolePart(ref List<string> ResNames)
        {
            var rolepart = Data.BodyPartDatas.Datas;
            for (int i = 0, length = rolepart.Length; i < length; i++)
            {
                ResNames.Add(rolepart[i].Value.part.model.name);
            }
        }

        /// <summary>
        /// GetComponentsInChildren includes tran itself along with its active descendants, so the
        /// result is never empty.
        /// </summary>
        List<string> GetResNamesByTran(Transform tran)
        {
            List<string> ResNames = new List<string>();
            Transform[] trans = tran.GetComponentsInChildren<Transform>();
            for (int i = 0, length = trans.Length; i < length; i++)
            {
                ResNames.Add(trans[i].name);
            }
            return ResNames;
        }

        /// <summary>
        /// Applies the shoe described by info. It loads info.ResInfoList, merges the role parts,
        /// applies the whole-shoe or subpart edits, replaces the shoe modifiers, runs
        /// CombineResinfos, then recombines and reports null to Finished.
        /// </summary>
        void ChangeEditorShoe(CharacterInfo info, Action<string> Finished, string PartName = "Shoe", bool isSubPart = false, int layer = 0)
        {
            Subject<string> LoadRoleTask = new Subject<string>();
            Subject<string> CombineTask = new Subject<string>();

            LoadRoleTask.Subscribe(result =>
           {
               #region  Modify Bodypart
               RolePartInfo[] resultinfos = CharacterSerializedata.RoleParts.ToArray();
               // ApplyInputResult merges the incoming parts into the current ones. The result
               // replaces CharacterSerializedata.RoleParts before the type-specific edits below
               // work on it.
               var restInfos = ApplyInputResult(resultinfos, info.RoleParts.ToArray());
               List<RolePartInfo> tempRP = restInfos.ToList();
               CharacterSerializedata.RoleParts = tempRP;
               #endregion

               #region Modify Shoetype
               if (isSubPart)
                   SetSubPartShoeInfosToRole(ref info);
               else
                   SetWholeShoeInfosToRole(info, PartName);
               #endregion

               #region Modify shoebone By shoemodifier

               // Shoe-related data is cleared first, so afterwards only info's modifiers apply.
               // These may include the worn shoe info swapped in by SetSubPartShoeInfosToRole.
               RemoveShoesRelativeInfo(ref CharacterSerializedata);
               info.Modifierdatalist.ForEach(m => UpdateModifierData(m));
              
               #endregion

               CombineResinfos(() =>
               {
                   int index = CharacterSerializedata.Modifierdatalist.FindIndex(m => m.Type == MODIFIER_TYPE.ShoesInfo);
                   if (index != -1)
                   {
                       IModifierData shoemodify = CharacterSerializedata.Modifierdatalist[index];
                       var temsh = Data.ShoesBoneDatas.GetData(shoemodify.Name);
                       if (temsh.HasValue)
                       {
                           ModifierDataShoesInfo tempdata = (ModifierDataShoesInfo)shoemodify;
                           tempdata.MeshDeltaName = temsh.Value.BSName;
                           CharacterSerializedata.Modifierdatalist[index] = tempdata;
                       }


                   }

                   CombineTask.OnNext(null);
                   CombineTask.OnCompleted();
               });

              

           });

            CombineTask.Subscribe(result =>
            {

                // Here the names come from the recombined mesh, so m_DelRoleModify sees the state
                // after the change.
                List<string> ResNames = CombinePartsMesh(true, true);
                ChangeRoleShaderToLocal();
                if (m_DelRoleModify != null)
                {
                    m_DelRoleModify(this, ROLEMODTYPE.ALLMODTYPES, ResNames);
                }
                Finished(null);
            });
            LoadRoleResInfo(info.ResInfoList, () =>
            {
                LoadRoleTask.OnNext(null);
                LoadRoleTask.OnCompleted();
            });


        }

        /// <summary>
        /// Every part typed PartName is dropped, so nothing of a previous shoe survives. Any part
        /// sharing a name with an incoming part is also dropped, which removes copies already
        /// merged by ApplyInputResult, so AddRange leaves one entry per incoming part.
        /// </summary>
        void SetWholeShoeInfosToRole(CharacterInfo info, string PartName)
        {

            CharacterSerializedata.RoleParts.RemoveAll(part => { return part.type.Equals(PartName, StringComparison.Ordinal); });


            info.RoleParts.ForEach(p =>
            {
                string subname = p.GetPartName();

                CharacterSerializedata.RoleParts.RemoveAll(_p => {
                    return _p.GetPartName().Equals(subname, StringComparison.Ordinal);
                });

            });
            CharacterSerializedata.RoleParts.AddRange(info.RoleParts);

            // The loaded body part data is pruned to entries whose part name still appears among
            // the role parts. For example, an old ShoeHeel entry goes when the new shoe has no
            // ShoeHeel part.
            List<LoadBodyPartResult?> bodyparts = Data.BodyPartDatas.Datas.ToList();
            bodyparts.RemoveAll(b =>
            {
                return !CharacterSerializedata.RoleParts.Exists(mi =>
                {
                    return mi.GetPartName() == b.Value.part.GetPartName();
                });
            });
            Data.BodyPartDatas.Datas = bodyparts.ToArray();
        }
        /// <summary>
        /// Replaces only the slots named by the incoming parts and leaves other worn shoe subparts
        /// alone. The loaded data for those slots is removed by name directly instead of by
        /// pruning.
        /// </summary>
        void SetSubPartShoeInfosToRole(ref CharacterInfo info )
        {
            List<LoadBodyPartResult?> bodyparts = Data.BodyPartDatas.Datas.ToList();
            info.RoleParts.ForEach(p =>
            {
                string subname = p.GetPartName();
                CharacterSerializedata.RoleParts.RemoveAll(_p => {
                    return _p.GetPartName().Equals(subname, StringComparison.Ordinal);
                });

                bodyparts.RemoveAll(b => { return b.Value.part.GetPartName().Equals(subname, StringComparison.Ordinal); });

            });
            CharacterSerializedata.RoleParts.AddRange(info.RoleParts);
            Data.BodyPartDatas.Datas = bodyparts.ToArray();

            // If the role already carries a shoe info modifier, it replaces or joins the one in
            // info. That lets it survive RemoveShoesRelativeInfo and UpdateModifierData in
            // ChangeEditorShoe; for example, the LiftValue 0 default from ChangeShoeSubpart is
            // overwritten by the worn one.
            IModifierData shoecompleteMaybe = CharacterSerializedata.Modifierdatalist.Find(m => m.Type == MODIFIER_TYPE.ShoesInfo);
            if (shoecompleteMaybe != null)
            {
                int index = info.Modifierdatalist.FindIndex(m => m.Type == MODIFIER_TYPE.ShoesInfo);
                if (index == -1)
                    info.Modifierdatalist.AddIfNotExsit(shoecompleteMaybe);
                else
                    info.Modifierdatalist[index] = shoecompleteMaybe;
            }




        }

        /// <summary>
        /// Removes a whole shoe's parts, matching both part name and resource path, so a different
        /// resource in the same slot stays. Foot parts are skipped and never removed here.
        /// </summary>
        void RemoveWholeShoeInfosToRole(ref CharacterInfo info, string PartName)
        {
            foreach (RolePartInfo p in info.RoleParts)
            {
                if (p.GetPartName().Equals("Foot", StringComparison.Ordinal))
                {
                    continue;
                }

                string subname = p.GetPartName();
                CharacterSerializedata.RoleParts.RemoveAll(_p =>
                {
                    return _p.GetPartName().Equals(subname, StringComparison.Ordinal) && _p.RolepartPath.Equals(p.RolepartPath, StringComparison.Ordinal);
                });


            }


            // After removal, loaded body part entries whose part name no longer appears among the
            // role parts are dropped.
            List<LoadBodyPartResult?> bodyparts = Data.BodyPartDatas.Datas.ToList();
            bodyparts.RemoveAll(part =>
            {
                return !CharacterSerializedata.RoleParts.Exists(p =>
                {
                    return part.Value.part.GetPartName().Equals(p.GetPartName(), StringComparison.Ordinal);
                });
            });
            Data.BodyPartDatas.Datas = bodyparts.ToArray();

            // Each of the shoe's modifiers has its group data cleared and is then removed from the
            // role.
            info.Modifierdatalist.ForEach(m => {
                Data.ClearGroupData(m.Type, "");
                RemoveModifierData(m);
            });

        }

        void RemoveSubPartShoeInfosToRole(ref CharacterInfo info)
        {

            // Matching is by part name alone, so a slot is emptied whatever resource currently
            // fills it.
            info.RoleParts.ForEach(p =>
            {
                string subname = p.GetPartName();
                CharacterSerializedata.RoleParts.RemoveAll(_p =>
                {
                    return _p.GetPartName().Equals(subname, StringComparison.Ordinal);
                });

            });



            List<LoadBodyPartResult?> bodyparts = Data.BodyPartDatas.Datas.ToList();
            bodyparts.RemoveAll(part =>
            {
                return !CharacterSerializedata.RoleParts.Exists(p =>
                {
                    return part.Value.part.GetPartName().Equals(p.GetPartName(), StringComparison.Ordinal);
                });
            });
            Data.BodyPartDatas.Datas = bodyparts.ToArray();


            // A remaining ShoeHeel part takes priority: the worn shoe info modifier is copied into
            // info.Modifierdatalist and nothing is updated or removed. If parts of type
            // ShoePartName remain without a heel, info's modifiers are applied; if none remain,
            // they are cleared and removed.
            bool hasShoeHeel = CharacterSerializedata.RoleParts.Exists(part => part.GetPartName().Equals("ShoeHeel", StringComparison.Ordinal));

            bool hasShoeSubpart = CharacterSerializedata.RoleParts.Exists(part => part.type.Equals(ShoePartName, StringComparison.Ordinal));
            if (hasShoeHeel)
            {
                IModifierData shoecompleteMaybe = CharacterSerializedata.Modifierdatalist.Find(m => m.Type == MODIFIER_TYPE.ShoesInfo);
                if (shoecompleteMaybe != null)
                {
                    int index = info.Modifierdatalist.FindIndex(m => m.Type == MODIFIER_TYPE.ShoesInfo);
                    if (index == -1)
                        info.Modifierdatalist.AddIfNotExsit(shoecompleteMaybe);
                    else
                        info.Modifierdatalist[index] = shoecompleteMaybe;
                }
            }
            else if (hasShoeSubpart)
            {
                info.Modifierdatalist.ForEach(m => UpdateModifierData(m));
            }
            else
            {
                info.Modifierdatalist.ForEach(m =>
                {
                    Data.ClearGroupData(m.Type, "");
                    RemoveModifierData(m);
                });
            }

        }

        /// <summary>
        /// For Whole Shoe 
        /// 把目标xml资源解析转换成RolePartInfo格式,方便后续操作
        /// </summary>
        /// <param name="xmlfilePath"></param>
        /// <param name="info"></param>
        void DeserializeRolePartsToCharacterInfo(string xmlfilePath, ref CharacterInfo info)
        {
            // After reading the XML, each part with a path must have a loader entry for that path.
            // A missing entry is added with the assetbundle type and BodyPartLoaderWorker; a path
            // already present is not added twice, so parts with paths a, a, b give two entries.
            CharacterInfo.DeserializeCharacterInfo(xmlfilePath, ref info);
            foreach (RolePartInfo rp in info.RoleParts)
            {
                if (string.IsNullOrEmpty(rp.RolepartPath)) continue;
                ResId res = new ResId();
                res.ResType = RESTYPE.assetbundle.ToString();
                if (info.ResInfoList != null)
                {
                    int index = info.ResInfoList.FindIndex(rinfo => { return rinfo.resid.LocalResName.Equals(rp.RolepartPath, StringComparison.Ordinal); });
                    if (index == -1)
                    {
                        res.LocalResName = rp.RolepartPath;
                        ResToLoaderInfo resoader = new ResToLoaderInfo();
                        resoader.resid = res;
                        resoader.LoaderName = typeof(BodyPartLoaderWorker).FullName;
                        info.ResInfoList.Add(resoader);
                    }
                }
                else
                {
                    res.LocalResName = rp.RolepartPath;
                    info.ResInfoList = new List<ResToLoaderInfo>();
                    ResToLoaderInfo resoader = new ResToLoaderInfo();
                    resoader.resid = res;
                    resoader.LoaderName = typeof(BodyPartLoaderWorker).FullName;
                    info.ResInfoList.Add(resoader);
                }
            }

        }


        /// <summary>
        /// 输入鞋子部位资源guid，然后修改编辑器
        /// </summary>
        /// <param name="subpartids"></param>
        /// <param name="Finished"></param>
        /// <param name="layer"></param>
        public void ChangeShoeSubpart(ResId[] subpartids, Action<string> Finished, int layer = 0)
        {
            // An empty id list is logged and reported to Finished when a callback is given;
            // nothing changes.
            if (subpartids == null || subpartids.Length == 0)
            {
                string log = "无传入鞋子";
                Debug.LogFormat(log);
                if (Finished == null) return;
                Finished(log);
                return;
            }
            var resinfo = HDModuleHandle.ResMgr.GetResInfoByGuid(subpartids.ToList(), CharacterStyle);
            if (resinfo == null || resinfo.Count == 0)
            {
                string error = "在数据库没有找对应的guid，是否是角色资源？？或者是否更新数据库信息。";
                Debug.LogWarning(error);
                Finished((error));
                return;
            }

            CharacterInfo info = new CharacterInfo();
            List<RolePartInfo> RolePartInfos = new List<RolePartInfo>();
            RoleStyleConfig style = HDModuleHandle.ResMgr.GetRoleStyleConfig(CharacterStyle);
            var platterDesc = style.QueryPartDescriptor(ShoePartName);

            // Each database entry becomes a shoe-typed role part whose subpart name comes from the
            // style subpart with the same category. Entries with an empty id, no category or no
            // matching subpart are skipped. The resource name prefers the id's LocalResName and
            // falls back to the database ResName.
            foreach (var resinfokeyValue in resinfo)
            {

                if (resinfokeyValue.Key.isEmpty())
                {
                    continue;
                }
                string SubpartCate = resinfokeyValue.Value.Category;
                ResId resToLoader = resinfokeyValue.Key;

                if (string.IsNullOrEmpty(SubpartCate))
                {
                    string error = "获取的数据库信息中没有对应的分类信息！！！！：" + resinfokeyValue.Key.GetidInfoforPrint();
                    Debug.LogWarning(error);
                    continue;
                }

                var platterCate = style.QuerySubPartInfos(ShoePartName);
                string resname = string.IsNullOrEmpty(resToLoader.LocalResName) ? resinfokeyValue.Value.ResName : resToLoader.LocalResName;

                var platterfind = platterCate.Find(subpart => subpart.SubPartCategory.Equals(SubpartCate, StringComparison.Ordinal));
                // An empty SubPartName means no style subpart has this entry's category.
                if (string.IsNullOrEmpty(platterfind.SubPartName))
                {
                    Debug.LogWarningFormat("不存在该鞋子部件信息 ：{0} ", resname);
                    continue;
                }
                RolePartInfo FootPartInfo = new RolePartInfo(ShoePartName, resname, layer, GetRolePhysique(), "", "", null, platterfind.SubPartName);
                RolePartInfos.Add(FootPartInfo);
                ResToLoaderInfo temp = new ResToLoaderInfo();
                temp.resid = resToLoader;
                temp.LoaderName = typeof(BodyPartLoaderWorker).FullName;
                info.ResInfoList.Add(temp);

            }

            // The built parts are merged into the role right away; ChangeEditorShoe later merges
            // info.RoleParts again.
            RolePartInfo[] resultinfos = CharacterSerializedata.RoleParts.ToArray();
            var restInfos = ApplyInputResult(resultinfos, RolePartInfos.ToArray());
            List<RolePartInfo> tempRP = restInfos.ToList();
            CharacterSerializedata.RoleParts = tempRP;

            info.RoleParts = new List<RolePartInfo>();
            info.RoleParts.AddRange(RolePartInfos);

            // The style's shoe descriptor may name a skeleton guid and a shoe bone file. Each one
            // present adds a modifier, and the shoe info modifier starts at LiftValue 0.
            if (!string.IsNullOrEmpty(platterDesc.Value.InfoToModifierSkeleton))
            {
                ModifierDataShoesSkeleton newskeledata = new ModifierDataShoesSkeleton();
                newskeledata.ShoeSkeletonGuid = platterDesc.Value.InfoToModifierSkeleton;

                info.Modifierdatalist.AddIfNotExsit(newskeledata);
            }
            if (!string.IsNullOrEmpty(platterDesc.Value.InfoToLiftShoeBone))
            {
                ModifierDataShoesInfo newshoedata = new ModifierDataShoesInfo();
                newshoedata.LiftValue = 0;
                newshoedata.ShoesBoneFileName = platterDesc.Value.InfoToLiftShoeBone;
                info.Modifierdatalist.AddIfNotExsit(newshoedata);
            }

            // Passing true for isSubPart sends the edit through SetSubPartShoeInfosToRole, which
            // can swap in the worn shoe info modifier.
            ChangeEditorShoe(info, Finished, ShoePartName, true, layer);
        }


        /// <summary>
        /// Builds the parts to remove from ids the way ChangeShoeSubpart builds parts to add. It
        /// additionally skips entries with no resource name and does not skip unmatched categories.
        /// Only worn parts with an equal part name and path are removed, and those worn instances
        /// are what go into info.
        /// </summary>
        void TakeOffShoeSubpart(ResId[] subpartids, Action<string> Finished, int layer = 0)
        {
            if (subpartids == null || subpartids.Length == 0)
            {
                string log = "无传入鞋子";
                Debug.LogFormat(log);
                if (Finished == null) return;
                Finished(log);
                return;
            }
            var resinfo = HDModuleHandle.ResMgr.GetResInfoByGuid(subpartids.ToList(), CharacterStyle);
            if (resinfo == null || resinfo.Count == 0)
            {
                string error = "在数据库没有找对应的guid，是否是角色资源？？或者是否更新数据库信息。";
                Debug.LogWarning(error);
                Finished((error));
                return;
            }
            CharacterInfo info = new CharacterInfo();
            List<RolePartInfo> TakeoffParts = new List<RolePartInfo>();
            RoleStyleConfig style = HDModuleHandle.ResMgr.GetRoleStyleConfig(CharacterStyle);
            var platterDesc = style.QueryPartDescriptor(ShoePartName);

            foreach (var resinfokeyValue in resinfo)
            {

                if (resinfokeyValue.Key.isEmpty())
                {
                    continue;
                }
                string SubpartCate = resinfokeyValue.Value.Category;
                ResId resToLoader = resinfokeyValue.Key;

                if (string.IsNullOrEmpty(SubpartCate))
                {
                    string error = "获取的数据库信息中没有对应的分类信息！！！！：" + resinfokeyValue.Key.GetidInfoforPrint();
                    Debug.LogWarning(error);
                    continue;
                }
                var platterCate = style.QuerySubPartInfos(ShoePartName);
                string resname = string.IsNullOrEmpty(resToLoader.LocalResName) ? resinfokeyValue.Value.ResName : resToLoader.LocalResName;
                if (string.IsNullOrEmpty(resname))
                {
                    Debug.LogWarningFormat("获取数据库信息中 本地资源名缺失！{0} ", resToLoader.Netguid);
                    continue;
                }
                // The resolved name is stored on the local id so the path comparison below and the
                // built part use the same value.
                resToLoader.LocalResName = resname;
                var platterfind = platterCate.Find(subpart => subpart.SubPartCategory.Equals(SubpartCate, StringComparison.Ordinal));
                RolePartInfo FootPartInfo = new RolePartInfo(ShoePartName, resname, layer, GetRolePhysique(), "", "", null, platterfind.SubPartName);
                TakeoffParts.Add(FootPartInfo);



            }

            // resultinfos is the role's live list; FindAll returns a new list and leaves it
            // unchanged.
            List<RolePartInfo> resultinfos = CharacterSerializedata.RoleParts;

            List<RolePartInfo> findparts = resultinfos.FindAll(part =>
            {
                return TakeoffParts.Exists(tPart =>
                {
                    return part.GetPartName().Equals(tPart.GetPartName()) && tPart.RolepartPath.Equals(part.RolepartPath, StringComparison.Ordinal);
                });
            });
            // When nothing worn matches, the message goes to Finished and the role is not touched.
            if (findparts == null || findparts.Count == 0)
            {
                string log = "人物身上无脱部件";
                if (Finished == null) return;
                Finished(log);
                return;
            }

            info.RoleParts = new List<RolePartInfo>();
            info.RoleParts.AddRange(findparts);

            if (!string.IsNullOrEmpty(platterDesc.Value.InfoToModifierSkeleton))
            {
                ModifierDataShoesSkeleton newskeledata = new ModifierDataShoesSkeleton();
                newskeledata.ShoeSkeletonGuid = platterDesc.Value.InfoToModifierSkeleton;

                info.Modifierdatalist.AddIfNotExsit(newskeledata);
            }
            if (!string.IsNullOrEmpty(platterDesc.Value.InfoToLiftShoeBone))
            {
                ModifierDataShoesInfo newshoedata = new ModifierDataShoesInfo();
                newshoedata.LiftValue = 0;
                newshoedata.ShoesBoneFileName = platterDesc.Value.InfoToLiftShoeBone;
                info.Modifierdatalist.AddIfNotExsit(newshoedata);
            }

            // The shoe modifiers added above pass to RemoveSubPartShoeInfosToRole, which keeps,
            // applies or removes them depending on which shoe parts remain.
            TakeOffEditorShoe(info, Finished, ShoePartName, true, layer);
        }


        /// <summary>
        /// Returns the body models whose PartName equals the argument. It returns null with a
        /// warning when there is no role or no models, and an empty list when none match.
        /// </summary>
        public List<RolePartObj> GetPartsByPartName(string PartName)
        {
            if (AvatarRole == null || AvatarRole.ModelsInBody == null || AvatarRole.ModelsInBody.Count == 0)
            {
                Debug.LogWarning("当前character 没有部件信息！！！");
                return null;
            }
            return AvatarRole.ModelsInBody.FindAll(part => { return part.PartName == PartName; });
        }


    }
}
