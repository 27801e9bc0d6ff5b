/*
 * Edits a character's skin materials, extra blend shapes, and the colour and smoothness of its
 * combined sub-part materials, keeping the character's caches and saved modifier data in step with
 * the renderers. Skin checks and lookups read the style config, either from the resource manager
 * by CharacterStyle or through AvatarRole, filtered by the character's physique.
 * ChangeSkinMaterial swaps a cloned material into matching renderer slots, rewrites the
 * ShareMaterials cache, passes replaced instances to DeleteSkinMat and raises m_DelRoleModify.
 * Added blend shapes are recorded per part in ExtraBSInfos, so RemoveBlendShapeToRole can rebuild
 * a mesh's shapes without them. The hair section turns a category into a part name, applies values
 * to the materials from GetCombineSubPartMaterials, and records them through
 * UpdateSubpartColorMod.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using TProject.ResTransfer;
using System;
using CommonUtility;

namespace HDAvatarEditer
{
    public partial class CharacterBase
    {
        #region 角色数据和操作相关

        /// <summary>
        /// 判断角色中是否存在该皮肤材质
        /// </summary>
        /// <param name="MatName"></param>
        /// <returns></returns>
        public bool IsSkinMat(string MatName,string PartName)
        {
            // The default cloth material name counts as skin for any part, and it is accepted
            // before the config lookup, even when no style config exists.
            if(MatName.Equals(RetargetAvatar.RoleDefaltMatInClothName, StringComparison.Ordinal))
                return true;
            // This overload fetches the style config by CharacterStyle on every call. The overload
            // below takes the config as an argument, so a caller checking many materials can fetch
            // it once.
            var StyleConfig = HDAvartarModule.HDModuleHandle.ResMgr.GetRoleStyleConfig(CharacterStyle);
            if (StyleConfig == null)
            {
                Debug.LogFormat("StyleConfig is null ! :{0}",CharacterStyle);
                return false;
            }
            var tmpPartDescriptor = StyleConfig.QueryPartDescriptor(PartName);
            if (tmpPartDescriptor==null || !tmpPartDescriptor.HasValue)
            {
                string logstr = "cannot find PartDescriptor isn styleconfig ,partname: " + PartName;
                Debug.Log("Check Failed: " + logstr);
                return false;
            }
            // Picks the skin-material entry whose RoleType matches the current physique, ignoring
            // case.
            var skinMatInfo = tmpPartDescriptor.Value.QuerySkinMatInfo(m => m.RoleType.Equals(GetRolePhysique(), StringComparison.OrdinalIgnoreCase));
            if (skinMatInfo == null || !skinMatInfo.HasValue || skinMatInfo.Value.Skinmats == null || skinMatInfo.Value.Skinmats .Length == 0)
                return false;
            // Compares file names without folders or extensions, so a config path such as
            // Skin/Body_A.mat matches a material named Body_A. The name comparison itself is
            // case-sensitive.
            return skinMatInfo.Value.Skinmats.ToList().Exists(m => (Path.GetFileNameWithoutExtension(m.SkinMat)).Equals(Path.GetFileNameWithoutExtension(MatName), StringComparison.Ordinal));

        }

        /// <summary>
        /// Follows the same rules as the overload above, but uses the config supplied by the
        /// caller.
        /// </summary>
        public bool IsSkinMat(RoleStyleConfig StyleConfig, string MatName, string PartName)
        {
            if (MatName.Equals(RetargetAvatar.RoleDefaltMatInClothName, StringComparison.Ordinal))
                return true;

            if (StyleConfig == null)
            {
                Debug.LogFormat("StyleConfig is null ! :{0}", CharacterStyle);
                return false;
            }
            var tmpPartDescriptor = StyleConfig.QueryPartDescriptor(PartName);
            if (tmpPartDescriptor == null || !tmpPartDescriptor.HasValue)
            {
                string logstr = "cannot find PartDescriptor isn styleconfig ,partname: " + PartName;
                Debug.Log("Check Failed: " + logstr);
                return false;
            }
            // Unlike the other overload, RoleType is compared with ==, so its case must match
            // exactly here.
            var skinMatInfo = tmpPartDescriptor.Value.QuerySkinMatInfo(m => m.RoleType == GetRolePhysique());
            if (skinMatInfo == null || !skinMatInfo.HasValue || skinMatInfo.Value.Skinmats == null || skinMatInfo.Value.Skinmats.Length == 0)
                return false;
            return skinMatInfo.Value.Skinmats.ToList().Exists(m => Path.GetFileNameWithoutExtension(m.SkinMat).Equals(Path.GetFileNameWithoutExtension(MatName), StringComparison.Ordinal));

        }

        /// <summary>
        /// 添加皮肤材质至角色
        /// </summary>
        /// <param name="MatName"></param>
        public void ChangeSkinMaterial(string materialName, Material skinMat)
        {
            if (skinMat == null)
            {
                Debug.Log("用于替换的材质不能为空！");
                return;
            }
            // ShareMaterials caches one material instance per material name. The swap is refused
            // unless materialName already has an entry, because later steps read and rewrite that
            // entry.
            if (ShareMaterials == null || ShareMaterials.Count == 0)
            {
                Debug.Log("ShareMaterials为空！");
                return;
            }
            if (!ShareMaterials.Exists(s => s.MaterialName == materialName))
            {
                Debug.Log("不存在" + materialName + "该皮肤材质名");
                return;
            }
            // The incoming material is cloned and renamed to materialName. This keeps the caller's
            // asset itself off the renderers and lets the later name lookups find the clone.
            skinMat = UnityEngine.Object.Instantiate(skinMat);
            skinMat.name = materialName;
            List<Material> mOldSkinMats = new List<UnityEngine.Material>(); //用于删除旧的皮肤材质  destory
            List<string> changeMeshesNames = new List<string>(); //修改过皮肤材质的部件名，用于通知改变角色uv和融合变形行为；
            //以下替换掉指定的皮肤材质
            foreach (var item in AvatarRole.ModelsInBody)
            {
                if (item.model == null)
                {
                    Debug.Log("当前部件" + item.PartName + "不存在模型");
                    continue;
                }
                var smr = item.model.GetComponent<SkinnedMeshRenderer>();
                if (smr == null)
                    continue;
                //首先需要检验当前部件的皮肤材质数量;
                var SkinInfo = GetCurrentPartSkinMaterialByPartName(item.PartName);
                // A null result means the style config gives this part no skin materials for the
                // current physique.
                if (SkinInfo == null)
                {
                    Debug.Log("当前部件" + item.PartName + "不存在该" + materialName + "皮肤材质名");
                    continue;
                }

                bool isHKOMAChangeSkinMat = SkinInfo.Exists(str => str == materialName);
                if (isHKOMAChangeSkinMat == false)
                    continue;
                MatInstInfo tmp = ShareMaterials.Find(s => (s.MaterialName == materialName));
                if (tmp.MatIns == null)
                {
                    Debug.Log("ShareMaterials里的材质为空，请检查删除原材质后，是否替换上了新的材质");
                    continue;
                }
                if (smr.sharedMaterials == null || smr.sharedMaterials.Length == 0)
                {
                    Debug.Log("ShareMaterials里的材质为空");
                    continue;
                }
                // Slots are matched by material name. Once the first part has been changed, the
                // cache entry points at the clone named materialName, so later parts are matched
                // on that name.
                var matIndex = smr.sharedMaterials.ToList().FindIndex(tmp2 => tmp2.name == tmp.MatIns.name);
                if (matIndex == -1)
                    continue;
                // The material array is copied, changed and assigned back as a whole, because
                // Unity's sharedMaterials getter returns a copy and only assignment updates the
                // renderer.
                Material[] bufMat = new Material[smr.sharedMaterials.Length];
                for (int i = 0; i < smr.sharedMaterials.Length; i++)
                {
                    bufMat[i] = smr.sharedMaterials[i];
                }
                // Old instances are gathered by name, so a material shared by several parts is
                // queued for deletion once.
                if (!mOldSkinMats.Exists(old => old.name == bufMat[matIndex].name))
                {
                    mOldSkinMats.Add(bufMat[matIndex]);
                }
                bufMat[matIndex] = skinMat;
                smr.sharedMaterials = bufMat;
                //把新的皮肤材质写入缓存表中；
                var tmpIndex = ShareMaterials.FindIndex(s => (s.MaterialName == materialName));
                // The entry is read, changed and written back, which updates the list whether
                // MatInstInfo is a struct or a class.
                var ins = ShareMaterials[tmpIndex];
                ins.MaterialName = materialName;
                ins.MatIns = skinMat;
                ShareMaterials[tmpIndex] = ins;
                // Model names are collected without duplicates for the change notification.
                changeMeshesNames.AddIfNotExsit(item.model.name);
            }
            //最后把已经没有使用的旧的皮肤材质去除掉
            if (mOldSkinMats != null && mOldSkinMats.Count > 0)
            {
                // Deletion runs only after every part in this call has been switched to the clone.
                foreach (var item in mOldSkinMats)
                {
                    DeleteSkinMat(item.name, item);
                }    
            }
            // Listeners receive the changed model names, and the list is empty when no part
            // matched.
            if (m_DelRoleModify != null)
            {
                m_DelRoleModify(this, ROLEMODTYPE.Matertial, changeMeshesNames);
            }
        }

        /// <summary>
        /// 给角色添加融合变形信息
        /// </summary>
        /// <param name="partName">需要添加的部件名</param>
        /// <param name="bsInfos">需要添加的BlendShape信息</param>
        public void AddBlendShapeToRole(string partName, List<BlendShapeData> bsInfos)
        {
            if (bsInfos == null || bsInfos.Count == 0)
            {
                // Stops early when no shape data is given, so nothing is merged, recorded or
                // notified.
                Debug.LogWarningFormat("请传入正确的BlendShape信息！", partName);
                return;
            }
            var part = AvatarRole.GetSkinModelByType(partName, 0);
            if (part == null)
            {
                Debug.LogWarningFormat("该角色不存在此部件！ 请检查！ {0} ", partName);
                return;
            }
            var skinMesh = part.GetComponent<SkinnedMeshRenderer>() as SkinnedMeshRenderer;
            if (skinMesh == null)
            {
                Debug.LogWarningFormat("该部件不存在SkinnedMeshRenderer！ {0} ", partName);
                return;
            }
            // The part descriptor is needed so that Data.CombineDatas can merge the request with
            // the part's default shape data before anything is written to the mesh.
            var partDescriptor = AvatarRole.StyleConfig.QueryPartDescriptor(partName);
            if (partDescriptor == null || !partDescriptor.HasValue)
            {
                Debug.LogWarningFormat("不存在该部件信息 {0} ", partName);
                return;
            }

            //把传入的融合变形信息和默认数据进行合并；
            var tempBsDataList = Data.CombineDatas(CharacterStyle, partDescriptor.Value, bsInfos);
            //下面开始添加融合变形信息

            var errorDataNames = AddBlendShapeFrameAndSetWeight(skinMesh, tempBsDataList);
            //如果加载失败了，需要把相关的数据清除；
            if (errorDataNames != null && errorDataNames.Count > 0)
            {
                // Names rejected for a vertex-count mismatch are removed from the caller's bsInfos
                // list itself, so neither the record nor the notification includes them. For
                // example, passing A and B where B has the wrong vertex count leaves bsInfos
                // holding only A.
                foreach (var errorData in errorDataNames)
                {
                    bsInfos.RemoveAll(bs => errorData == bs.Name);
                }
            }
            //额外信息保存，用于下次加载和删除；
            if (bsInfos.Count > 0)
            {
                List<BlendShapeData> tempExtraBSInfos;                
                // If the part already has recorded extras, new names are appended and existing
                // names keep their first record. Otherwise the caller's list object itself becomes
                // the record.
                if (ExtraBSInfos.TryGetValue(partName, out tempExtraBSInfos))
                {
                    if (tempExtraBSInfos == null)
                        tempExtraBSInfos = new List<BlendShapeData>();
                    bsInfos.ForEach(b => {
                        if(!tempExtraBSInfos.Exists(a=>a.Name == b.Name))
                            tempExtraBSInfos.Add(b);
                        }
                        );
                    ExtraBSInfos[partName] = tempExtraBSInfos;
                }
                else
                {
                    ExtraBSInfos.Add(partName, bsInfos);
                }
            }
            
            // AvatarRole is refreshed for the part even when nothing new was recorded. Only the
            // Morph notification depends on bsInfos being non-empty.
            AvatarRole.AddBlendShape(partName, part);  
            if (bsInfos.Count > 0)
            {
                var changeModelNames = new List<string>() { part.name };
                m_DelRoleModify?.Invoke(this, ROLEMODTYPE.Morph, changeModelNames);
            }
            
        }

        /// <summary>
        /// 给角色的某一部件添加某些BlendShape
        /// </summary>
        /// <param name="skinMesh"></param>
        /// <param name="bsDataList"></param>
        private List<string> AddBlendShapeFrameAndSetWeight(SkinnedMeshRenderer skinMesh, List<BlendShapeData> bsDataList)
        {
            //保存加载失败的数据名，用于通知主体，主体删除相关错误数据；
            List<string> errorDatas = new List<string>();
            // Returns null rather than an empty list on missing input, and AddBlendShapeToRole
            // treats null the same as no errors.
            if (bsDataList == null || bsDataList.Count == 0)
                return null;
            if (skinMesh == null || skinMesh.sharedMesh == null)
                return null;
            //下面开始添加融合变形信息
            var sharedmesh = skinMesh.sharedMesh;
            foreach (var item in bsDataList)
            {
                // Each of the three delta arrays must hold one entry per mesh vertex, as
                // Mesh.AddBlendShapeFrame requires. For example, a 5000-vertex mesh rejects a
                // shape with 4998 vertex deltas and records that shape's name.
                if (sharedmesh.vertexCount != item.DeltaVertices.Length
                    || sharedmesh.vertexCount != item.DeltaNormals.Length
                    || sharedmesh.vertexCount != item.DeltaTangents.Length)
                {
                    Debug.LogWarningFormat("传入的BlendShape:{0} 顶点数和部件顶点数不一致!!请检查！部件顶点数：{1} bs顶点数 ：vertices {2} normal {3} tangents: {4}"
                        , item.Name, sharedmesh.vertexCount, item.DeltaVertices.Length, item.DeltaNormals.Length, item.DeltaTangents.Length);
                    errorDatas.Add(item.Name);
                    continue;
                }
                var index = sharedmesh.GetBlendShapeIndex(item.Name);
                //如果存在同名的则继续使用；
                if (index == -1)
                {
                    sharedmesh.AddBlendShapeFrame(item.Name,
                        item.FrameWeight,
                        item.DeltaVertices,
                        item.DeltaNormals,
                        item.DeltaTangents);
                }
                else
                {
                    // An existing channel with the same name keeps its old frame data, and only
                    // its weight is updated in the loop below.
                    Debug.LogWarningFormat("该部件已经存在此命名的BlendShape通道！  {0}", item.Name);
                }
            }
            skinMesh.sharedMesh = sharedmesh;
            // Weights are set by name in a second pass, so each listed shape found on the mesh
            // gets its requested weight, including shapes that already existed.
            for (int i = 0; i < bsDataList.Count; i++)
            {
                int _index = skinMesh.sharedMesh.GetBlendShapeIndex(bsDataList[i].Name);
                if (_index != -1)
                {
                    skinMesh.SetBlendShapeWeight(_index, bsDataList[i].Weight);
                }
            }
            return errorDatas;
        }

        /// <summary>
        /// 给角色的某个部件删除额外添加上去的BlendShape通道
        /// </summary>
        /// <param name="partName">需要删除BlendShape通道的部件名</param>
        /// <param name="deleteBSNames">需要删除的BlendShape名列表</param>
        public void RemoveBlendShapeToRole(string partName, List<string> deleteBSNames)
        {
            if (deleteBSNames == null || deleteBSNames.Count == 0)
            {
                Debug.LogWarningFormat("传入需要删除的BlendShape信息为空! ");
                return;
            }
            var part = AvatarRole.GetSkinModelByType(partName, 0);
            if (part == null)
            {
                Debug.LogWarningFormat("该角色不存在此部件！ 请检查！ {0} ", partName);
                return;
            }
            var skinMesh = part.GetComponent<SkinnedMeshRenderer>() as SkinnedMeshRenderer;
            if (skinMesh == null)
            {
                Debug.LogWarningFormat("该部件不存在SkinnedMeshRenderer！ {0} ", partName);
                return;
            }

            List<BlendShapeData> extraBSDataList;
            if (ExtraBSInfos.TryGetValue(partName, out extraBSDataList))
            {
                if (extraBSDataList == null || extraBSDataList.Count == 0)
                {
                    Debug.LogWarningFormat(partName + "该部件不存在可供删除的blendshape! 请先添加！");
                    return;
                }
                // Only names present in the part's recorded extras are deleted. Unknown names are
                // logged and skipped.
                var isNeedToDeleteBsNames = new List<string>();
                deleteBSNames.ForEach(delName =>
                {
                    if (extraBSDataList.Exists(extraBs => extraBs.Name == delName))
                    {
                        isNeedToDeleteBsNames.Add(delName);
                    }
                    else
                    {
                        Debug.LogWarning(partName + "该部件不存在可供删除名为" + delName + "的BlendShape！");
                    }
                }
                );
                if (isNeedToDeleteBsNames.Count == 0)
                    return;
                //清理相关的BS
                List<BlendShapeData> afterDeleteDatas = new List<BlendShapeData>();
                // Mesh offers ClearBlendShapes but no per-shape removal, so the mesh is rebuilt.
                // The non-extra shapes are saved, all shapes are cleared, and then the saved
                // shapes and the surviving extras are added back.
                var mesh = skinMesh.sharedMesh;
                var bsCount = mesh.blendShapeCount;
                var vertexCount = mesh.vertexCount;
                float[] weights = new float[bsCount];
                for (int i = 0; i < bsCount; i++)
                {
                    var bsName = mesh.GetBlendShapeName(i);
                    //先保存下不属于额外信息的BS信息，后面在重新进行添加；
                    if (extraBSDataList.Exists(extra => extra.Name == bsName))
                        continue;
                    // Shapes named in the recorded extras were skipped above, whether or not they
                    // are being deleted, because the surviving extras are re-added later through
                    // AddBlendShapeToRole. Only frame 0 of each saved shape is read, together with
                    // its current renderer weight.
                    Vector3[] verticesOffset = new Vector3[vertexCount];
                    Vector3[] normalOffet = new Vector3[vertexCount];
                    Vector3[] tangentOffset = new Vector3[vertexCount];
                    mesh.GetBlendShapeFrameVertices(i, 0, verticesOffset, normalOffet, tangentOffset);
                    BlendShapeData data = new BlendShapeData();
                    data.Name = bsName;
                    data.DeltaVertices = verticesOffset;
                    data.DeltaNormals = normalOffet;
                    data.DeltaTangents = tangentOffset;
                    data.FrameWeight = mesh.GetBlendShapeFrameWeight(i, 0);
                    data.Weight = skinMesh.GetBlendShapeWeight(i);
                    afterDeleteDatas.Add(data);
                }
                // The surviving extras are copied into a new list before the record is cleared.
                // ExtraBSInfos[partName] is the same list object as extraBSDataList, so clearing
                // it would otherwise empty the survivors as well. For example, with extras A and B
                // and B being deleted, A is kept to re-add.
                List<BlendShapeData> tempExtraDataList = new List<BlendShapeData>();
                tempExtraDataList.AddRange(extraBSDataList);
                foreach (var strdel in isNeedToDeleteBsNames)
                {
                    tempExtraDataList.RemoveAll(removeName => removeName.Name == strdel);
                }
                // Clearing drops every shape on the shared mesh, extras included, so the saved
                // list above is the only source for restoring the non-extra shapes.
                mesh.ClearBlendShapes();
                if (ExtraBSInfos.ContainsKey(partName))
                {
                    ExtraBSInfos[partName].Clear();
                }
                //把保存下来的融合变形及其权重重设；
                AddBlendShapeFrameAndSetWeight(skinMesh, afterDeleteDatas);
                // Remaining extras go back through AddBlendShapeToRole, which merges defaults
                // again, records them in the now-empty list and sends the notification. When no
                // extras remain, the same AvatarRole refresh and notification are done here
                // directly.
                if (tempExtraDataList != null && tempExtraDataList.Count > 0)
                {
                    AddBlendShapeToRole(partName, tempExtraDataList);
                }
                else
                {
                    AvatarRole.AddBlendShape(partName, part);
                    var changeModelNames = new List<string>() { part.name };
                    m_DelRoleModify?.Invoke(this, ROLEMODTYPE.Morph,changeModelNames);
                }
            }
            else
            {
                Debug.LogWarningFormat(partName + "该部件不存在可供删除的blendshape! 请先添加！");
            }
        }

        /// <summary>
        /// 得到角色指定分类部件的肤色材质名
        /// </summary>
        public List<string> GetCurrentPartSkinMaterial(string categoryName)
        {
            List<string> tmpstrs = new List<string>();
            // Only the first part found for the category is used for the lookup.
            var parts = AvatarRole.StyleConfig.Style.Value.QueryParts(part => part.CategoryName == categoryName);
            if (parts == null || parts.Length == 0)
            {
                Debug.Log("找不到当前人物中 " + categoryName + " 该分类下的部件!");
                return null;
            }
            tmpstrs = GetCurrentPartSkinMaterialByPartName(parts[0].PartName);

            return tmpstrs;
        }
        private void DeleteSkinMat(string MatName, Material matInst)
        {
            if (matInst == null)
                return;
            // The shader name selects the texture property names listed by the resource manager.
            // If none are listed, the method returns and the material is not destroyed.
            string shaderName = matInst.shader.name;
            var matProptery = HDAvartarModule.HDModuleHandle.ResMgr.GetShaderProptery(CharacterStyle, shaderName);
            if (matProptery == null || matProptery.Count == 0)
                return;
            foreach (var item in matProptery)
            {
                Texture tmp = matInst.GetTexture(item);
                // Only RenderTexture values are destroyed along with the material. Other texture
                // types are left alone.
                if (tmp != null && tmp is RenderTexture)
                {
                    UnityEngine.Object.DestroyImmediate(tmp);
                }
            }
            UnityEngine.Object.DestroyImmediate(matInst);
        }
        /// <summary>
        /// 得到当前角色部件的肤色材质名
        /// 逻辑：通过传入部件的名称在规则表中找到对应的部件，
        /// </summary>
        public List<string> GetCurrentPartSkinMaterialByPartName(string partName)
        {
            List<string> tmpstrs = new List<string>();   
            var parts = AvatarRole.StyleConfig.Style.Value.QueryParts(part => part.PartName == partName);
            if (parts == null || parts.Length == 0)
            {
                Debug.Log("找不到当前人物中 " + partName + " 该部件!");
                return null;
            }
            if (parts[0].SkinMaterialNames == null || parts[0].SkinMaterialNames.Length == 0)
            {
                Debug.Log(partName + " 该部件不存在皮肤材质!");
                return null;
            }
            // Collects the SkinMat paths of every entry whose RoleType exactly equals
            // RolePhysique's string form. Several matching entries are joined into one list.
            foreach (var item in parts[0].SkinMaterialNames)
            {
                if (item.RoleType == this.RolePhysique.ToString())
                {
                    foreach (var item2 in item.Skinmats)
                    {
                        tmpstrs.Add(item2.SkinMat);
                    }
                }
            }
            // Null, not an empty list, signals that no skin materials exist, and
            // ChangeSkinMaterial tests for null.
            if (tmpstrs.Count == 0)
            {
                Debug.Log(partName + " 该分类下的部件不存在皮肤材质!");
                return null;
            }
            return tmpstrs;
        }

        #endregion

        #region 头发颜色修改和细分变型
        public Color GetSubpartDiffuseColorByCatename(string CateName)
        {
            // The category lookup returns the first matching part name, or an empty string when
            // none is found, and that value is passed on as the part name.
            string tmppartname = GetPartNameByCategory(CateName);
            return GetSubpartDiffuseColorByPartname(tmppartname);
        }
        public Color GetSubpartDiffuseColorByPartname(string PartName)
        {
            var tmpmats = GetCombineSubPartMaterials(PartName);
            if (tmpmats == null || tmpmats.Length == 0)
            {
                Debug.LogWarning(PartName + " is missing material");
                return new Color();
            }
            // Only the first combined material is read. A missing material or property gives new
            // Color(), whose components are all zero.
            var tmpmat = tmpmats[0];
            if (tmpmat.HasProperty("_Color"))
                return tmpmat.GetColor("_Color");
            else
                return new Color();
        }

        public Color GetSubpartSpecularColorByCatename(string CateName)
        {
            string tmppartname = GetPartNameByCategory(CateName);
            return GetSubpatrSpecularColorByPartname(tmppartname);
        }
        public Color GetSubpatrSpecularColorByPartname(string PartName)
        {
            var tmpmats = GetCombineSubPartMaterials(PartName);
            if (tmpmats == null || tmpmats.Length == 0)
            {
                Debug.LogWarning(PartName + " is missing material");
                return new Color();
            }
            // The specular colour is read the same way, from _SpecColor on the first material
            // only.
            var tmpmat = tmpmats[0];
            if (tmpmat.HasProperty("_SpecColor"))
                return tmpmat.GetColor("_SpecColor");
            else
                return new Color();
        }

        public float GetSubpartSmoothnessByCatename(string CateName)
        {
            string tmppartname = GetPartNameByCategory(CateName);
            return GetSubpartSmoothnessByPartname(tmppartname);
        }
        public float GetSubpartSmoothnessByPartname(string PartName)
        {
            var tmpmats = GetCombineSubPartMaterials(PartName);
            if (tmpmats == null || tmpmats.Length == 0)
            {
                Debug.LogWarning(PartName + " is missing material");
                return 0.0f;
            }
            // Smoothness is read from the _GlossMapScale property, and 0 is returned when it is
            // absent.
            var tmpmat = tmpmats[0];
            if (tmpmat.HasProperty("_GlossMapScale"))
                return tmpmat.GetFloat("_GlossMapScale");
            else
                return 0.0f;
        }

        public bool ChangeCombineSubPartDiffuseColorByPartname(string PartName, Color Mcolor)
        {
            var tmpmats = GetCombineSubPartMaterials(PartName);
            if (tmpmats == null || tmpmats.Length == 0)
            {
                Debug.LogWarning(PartName + " is missing material");
                return false;
            }
            // Sets the colour on each material in turn and returns false at the first material
            // without _Color. Materials before it keep the new colour, and no modifier is
            // recorded.
            for (int i = 0; i < tmpmats.Length; i++)
            {
                if (tmpmats[i].HasProperty("_Color"))
                    tmpmats[i].SetColor("_Color", Mcolor);
                else
                {
                    Debug.LogWarning("Property _Color is not exist");
                    return false;
                }
            }
            // Only the diffuse flag is set, so the smoothness argument of 0 is ignored.
            UpdateSubpartColorMod(PartName, Mcolor, 0, false, true, false);
            return true;
        }

        public bool ChangeCombineSubPartDiffuseColorByCatename(string CateName, Color Mcolor)
        {
            string tmpname = GetPartNameByCategory(CateName);
            return ChangeCombineSubPartDiffuseColorByPartname(tmpname, Mcolor);
        }

        public bool ChangeCombineSubPartSmoothnessByPartname(string PartName, float SmoothnessValue)
        {
            var tmpmats = GetCombineSubPartMaterials(PartName);
            if (tmpmats == null || tmpmats.Length == 0)
            {
                Debug.LogWarning(PartName + " is missing material");
                return false;
            }
            for (int i = 0; i < tmpmats.Length; i++)
            {
                // Like the colour setters, this stops at the first material lacking
                // _GlossMapScale, with earlier materials already changed.
                if (tmpmats[i].HasProperty("_GlossMapScale"))
                    tmpmats[i].SetFloat("_GlossMapScale", SmoothnessValue);
                else
                {
                    Debug.LogWarning("Property GlossMapScale is not exist");
                    return false;
                }
            }
            // Color.white is ignored because only the smoothness flag is set.
            UpdateSubpartColorMod(PartName, Color.white, SmoothnessValue, false, false, true);
            return true;
        }
        public bool ChangeCombineSubPartSmoothnessByCatename(string CateName, float SmoothnessValue)
        {
            string tmppartname = GetPartNameByCategory(CateName);
            return ChangeCombineSubPartSmoothnessByPartname(tmppartname, SmoothnessValue);
        }
        public string GetPartNameByCategory(string category)
        {
            // Returns an empty string on any failure. Otherwise it returns the first part whose
            // CategoryName matches exactly under ordinal comparison.
            string outstring = "";
            if (string.IsNullOrEmpty(category))
            {
                Debug.LogWarning("查询部件名失败，传入分类名为空！");
                return outstring;
            }
                
            var tmpconfig = HDAvartarModule.HDModuleHandle.ResMgr.GetRoleStyleConfig(CharacterStyle);
            if (tmpconfig==null || tmpconfig.AllPartDescriptor==null|| tmpconfig.AllPartDescriptor.Length == 0)
            {
                Debug.LogWarning("查询部件名失败，风格配置表信息为空 或风格配置表部件信息为空");
                return outstring;
            }
            RolePartDescriptor[] parts = tmpconfig.AllPartDescriptor;
            for (int i = 0; i < parts.Length; i++)
            {
                if (parts[i].CategoryName.Equals(category, StringComparison.Ordinal))
                {
                    outstring = parts[i].PartName;
                    break;
                }
            }
            if (string.IsNullOrEmpty(outstring))
                Debug.LogWarning("风格配置表中没有找到对应分类的部件名：category="+category);
            return outstring;
        }

        public bool ChangeCombineSubPartSpecularColorByPartname(string PartName, Color Mcolor)
        {
            var tmpmats = GetCombineSubPartMaterials(PartName);
            if (tmpmats == null || tmpmats.Length == 0)
            {
                Debug.LogWarning(PartName + " is missing material");
                return false;
            }
            for (int i = 0; i < tmpmats.Length; i++)
            {
                // Applies _SpecColor to every combined material, stopping with false at the first
                // material that lacks it.
                if (tmpmats[i].HasProperty("_SpecColor"))
                    tmpmats[i].SetColor("_SpecColor", Mcolor);
                else
                {
                    Debug.LogWarning("Property _SpecColor is not exist");
                    return false;
                }
            }
            // Only the specular flag is set, so the colour is stored as the specular colour.
            UpdateSubpartColorMod(PartName, Mcolor, 0, true, false, false);
            return true;
        }
        void UpdateSubpartColorMod(string PartName, Color Mcolor, float mSmooth, bool isSpec, bool isDiffuse, bool isSmoothness)
        {
            // Looks for an existing SubpartColor modifier for this part, or starts from a default
            // one. Only the flagged fields change, so earlier values survive; for example, setting
            // the diffuse colour after the specular colour keeps the specular colour and isSpecC.
            var mods = CharacterSerializedata.Modifierdatalist.FindAll(m => m.Type == MODIFIER_TYPE.SubpartColor);
            ModifierDataSubpartColor tmpmod;
            if (mods == null || mods.Count == 0 || (!mods.Exists(m => ((ModifierDataSubpartColor)m).SubpartType == PartName)))
            {
                tmpmod = default(ModifierDataSubpartColor);
            }
            else
            {
                int index = mods.FindIndex(m => ((ModifierDataSubpartColor)m).SubpartType == PartName);
                if (index == -1)
                    return;
                tmpmod = (ModifierDataSubpartColor)mods[index];
            }
            if (isSpec)
            {
                tmpmod.isSpecC = isSpec;
                tmpmod.SpeculartColor = Mcolor;
            }
            if (isDiffuse)
            {
                tmpmod.isDiffuseC = isDiffuse;
                tmpmod.DiffuseColor = Mcolor;
            }
            if (isSmoothness)
            {
                // Smoothness is stored in the Roughness field, with isRoughness set.
                tmpmod.isRoughness = isSmoothness;
                tmpmod.Roughness = mSmooth;
            }
            tmpmod.SubpartType = PartName;
            // The whole modifier, including fields from earlier calls, is passed on with
            // SubpartType set to the part name.
            UpdateModifierData(tmpmod);
        }
        public bool ChangeCombineSubPartSpecularColorByCateName(string CateName, Color Mcolor)
        {
            string tmpname = GetPartNameByCategory(CateName);
            return ChangeCombineSubPartSpecularColorByPartname(tmpname, Mcolor);
        }
        public bool IsSubpartExistByPartName(string partname)
        {
            // Matches on the part name stored in each sub-part record.
            return Data.Subparts.Datas.ToList().Exists(s => s.Value.PartName == partname);
        }

        /// <summary>
        /// 是否部件存在，参数为分类名
        /// </summary>
        public bool IsSubpartExistByCateName(string CateName)
        {
            return IsSubpartExistByPartName(GetPartNameByCategory(CateName));
        }
        
        public bool ResetHairColorAndSmoothnessByPartName(string partname)
        {
            // The reset values come from the sub-part record whose PartName matches, not from the
            // materials themselves.
            var subpart = Data.Subparts.GetData(p => p.Value.PartName == partname);
            if (!subpart.HasValue)
            {
                Debug.Log("No subsart for reset");
                return false;
            }
            if (subpart.Value.SubPartMatInfoList == null || subpart.Value.SubPartMatInfoList.Count == 0)
            {
                Debug.Log("No Mat value for reset");
                return false;
            }
            // Each stored material info reapplies its values to all of the part's combined
            // materials, so with several entries the last entry's values end up on every material.
            // The first failing setter stops the reset, leaving earlier values applied and
            // recorded.
            foreach (var item in subpart.Value.SubPartMatInfoList)
            {

                if (item.HasDiffuseProperty)
                    if (!ChangeCombineSubPartDiffuseColorByPartname(partname, item.DiffuseColor))
                        return false;
                if (item.HasSpecularProperty)
                    if (!ChangeCombineSubPartSpecularColorByPartname(partname, item.Specolor))
                        return false;
                if (item.HasGlossMapScaleProperty)
                    if (!ChangeCombineSubPartSmoothnessByPartname(partname, item.GlossMapScale))
                        return false;
            }
            return true;
        }

        public bool ResetHairColorAndSmoothnessByCateName(string CateName)
        {
            // An unknown category becomes an empty part name, which matches no sub-part record
            // unless one has an empty name.
            return ResetHairColorAndSmoothnessByPartName(GetPartNameByCategory(CateName));
        }
        #endregion
    }
}
