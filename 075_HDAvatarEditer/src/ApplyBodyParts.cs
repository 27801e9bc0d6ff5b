/*
 * Builds a character's body-part meshes and replaces the old ones, then sets their skin and cloth
 * materials. Apply first works out which loaded parts differ from those the previous registered
 * instance applied (CheckDataForApply, RemoveUnusedParts). For each of those parts, ApplyMesh
 * picks a source mesh and adds modifier-shape, displacement-map and morph deltas on the CPU or
 * through compute shaders. It then skins the result with the character's bone matrices, caches
 * vertex snapshots in Owner.Data.CombineBodyPartDatas and assigns materials. Subparts flagged
 * isSupportSelfAdaption are first merged into one renderer with their blend shapes by
 * CombineSubSkin. Old part objects are destroyed only after the new meshes are attached, and the
 * instance registers itself with the character so the next call can compare against its
 * ApplyDatas.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using UnityEngine;
using MultiLoad;
using Mono.Data.Sqlite;
using CommonUtility; //公共的组件代码
using HDAvartarModule;
using _ResLoaderTask;
using LitJson;
namespace HDAvatarEditer
{
    /// <summary>
    /// An apply step of type BodyPart. When the character supports editing, it keeps the latest
    /// instance through UpdateApplyInst, and a later instance reads that instance's ApplyDatas to
    /// decide which part groups changed and must be rebuilt or removed.
    /// </summary>
    public class ApplyBodyParts : ApplyBase
    {
        /// <summary>
        /// When true, part objects whose data changed are taken out of ModelsInBody and destroyed,
        /// both in Apply and in the RemoveTargetApply overloads; when false, existing part objects
        /// are left on the role and the new ones are added beside them.
        /// </summary>
        private bool isCleanOldParts = false;
        /// <summary>
        /// When true, CheckDataForApply returns every current part instead of only changed ones.
        /// ApplyMesh then reuses an existing layer-0 skin, with vertex data restored from the
        /// CombineBodyPartDatas cache, instead of copying the loaded model's mesh.
        /// </summary>
        private bool isApplyAllVetex = false;

        /// <summary>
        /// Body-part data this instance last applied. Apply copies it from
        /// Owner.Data.BodyPartDatas.Datas and fills in SubPartsForCombine. Entries are read through
        /// .Value throughout, so each entry must hold a value or the access throws.
        /// </summary>
        public Nullable<LoadBodyPartResult>[] ApplyDatas = null;
        /// <summary>
        /// Model names of the parts ApplyMesh built successfully in the last Apply, in build order;
        /// the list is cleared when Apply starts.
        /// </summary>
        public List<string> ResNames = new List<string>();
        /// <summary>
        /// By default, replaced parts are cleaned and every part gets a freshly copied mesh; the
        /// character is handed to the base class.
        /// </summary>
        public ApplyBodyParts(CharacterBase C, bool bCleanOldParts = true, bool bApplyAllVertex = false) : base(C)
        {
            isCleanOldParts = bCleanOldParts;
            isApplyAllVetex = bApplyAllVertex;
        }

        public override ApplyType Type
        {
            get
            {
                return ApplyType.BodyPart;
            }
        }
        public override void RemoveApply()
        {
          
        }

        //给某个部件添加mesh
        protected bool ApplyMesh(CharacterBase C, string BodypartType, LoadBodyPartResult partResult, out RolePartObj newpart)
        {
            // Builds the final mesh for one body part and attaches it to the role. It returns
            // false only on the fresh-mesh path when the loaded model lacks a renderer or shared
            // mesh. The steps run in a fixed order: choose the source mesh, add modifier-shape
            // deltas, snapshot into the cache, add weighted dmap and morph deltas, skin by bone
            // matrices, then assign materials and extra blend shapes. orginmeshinfo collects the
            // snapshot written to CombineBodyPartDatas.
            CacheMeshInfo orginmeshinfo = new CacheMeshInfo();

            // newpart is the object handed back to the caller; newPart, differing only in case, is
            // the loaded part whose fields are copied into it near the end.
            newpart = new RolePartObj();
            RolePartObj newPart = partResult.part;
            // The loaded model is placed at its parent's origin before any renderer is copied from
            // it.
            newPart.model.transform.localPosition = Vector3.zero;
            SkinnedMeshRenderer skin = null;
            Mesh newMesh = null;

            //是否从原来模型中获取mesh， 
            //如果原始的裤子模型不为null,如果没有裤子模型，那么我们就根本没有办法查询物理模型信息，那么就是要走原有的代码
            //如果开启了多顶点，不使用原始的mesh，数据就从缓存中获取，因为在多顶点情况下，缓存的mesh是被修改过的
            GameObject OldObj = C.AvatarRole.GetSkinModelByType(BodypartType, 0);

            // bGetNewMesh ends up false only when the role already has a layer-0 skin model for
            // this part type and isApplyAllVetex is set. Every other combination, including a
            // missing old model, copies geometry from the loaded model instead.
            bool bGetNewMesh = false;
            if (OldObj != null)
            {
                if (isApplyAllVetex)
                {
                    if (OldObj != null)
                    {
                        bGetNewMesh = false;
                    }
                }
                else
                {
                    bGetNewMesh = true;
                }
            }
            else
            {
                bGetNewMesh = true;
            }
            // The fresh branch leaves skin pointing at a new renderer and newMesh at a private
            // copy of its shared mesh. The cached branch reuses the old renderer and its mesh.
            if (bGetNewMesh)
            {
                //使用原始的mesh------------------------------------------------------------

                List<LoadSubpartResult> subparts = partResult.SubPartsForCombine;

                //只有从flesh中加载的顶点才可以进行合并，那么要有一种判断，是不是从flesh中来的。
                SkinnedMeshRenderer originSkm = newPart.model.GetComponentInChildren<SkinnedMeshRenderer>();

                // With no renderer there is nothing to copy, so the part is skipped; Apply then
                // leaves it out of ResNames and the new-part list.
                if (originSkm == null)
                {
                    Debug.Log("the skinrender is null!");
                    return false;
                }

                if (originSkm.sharedMesh == null)
                {
                    Debug.Log("the skinrender.sharedMesh is null!");
                    GameObject targettest = GameObject.Instantiate(newPart.model);
                    targettest.name = "testhead";

                    return false;
                }

                // Merging happens only when at least one subpart both has a model and supports
                // self adaption; a null or empty list falls back to a plain renderer copy.
                bool isSupportSelfAdaption = false;

                if (subparts != null && subparts.Count > 0)
                {
                    isSupportSelfAdaption = subparts.Exists((s) => { return s.SubpartModel != null && s.isSupportSelfAdaption; });
                }
                else
                {
                    isSupportSelfAdaption = false;
                }

                if (isSupportSelfAdaption)
                {
                    // Only adaptive subparts are passed on; CombineSubSkin skips any of them
                    // without a model as well.
                    List<LoadSubpartResult> subpartsToCombine = subparts.
                        FindAll((s) => { return s.isSupportSelfAdaption; });

                        skin = CombineSubSkin(newPart.model, subpartsToCombine);
                 
                }
                else
                {
                    //不能适应多顶点用原始的mesh,那么就不会产生偏色，就不需要缓存mesh
                    skin = GameObject.Instantiate(originSkm);
                    // Instantiate appends "(Clone)" to names in Unity, so the original name is
                    // restored for later lookups by model name.
                    skin.name = originSkm.name;
                }

                // The shared mesh is duplicated so the edits below never touch the loaded asset.
                // The copy is assigned to the renderer only near the end, after skinning.
                newMesh = GameObject.Instantiate(skin.sharedMesh);

                #region 保存原始顶点mesh数据

                // These Orgin* fields hold the geometry exactly as loaded or combined, before
                // modifier shapes, relative bone weights, dmaps, morphs or bone skinning change
                // anything.
                orginmeshinfo.Name = BodypartType;
                orginmeshinfo.PartName = newPart.PartName;
                orginmeshinfo.SubpartName = newPart.GetPartName();

                List<Vector3> orginvertexes = new List<Vector3>();
                newMesh.GetVertices(orginvertexes);
                orginmeshinfo.SetOrginVertices(orginvertexes);
                List<Vector3> orginnormals = new List<Vector3>();
                newMesh.GetNormals(orginnormals);
                orginmeshinfo.SetOrginNormal(orginnormals);
                List<Vector4> orgintangents = new List<Vector4>();
                newMesh.GetTangents(orgintangents);
                orginmeshinfo.SetOrginTangents(orgintangents);

                orginmeshinfo.VertexCount = newMesh.vertexCount;
                // The bone weights are stored as their own array, so later assignments to
                // newMesh.boneWeights leave this record unchanged.
                orginmeshinfo.OrginBoneWeights = (new List<BoneWeight>(newMesh.boneWeights)).ToArray();

                // Bind poses and the model name are kept with the cache entry, next to the vertex
                // data they belong to.
                orginmeshinfo.SetBindPoses(newMesh.bindposes);
                orginmeshinfo.ModelName = newPart.model.name;

                // Null or unnamed bone slots are skipped, so BoneNames can be shorter than
                // skin.bones, and its positions need not match the bone indices in the weights.
                List<string> boneNames = new List<string>();
                Transform[] bones = skin.bones;

                foreach (var item in bones)
                {
                    if (item == null || string.IsNullOrEmpty(item.name))
                    {
                        continue;
                    }
                    else
                    {
                        boneNames.Add(item.name);
                    }
                }
                orginmeshinfo.BoneNames = boneNames.ToArray();
                #endregion
            }
            else
            {
                //使用缓存的mesh------------------------------

                //将skin 替换为物理部件的skin,并拿到骨骼自适应之前的缓存顶点数据
                skin = OldObj.GetComponentInChildren<SkinnedMeshRenderer>();

                // Cached branch: the existing layer-0 renderer is reused and its shared mesh is
                // changed in place. The cache must hold an entry for this part type, because its
                // value is read directly.
                orginmeshinfo = new CacheMeshInfo(this.Owner.Data.CombineBodyPartDatas.GetData(BodypartType).Value);

                //取是旧的mesh
                newMesh = skin.sharedMesh;
                //重新set顶点，取消布料的骨骼应用
                newMesh.vertices = orginmeshinfo.Vertices;
                newMesh.normals = orginmeshinfo.Normals;
                newMesh.tangents = orginmeshinfo.Tangents;
                skin.sharedMesh = newMesh;
                // Bone weights are written after the vertices because Unity requires boneWeights
                // to match the vertex count already on the mesh. The original, not the
                // relative-part, weights are restored here.
                newMesh.boneWeights = orginmeshinfo.OrginBoneWeights;

            }

            //---------------------------------------------------------------------------------
          
            List<DeltaVerticesInfo> verticesinfos = new List<DeltaVerticesInfo>();
            List<DeltaVerticesInfo> normalinfos = new List<DeltaVerticesInfo>();

            // Mesh.vertices and Mesh.normals return copies in Unity, so the deltas are added to
            // these arrays and written back afterwards.
            Vector3[] newvecteices = newMesh.vertices;
            Vector3[] newnormals = newMesh.normals;
      
            //根据modifiershape来修改mesh的数据------------------------------------------------
            if (partResult.MorphForModifierShape != null && partResult.MorphForModifierShape.Count > 0)
            {
                // Modifier-shape deltas are added at full strength, with no weight, and only when
                // an array's length equals the vertex count; mismatched arrays are passed over
                // silently. Example: vertex (0,1,0) with deltas (0,0.1,0) and (0,0.05,0) becomes
                // (0,1.15,0).
                foreach (var item in partResult.MorphForModifierShape)
                {
                    Vector3[] deltavertics = item.deltVerts;
                    Vector3[] deltanormals = item.deltNormals;
                    Vector3[] deltatangents = item.deltTangents;


                    //处理顶点
                    if (deltavertics != null && deltavertics.Length == newMesh.vertexCount)
                    {
                        int length = deltavertics.Length;
                        for (int i = 0; i < length; ++i)
                            newvecteices[i] += deltavertics[i];
                    }

                    if (deltanormals != null && deltanormals.Length == newMesh.vertexCount)
                    {
                        int length = deltanormals.Length;
                        for (int i = 0; i < length; ++i)
                            newnormals[i] += deltanormals[i];
                    }

                } 
                 
            }

            ////设置缓存的顶点参数
            newMesh.vertices = newvecteices;
            // Writing back makes the later reads of newMesh.vertices and normals, for the cache
            // snapshot and the dmap step, see the modifier-shape result.
            newMesh.normals = newnormals;
            //-----------------------------------------------------------------------------------

            //currentbodypart
            Nullable<LoadBodyPartResult> currentbodypart = Owner.Data.BodyPartDatas.Datas.ToList().Find((p) => {

                if (p.HasValue && p.Value.ReletiveInfo.HasValue)
                {
                    return p.Value.ReletiveInfo.Value.ReletivePartName.Equals(BodypartType, StringComparison.Ordinal);
                }
                return false;

            });


            if (currentbodypart.HasValue && currentbodypart.HasValue)
            {
                //如果联动属性不为空，那么我们需要用联动属性的bone 权重覆盖这个部件的bone权重
                {
                    // The linked part's weights replace this mesh's weights only when the counts
                    // match one to one. Otherwise a warning is logged and the mesh keeps its own
                    // weights.
                    if (newMesh.boneWeights.Length == currentbodypart.Value.ReletiveInfo.Value.BWeights.Count)
                    {
                        newMesh.boneWeights = currentbodypart.Value.ReletiveInfo.Value.BWeights.ToArray();
                    }
                    else
                    {
                        Debug.LogWarningFormat("the boneweight is not equal to currentbodyboneweight!!! currentbwcount: {0}  RealtiveBweightCount: {1}", newMesh.boneWeights.Length, currentbodypart.Value.ReletiveInfo.Value.BWeights.Count);
                    }
                }
            }



            // This second snapshot records the state after modifier shapes and relative bone
            // weights, but before dmaps, morphs and skinning. UpdateData stores it with the
            // original fields as the cache entry for this part type.
            List<Vector3> newvertices1 = new List<Vector3>();
            newMesh.GetVertices(newvertices1);

            orginmeshinfo.SetVertices(newvertices1);

            List<Vector3> newnormals1 = new List<Vector3>();
            newMesh.GetNormals(newnormals1);
            orginmeshinfo.SetNormal(newnormals1);

            List<Vector4> tangents1 = new List<Vector4>();
            newMesh.GetTangents(tangents1);
            orginmeshinfo.SetTangents(tangents1);
            orginmeshinfo.BoneWeights = newMesh.boneWeights;

            //保存原始状态的顶点数据
            this.Owner.Data.CombineBodyPartDatas.UpdateData(orginmeshinfo);
           
            // ModifierCount is the vertex count that every dmap and morph delta array must equal
            // to be used.
            int ModifierCount = newMesh.vertexCount;

            //add BS DMAP
            foreach (Nullable<DMapLoadResult> dmap in C.Data.CombineDmapDatas.Datas)
            {
                // Each dmap with a value contributes vertex deltas weighted by dmap.Value.Value
                // when its per-part entry exists and has exactly ModifierCount vertices.
                if (!dmap.HasValue)
                {
                    continue;
                }
                // Vertex info is looked up by part type and the loaded model's name; a dmap
                // without data for this pair adds nothing.
                Nullable<DmapVerticesInfo> info = dmap.Value.GetVerticesInfoByName(BodypartType, newPart.model.name);

                if (!info.HasValue)
                {
                    continue;
                }

                //某部件的顶点属性
                Vector3[] deltaVertices = info.Value.vertices;

                // The deltas are copied into a new array, so the weighted entry does not share
                // storage with the dmap data.
                if (deltaVertices != null && deltaVertices.Length > 0 && ModifierCount == deltaVertices.Length)
                {
                    List<Vector3> deltavec = new List<Vector3>();
                    deltavec.AddRange(deltaVertices);

                    verticesinfos.Add(
                        new DeltaVerticesInfo()
                        {
                            DeltaVecs = deltavec.ToArray(),
                            persentage = dmap.Value.Value
                        }
                        );
                }

                //某部件的法线属性
                Vector3[] deltaNormals = info.Value.normals;

                if (deltaNormals != null && deltaNormals.Length > 0 && ModifierCount == deltaNormals.Length)
                {
                    List<Vector3> deltaNormals1 = new List<Vector3>();
                    deltaNormals1.AddRange(deltaNormals);
                    // normalinfos.Count + 1 == verticesinfos.Count holds only when this dmap's
                    // vertex entry was added in the same pass, which keeps the two lists paired
                    // index for index. Example: after two pairs both counts are 2; this dmap's
                    // vertex entry makes 3, and 2 + 1 == 3 lets its normals in.
                    if (normalinfos.Count + 1 != verticesinfos.Count || deltaNormals1.Count != skin.sharedMesh.vertexCount)
                    {
                        continue;
                    }
                    normalinfos.Add(
                        new DeltaVerticesInfo()
                        {
                            DeltaVecs = deltaNormals1.ToArray(),
                            persentage = dmap.Value.Value
                        }
                        );
                }

            }

            // Morph deltas apply only to part types whose role descriptor sets isAcceptMorph; a
            // type without a descriptor gets none.
            Nullable<RolePartDescriptor> basicpartdes = C.AvatarRole.GetPartDescriptor(BodypartType);

            if (basicpartdes.HasValue && basicpartdes.HasValue)
            {
                //负责适配骨骼的bs
                bool isAcceptMorph = (basicpartdes.Value.isAcceptMorph);

                if (isAcceptMorph)
                {
                    foreach (var blendshape in C.Data.CombineMorphdatas.Datas)
                    {
                        // A morph is used when it has a value and its vertex deltas number exactly
                        // ModifierCount. Its normal deltas are added without a length check of
                        // their own. Both entries share MorphValue as the weight.
                        if (blendshape.HasValue && blendshape.Value.BSInfo.deltVerts != null
                          && ModifierCount == blendshape.Value.BSInfo.deltVerts.Length)
                        {
                            List<Vector3> deltavec = new List<Vector3>();
                            deltavec.AddRange(blendshape.Value.BSInfo.deltVerts);

                            List<Vector3> deltavec1 = new List<Vector3>();
                            deltavec1.AddRange(blendshape.Value.BSInfo.deltNormals);

                            verticesinfos.Add(
                                new DeltaVerticesInfo()
                                {
                                    persentage = blendshape.Value.MorphValue,
                                    DeltaVecs = deltavec.ToArray()
                                }
                                );

                            normalinfos.Add(
                               new DeltaVerticesInfo()
                               {
                                   DeltaVecs = deltavec1.ToArray(),
                                   persentage = blendshape.Value.MorphValue
                               }
                               );
                        }
                        else
                        {
                            // A morph that fails the test is logged by name, or with an empty name
                            // when it has no value, and skipped.
                            Debug.LogWarningFormat("[ApplyMesh] morph 条件不符合 {0} ", blendshape.HasValue ? blendshape.Value.Name : string.Empty);
                            continue;
                        }
                    }

                }
            }

            // From here on, the geometry comes from newMesh, which holds the modifier-shape
            // result.
            Vector3[] vertices = newMesh.vertices;
            Vector3[] normals = newMesh.normals;
            Vector3[] finalveretexes = null;
            Vector3[] finalnormals = null;

            // GlobalConfig.isEnableComputeShader picks the compute-shader path for the delta sums
            // and, further down, for skinning. Both paths return the input array unchanged when
            // their delta list is empty.
            if (GlobalConfig.isEnableComputeShader)
            {
                CaculateMeshDeltaVerticesData_GPU(vertices, verticesinfos, out finalveretexes);
                CaculateMeshNormals_GPU(normals, normalinfos, out finalnormals);
            }
            else
            {
                CaculateMeshDeltaVerticesData_CPU(vertices, verticesinfos, out finalveretexes);
                CaculateMeshNormals_CPU(normals, normalinfos, out finalnormals);
            }

            //同时加入多个身体部件，可能造成的问题
            newpart.model = skin.gameObject;
            // newpart's model is the renderer's object, which on the fresh path is the copy or the
            // combined renderer, not the loaded model.
            newpart.PartName = newPart.PartName;
            newpart.layer = newPart.layer;
            newpart.pType = newPart.pType;
            newpart.SubPartName = newPart.SubPartName;
            // This flag decides which bind-pose set CaculateAllBonesMatrixes uses in the skinning
            // step below.
            newpart.isinflueceByModelBone = IsInflueceByModelBone(newpart.PartName);
            // Registering the part, setting bind poses and attaching bones happens before
            // skinning, because skinning reads skin.bones and the bone weights as they stand after
            // these calls.
            C.AvatarRole.AddSkinPartToRole(newpart);
            C.AvatarRole.SetMeshBindPose(newMesh, skin.bones);
            C.AvatarRole.AttachBones(skin);
            // Skinning bakes the bone transforms into the vertex positions themselves; the normals
            // keep the result of the delta step and are not transformed by bones.
            BoneWeight[] bws = newMesh.boneWeights;

            if (GlobalConfig.isEnableComputeShader)
            {
                CaculateMeshByBone_GPU(Matrix4x4.identity, skin.bones, finalveretexes, bws, newpart.isinflueceByModelBone, out finalveretexes);
            }
            else
            {
                CaculateMeshByBone_CPU(Matrix4x4.identity, skin.bones, finalveretexes, bws, newpart.isinflueceByModelBone, out finalveretexes);
            }

          
            // Vertices and normals are written before the mesh goes back to the renderer. On the
            // fresh path the renderer still held the source mesh until this assignment.
            newMesh.vertices = finalveretexes;
            newMesh.normals = finalnormals;
            
            skin.sharedMesh = (newMesh);

            //加上材质和贴图
            ApplyMaterials(C.CharacterStyle, skin.gameObject, BodypartType, partResult.partguid);

            List<BlendShapeData> dataDatas;
            // Extra blend shapes registered on the owner for this part type are added once the
            // renderer has its final mesh.
            if (Owner.ExtraBSInfos.TryGetValue(BodypartType, out dataDatas))
            {
                this.Owner.AddBlendShapeToRole(BodypartType, dataDatas);
            }
            return true;
        }

        /// <summary>
        /// PartName is not read. The result is false whenever the owner has shoe bone data, and
        /// true otherwise, including when Owner or Owner.Data is null.
        /// </summary>
        bool IsInflueceByModelBone(string PartName)
        {
            if (Owner != null && Owner.Data != null && Owner.Data.ShoesBoneDatas != null)
            {
                return false;
            }

            return true;

        }

        /// <summary>
        /// Looks up each bone's BoneInfo by name on the owner's role and returns an array indexed
        /// like bones. A bone without info leaves the default BoneInfo in its slot and is only
        /// logged.
        /// </summary>
        private BoneInfo[] GetBoneMatrixs(Transform[] bones)
        {
            {
                int BoneCount = bones.Length;
                var bonesMatrixinfos = new BoneInfo[BoneCount];

                for (int i = 0; i < BoneCount; i++)
                {
                    string boneName = bones[i].name;
                    Nullable<BoneInfo> info = Owner.AvatarRole.QueryBoneInfo(boneName);
                    if (!info.HasValue || !info.HasValue)
                    {
                        Debug.Log("The Boneinfo is Empty!!");
                    }
                    else
                        bonesMatrixinfos[i] = info.Value;
                }
                return bonesMatrixinfos;
            }
        }

        //顶点数据的形变
        void CaculateMeshDeltaVerticesData_CPU(Vector3[] oldvertexes, List<DeltaVerticesInfo> deltavecs, out Vector3[] finalveretexes)
        {
            // Returns the input array itself when there are no deltas. Otherwise it returns a copy
            // with each entry's DeltaVecs scaled by persentage and added in list order. Example:
            // vertex (0,1,0) with (0,0.2,0) at 0.5 and (1,0,0) at 0.1 gives (0.1,1.1,0).
            if (deltavecs == null || deltavecs.Count == 0)
            {
                finalveretexes = oldvertexes;
            }
            else
            {
                finalveretexes = new Vector3[oldvertexes.Length];

                for (int i = 0; i < finalveretexes.Length; i++)
                {
                    finalveretexes[i] = oldvertexes[i];
                }

                //依次应用dmap 数据
                foreach (DeltaVerticesInfo item in deltavecs)
                {
                    // An entry whose length differs from the vertex count is logged and skipped,
                    // while the others still apply.
                    if (item.DeltaVecs.Length != finalveretexes.Length)
                    {
                        Debug.LogWarning("顶点不一致！：原始顶点：" + finalveretexes.Length + "差值顶点：" + item.DeltaVecs.Length);
                    }
                    else
                    {
                        for (int i = 0; i < finalveretexes.Length; i++)
                        {
                            finalveretexes[i] += item.DeltaVecs[i] * item.persentage;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Computes the same weighted sum as the CPU version with the CalculateVertexWithDmap
        /// kernel, in batches of at most 25 delta arrays. Each batch packs its arrays end to end
        /// and uploads the running result. It dispatches the kernel and reads the output back, so
        /// the next batch builds on the previous one.
        /// </summary>
        void CaculateMeshDeltaVerticesData_GPU(Vector3[] oldvertexes, List<DeltaVerticesInfo> deltavecs, out Vector3[] finalveretexes)
        {
            if (deltavecs == null || deltavecs.Count == 0)
            {
                finalveretexes = oldvertexes;
            }
            else
            {
                // The compute shader is loaded from Resources by path; it must exist there for
                // this path to run.
                ComputeShader CaculateShader = Resources.Load<ComputeShader>("HDAvatarPlugin/ComputerShader/CalculateVertexWithDmap");
                finalveretexes = new Vector3[oldvertexes.Length];

                //这里控制每次传进去几个差值顶点进入computer shader   最好样本成2的次方
                int persentlengthCout = 25;
                // Example: 60 delta arrays give realPersentLength 25 and loopCount (60 - 1) / 25 +
                // 1 = 3, with batches of 25, 25 and 10. Seven arrays give a single batch of 7.
                int realPersentLength = deltavecs.Count > persentlengthCout ? persentlengthCout : deltavecs.Count;
                int loopCount = (deltavecs.Count - 1) / realPersentLength + 1;
                int indeltavercout = deltavecs.Count;
                // The packing buffer has vertexCount slots per array in a full batch. Each
                // DeltaVecs must have exactly the vertex count, as both this size and the offset j
                // * Length assume it; ApplyMesh only adds vertex entries of that length.
                int bufSizeVer = oldvertexes.Length * realPersentLength;

                Vector3[] AddedVertex = new Vector3[bufSizeVer];  //差值顶点们
                Vector3[] finalvertics = new Vector3[oldvertexes.Length];
                // finalvertics carries the running sum between batches, starting from the
                // unmodified vertices.
                oldvertexes.CopyTo(finalvertics, 0);

                // A stride of 12 bytes is one Vector3 of three floats.
                ComputeBuffer OldVertexBuffer = new ComputeBuffer(oldvertexes.Length, 12); //原始顶点们
                ComputeBuffer FinalVertexBuffer = new ComputeBuffer(oldvertexes.Length, 12);

                ComputeBuffer AddedDeltaVecBuffer = new ComputeBuffer(AddedVertex.Length, 12);
                // This buffer is sized for every array, though each batch uploads only its own
                // weights.
                ComputeBuffer AddedPersentageBuff = new ComputeBuffer(deltavecs.Count, sizeof(float));

                try
                {
                    int CSMain = CaculateShader.FindKernel("CSMain");
                    for (int i = 0; i < loopCount; i++)
                    {
                        // On the last pass realPersentLength shrinks to what is left, for example
                        // 10 of 60, and indeltavercout reaches 0.
                        realPersentLength = indeltavercout > realPersentLength ? realPersentLength : indeltavercout;
                        indeltavercout -= realPersentLength;
                        // Clearing leaves zeros in the slots that a smaller last batch does not
                        // fill.
                        Array.Clear(AddedVertex, 0, AddedVertex.Length);

                        float[] persentages = new float[realPersentLength];
                        for (int j = 0; j < realPersentLength; j++)
                        {
                            // The stride of realIndex is the fixed batch size 25. With fewer than
                            // 25 arrays there is only one pass, so i stays 0.
                            int realIndex = i * persentlengthCout + j;
                            int arrayindex = j * deltavecs[realIndex].DeltaVecs.Length;
                            Array.Copy(deltavecs[realIndex].DeltaVecs, 0, AddedVertex, arrayindex, deltavecs[realIndex].DeltaVecs.Length);
                            persentages[j] = deltavecs[realIndex].persentage;
                        }

                        OldVertexBuffer.SetData(finalvertics); //初始化原始顶点buffer

                        AddedDeltaVecBuffer.SetData(AddedVertex);
                        AddedPersentageBuff.SetData(persentages.ToArray());

                        // The kernel gets the number of arrays in this batch and the vertex count
                        // for bounds.
                        CaculateShader.SetInt("AddedVertexCount", realPersentLength);
                        CaculateShader.SetInt("CaclulateVertexCount", oldvertexes.Length);

                        // The number of Y groups grows with the vertex count: 5000 vertices give
                        // 5000 / 4096 + 1 = 2, and 100 give 1.
                        int vertexinvoicecout = finalveretexes.Length / 4096 + 1;

                        CaculateShader.SetBuffer(CSMain, "OldVertexbuffer", OldVertexBuffer);
                        CaculateShader.SetBuffer(CSMain, "AddedDeltaVecsBuffer", AddedDeltaVecBuffer);
                        CaculateShader.SetBuffer(CSMain, "FinalVertexBuffer", FinalVertexBuffer);
                        CaculateShader.SetBuffer(CSMain, "AddedVecsPersentageBuff", AddedPersentageBuff);//差值顶点贡献大小

                        CaculateShader.Dispatch(CSMain, 16, vertexinvoicecout, 1);
                        FinalVertexBuffer.GetData(finalveretexes);

                        // The batch output becomes the input of the next batch.
                        Array.Copy(finalveretexes, finalvertics, finalveretexes.Length);
                    }

                }
                catch (Exception e)
                {
                    // Any failure returns the untouched input array. The finally block releases
                    // all four buffers on every path, since ComputeBuffers keep GPU memory until
                    // Release.
                    Debug.Log(e.Message);
                    finalveretexes = oldvertexes;
                }
                finally
                {
                    OldVertexBuffer.Release();
                    FinalVertexBuffer.Release();
                    AddedDeltaVecBuffer.Release();
                    AddedPersentageBuff.Release();
                }

            }
        }

        //法线的形变
        void CaculateMeshNormals_CPU(Vector3[] originnormals, List<DeltaVerticesInfo> deltanormals, out Vector3[] newnormals)
        {
            // Adds weighted normal deltas the same way as for vertices, then normalizes every
            // result. Each DeltaVecs must be at least as long as the normal array, or indexing
            // throws. Example: (0,1,0) plus (1,0,0) at weight 1 is (1,1,0), normalized to about
            // (0.707,0.707,0).
            if (deltanormals == null || deltanormals.Count == 0)
            {
                newnormals = originnormals;
            }
            else
            {
                newnormals = new Vector3[originnormals.Length];

                for (int i = 0; i < newnormals.Length; i++)
                {
                    newnormals[i] = originnormals[i];
                }

                //依次应用dmap 数据
                foreach (DeltaVerticesInfo item in deltanormals)
                {
                    for (int i = 0; i < newnormals.Length; i++)
                    {
                        newnormals[i] += item.DeltaVecs[i] * item.persentage;
                    }
                }

                for (int i = 0; i < newnormals.Length; i++)
                {
                    newnormals[i] = newnormals[i].normalized;
                }
            }
        }

        /// <summary>
        /// Batches the normal deltas like CaculateMeshDeltaVerticesData_GPU, using the
        /// CaculateNormal kernel. The running result is uploaded into FinalNormalBuff itself, so
        /// the kernel reads and writes that one buffer.
        /// </summary>
        void CaculateMeshNormals_GPU(Vector3[] originnormals, List<DeltaVerticesInfo> deltavecs, out Vector3[] newnormals)
        {
            if (deltavecs == null || deltavecs.Count == 0)
            {
                newnormals = originnormals;
            }
            else
            {
                newnormals = new Vector3[originnormals.Length];
                ComputeShader CaculateShader = Resources.Load<ComputeShader>("HDAvatarPlugin/ComputerShader/CaculateNormal");

                int CSMain = CaculateShader.FindKernel("CSMain");
                //每次进入计算gpu几个顶点，最好是2 的 N 次幂
                int persentlengthCout = 25;
                int realPersentLength = deltavecs.Count > persentlengthCout ? persentlengthCout : deltavecs.Count;
                int loopCount = 0;
                // The batch count is computed as in the vertex version: 30 arrays give (30 - 1) /
                // 25 + 1 = 2 passes, of 25 and 5.
                loopCount = (deltavecs.Count - 1) / realPersentLength + 1;

                int indeltavercout = deltavecs.Count;
                int bufSizeNor = originnormals.Length * realPersentLength;
                Vector3[] AddedNormalArray = new Vector3[bufSizeNor];

                Vector3[] finalNormals = new Vector3[originnormals.Length]; //先计算改变后的顶点
                // finalNormals now refers to the caller's originnormals array. Each batch result
                // is copied back into that array, and the next batch starts from it.
                finalNormals = originnormals;

                ComputeBuffer AddedNormalVecBuff = new ComputeBuffer(AddedNormalArray.Length, 12); //差值顶点
                ComputeBuffer FinalNormalBuff = new ComputeBuffer(originnormals.Length, 12);
                ComputeBuffer AddNormalPersentage = new ComputeBuffer(deltavecs.Count, sizeof(float)); //差值顶点贡献大小

                try
                {
                    for (int i = 0; i < loopCount; i++)
                    {
                        realPersentLength = indeltavercout > realPersentLength ? realPersentLength : indeltavercout;
                        indeltavercout -= realPersentLength;
                        Array.Clear(AddedNormalArray, 0, AddedNormalArray.Length);

                        float[] paresenatages = new float[realPersentLength];

                        for (int j = 0; j < realPersentLength; j++)
                        {
                            int realIndex = i * persentlengthCout + j;

                            int arrayindex = j * deltavecs[realIndex].DeltaVecs.Length;
                            Array.Copy(deltavecs[realIndex].DeltaVecs, 0, AddedNormalArray, arrayindex, deltavecs[realIndex].DeltaVecs.Length);
                            paresenatages[j] = deltavecs[realIndex].persentage;
                        }

                        // Each pass seeds the in-out buffer with the current running normals
                        // before adding its batch.
                        FinalNormalBuff.SetData(finalNormals); //初始化原始顶点buffer

                        AddNormalPersentage.SetData(paresenatages.ToArray());
                        AddedNormalVecBuff.SetData(AddedNormalArray);

                        CaculateShader.SetInt("CaclulateVertexCount", originnormals.Length);
                        CaculateShader.SetInt("AddNormalCount", realPersentLength);

                        CaculateShader.SetBuffer(CSMain, "AddedNormalVecsBuff", AddedNormalVecBuff);
                        CaculateShader.SetBuffer(CSMain, "FinalNormalBuff", FinalNormalBuff);
                        CaculateShader.SetBuffer(CSMain, "AddNorPerstage", AddNormalPersentage);

                        int vertexinvoicecout = newnormals.Length / 4096 + 1;
                        CaculateShader.Dispatch(CSMain, 16, vertexinvoicecout, 1);
                        // The read-back goes into newnormals, and the copy below carries it
                        // forward for the next pass.
                        FinalNormalBuff.GetData(newnormals);
                        Array.Copy(newnormals, finalNormals, newnormals.Length);
                    }
                }
                catch (Exception e)
                {
                    // On failure the method returns originnormals and logs the message; the
                    // finally block still releases the three buffers.
                    newnormals = originnormals;
                    Debug.Log(e.Message);
                }

                finally
                {
                    AddedNormalVecBuff.Release();
                    FinalNormalBuff.Release();
                    AddNormalPersentage.Release();
                }


            }
        }

        //骨骼的形变
        void CaculateMeshByBone_CPU(Matrix4x4 MeshWorldToLocalM, Transform[] bones, Vector3[] originVertices, BoneWeight[] MeshBoneWeights, bool isUseAnimPose, out Vector3[] NewVertexes)
        {
            // Builds one matrix per bone with CaculateAllBonesMatrixes, then
            // VertexProcessHelper.SkinVertex blends each vertex by its four bone weights into
            // NewVertexes.
            NewVertexes = new Vector3[originVertices.Length];

            List<Matrix4x4> BonesMatrixs;
            CaculateAllBonesMatrixes(bones, isUseAnimPose, out BonesMatrixs);

            VertexProcessHelper.SkinVertex(originVertices, MeshBoneWeights, BonesMatrixs.ToArray(), ref NewVertexes);
        }

        void CaculateMeshByBone_GPU(Matrix4x4 MeshWorldToLocalM, Transform[] bones, Vector3[] originVertices, BoneWeight[] MeshBoneWeights, bool isUseAnimPose, out Vector3[] NewVertexes)
        {
			// Does the same skinning with the CaculateFinalVertex kernel. The output array is
			// allocated here and filled from the GPU buffer.
			NewVertexes = new Vector3[originVertices.Length];
			List<Matrix4x4> BonesMatrixs;
			CaculateAllBonesMatrixes(bones, isUseAnimPose, out BonesMatrixs);

			ComputeShader CaculateShader = Resources.Load<ComputeShader>("HDAvatarPlugin/ComputerShader/CaculateFinalVertex");
			int CSMain = CaculateShader.FindKernel("CSMain");    //匹配的gpu方法必须加前缀

			// The mesh matrix is appended after the bone matrices, and its index Count - 1 is
			// passed as MeshmatrixIndex so the kernel can find it.
			BonesMatrixs.Add(MeshWorldToLocalM);
			// A stride of 64 bytes is one Matrix4x4 of 16 floats, and 32 bytes is one BoneWeight
			// of four ints and four floats.
			ComputeBuffer BoneMatrixbuffer = new ComputeBuffer(BonesMatrixs.Count, 16 * 4);
			ComputeBuffer OldBindPosBuffer = new ComputeBuffer(originVertices.Length, 16 + 16);
			ComputeBuffer OldVertexbuffer = new ComputeBuffer(originVertices.Length, 12);
			ComputeBuffer FinalVertexBuffer = new ComputeBuffer(originVertices.Length, 12);

			OldVertexbuffer.SetData(originVertices);
			BoneMatrixbuffer.SetData(BonesMatrixs);
			OldBindPosBuffer.SetData(MeshBoneWeights);

            CaculateShader.SetBuffer(CSMain, "OldVertexbuffer", OldVertexbuffer);
            CaculateShader.SetBuffer(CSMain, "FinalVertexBuffer", FinalVertexBuffer);
            CaculateShader.SetBuffer(CSMain, "BoneMatrixBuffer", BoneMatrixbuffer);
            CaculateShader.SetBuffer(CSMain, "OldBindPosBuffer", OldBindPosBuffer);
            CaculateShader.SetInt("MeshmatrixIndex", BonesMatrixs.Count-1);

			// Group count along Y as in the delta kernels: vertexCount / 4096 + 1.
			int VertexDispatchCount = originVertices.Length / 4096 + 1;

            CaculateShader.Dispatch(CSMain, 16, VertexDispatchCount, 1);
            FinalVertexBuffer.GetData(NewVertexes);

            // All four buffers are released after the read-back; no try block guards this path.
            OldVertexbuffer.Release();
            FinalVertexBuffer.Release();
            BoneMatrixbuffer.Release();
            OldBindPosBuffer.Release();
        }

        #region 多部件同时加载相关


        /// <summary>
        /// Two null lists count as equal, and one null list as different. Otherwise the counts must
        /// match, and every new subpart must find an old one with the same SubpartModel name, so
        /// models must be non-null here.
        /// </summary>
        bool CheckTheSameSubparts(List<LoadSubpartResult> oldSuparts, List<LoadSubpartResult> NewSuparts)
        {
            bool isThesame = false;

            if (NewSuparts == null && oldSuparts == null)
            {
                isThesame = true;
            }
            else if (NewSuparts != null && oldSuparts != null)
            {
                if (NewSuparts.Count != oldSuparts.Count)
                {
                    isThesame = false;
                }
                else
                {
                    var ss = NewSuparts.FindAll((spart) => { return oldSuparts.Exists((sp) => { return sp.SubpartModel.name == spart.SubpartModel.name; }); });

                    if (ss == null || ss.Count != NewSuparts.Count)
                    {
                        isThesame = false;
                    }
                    else
                    {
                        isThesame = true;
                    }
                }
            }
            else
            {
                isThesame = false;
            }

            return isThesame;
        }

        /// <summary>
        /// Two missing infos are equal and one missing is different. When both exist, only
        /// ReletivePartName is compared.
        /// </summary>
        bool CheckTheSameRelativeInfo(Nullable<ReletiveModifierInfo> OldReletiveInfo, Nullable<ReletiveModifierInfo> NewReletiveInfo)
        {
            bool isThesame = false;
            if (!OldReletiveInfo.HasValue && !NewReletiveInfo.HasValue)
            {
                isThesame = true;
            }
            else if (NewReletiveInfo.HasValue && OldReletiveInfo.HasValue)
            {
                if (NewReletiveInfo.Value.ReletivePartName != OldReletiveInfo.Value.ReletivePartName)
                {
                    isThesame = false;
                }
                else
                {
                    isThesame = true;
                }
            }
            else
            {
                isThesame = false;
            }
            return isThesame;
        }

        /// <summary>
        /// Decides whether one part name's old and new entry lists describe the same content. It
        /// requires equal counts, every new partguid among the old ones, equal relative part names
        /// and the same self-adapting subparts. A null list on either side counts as different.
        /// </summary>
        bool CheckIsTheSameParts(List<Nullable<LoadBodyPartResult>> oldparts, List<Nullable<LoadBodyPartResult>> Newparts)
        {
            if (oldparts == null || Newparts == null)
            {
                Debug.LogFormat("传入的两数组为空，返回false");
                return false;
            }
            else
            {
                bool isThesame = true;
                if (oldparts.Count != Newparts.Count)
                {
                    isThesame = false;
                }
                else
                {
                    foreach (var NewPart in Newparts)
                    {
                        if (!oldparts.Exists((b) => { return b.Value.partguid.Equals(NewPart.Value.partguid, StringComparison.Ordinal); }))
                        {
                            isThesame = false;
                            break;
                        }
                        else
                        {
                            Nullable<LoadBodyPartResult> oldpartinfo = oldparts.Find((lp) => { return lp.Value.partguid.Equals(NewPart.Value.partguid, StringComparison.Ordinal); });

                            // The new side's subparts are read fresh from the owner; the old
                            // side's come from the SubPartsForCombine stored when it was applied.
                            List<LoadSubpartResult> currentsubparts = Owner.GetSubpartinfo(NewPart.Value.part.PartName);

                            List<LoadSubpartResult> currentsubpartsForCombine = oldpartinfo.Value.SubPartsForCombine;

                            // Only self-adapting subparts are compared, because only those change
                            // the combined mesh.
                            List<LoadSubpartResult> subparts1 = currentsubparts == null ? null : currentsubparts.FindAll((s) => { return s.isSupportSelfAdaption; });
                            List<LoadSubpartResult> subparts2 = currentsubpartsForCombine == null ? null : currentsubpartsForCombine.FindAll((s) => { return s.isSupportSelfAdaption; });

                            bool istheSameRelativeInfo = CheckTheSameRelativeInfo(NewPart.Value.ReletiveInfo, oldpartinfo.Value.ReletiveInfo);

                            if (!istheSameRelativeInfo || !CheckTheSameSubparts(subparts2, subparts1))
                            {
                                isThesame = false;
                                break;
                            }
                        }
                    }
                }

                return isThesame;
            }
        }

        //需要使用someparts的部件不做remove处理
        void RemoveUnusedParts(CharacterBase C, Nullable<LoadBodyPartResult>[] FinalParts, out List<GameObject> PartsToDestory)
        {
            // Old parts come from the registered instance's ApplyDatas or, when none is
            // registered, from the character's data. Each old part-name group that is missing from
            // FinalParts, has a different count or fails CheckIsTheSameParts is marked. The
            // GameObjects are returned, not destroyed.
            IApply appliedparts = C.GetApplyInst(Type);
            ApplyBodyParts oldBodyparts = appliedparts == null ? null : (appliedparts as ApplyBodyParts);
            List<Nullable<LoadBodyPartResult>> OldParts = new List<Nullable<LoadBodyPartResult>>(
                oldBodyparts == null ?
                C.Data.BodyPartDatas.Datas :
                oldBodyparts.ApplyDatas);

            List<Nullable<LoadBodyPartResult>> NewParts = new List<Nullable<LoadBodyPartResult>>(FinalParts);

            PartsToDestory = new List<GameObject>();

            Dictionary<string, List<Nullable<LoadBodyPartResult>>> PartsToRemove = new Dictionary<string, List<Nullable<LoadBodyPartResult>>>();

            // Both sides are grouped by part name, so comparison happens per group, not per entry.
            Dictionary<string, List<Nullable<LoadBodyPartResult>>> NewPartsInfo = GetPartInfoByPartName(NewParts);

            Dictionary<string, List<Nullable<LoadBodyPartResult>>> OldPartsInfo = GetPartInfoByPartName(OldParts);

            // Example: old {Hair: 1, Top: 2} against new {Top: 1} marks Hair as missing and Top
            // for its changed count.
            foreach (var oldPart in OldPartsInfo)
            {
                if (NewPartsInfo.ContainsKey(oldPart.Key) && NewPartsInfo[oldPart.Key] != null)
                {
                    //判断 parts 数量
                    if (NewPartsInfo[oldPart.Key].Count != oldPart.Value.Count)
                    {
                        PartsToRemove.Add(oldPart.Key, oldPart.Value);
                        continue;
                    }
                    else
                    {
                        //判断 part 的guid
                        if (!CheckIsTheSameParts(oldPart.Value, NewPartsInfo[oldPart.Key]))
                        {
                            PartsToRemove.Add(oldPart.Key, oldPart.Value);
                        }
                    }
                }
                else
                {
                    PartsToRemove.Add(oldPart.Key, oldPart.Value);
                }
            }

            //真正移除part
            if (isCleanOldParts)
            {
                // Only with isCleanOldParts are marked models taken off the role. Otherwise
                // PartsToDestory stays empty and nothing is removed.
                foreach (var PartToRemove in PartsToRemove)
                {
                    if (string.IsNullOrEmpty(PartToRemove.Key) || PartToRemove.Value == null)
                    {
                        continue;
                    }
                    else
                    {
                        //根据prName获取旧模型
                        List<GameObject> oldmodels = C.AvatarRole.GetModelByPartName(PartToRemove.Key);

                        // A marked name that has no models on the role is logged and skipped.
                        if (oldmodels == null || oldmodels.Count == 0)
                        {
                            Debug.LogFormat("没有找到可以删除的部件，部件的partname 为：{0}", PartToRemove.Key);
                            continue;
                        }
                        else
                        {
                            // Entries leave ModelsInBody here, while the objects themselves are
                            // destroyed by Apply after the new meshes exist.
                            C.AvatarRole.ModelsInBody.RemoveAll((m) => { return m.PartName == PartToRemove.Key; });
                            PartsToDestory.AddRange(oldmodels);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each given part that has a value, and only when isCleanOldParts is set, destroys the
        /// role's layer-0 skin model of that part name and drops the matching layer-0 entries from
        /// ModelsInBody. DestroyImmediate removes the object within this call, not at the end of
        /// the frame.
        /// </summary>
        void RemoveUnusedByParts(CharacterBase C, Nullable<LoadBodyPartResult>[] FinalParts)
        {
            if (FinalParts == null || FinalParts.Length == 0)
            {
                Debug.LogFormat("FinalParts is null!!");
            }
            else
            {
                foreach (var Part in FinalParts)
                {
                    if (isCleanOldParts)
                    {
                        if (Part.HasValue && Part.HasValue)
                        {
                            string partname = Part.Value.part.PartName;

                            GameObject skin1 = C.AvatarRole.GetSkinModelByType(partname, 0);
                            if (skin1 != null)
                            {
                                GameObject.DestroyImmediate(skin1);
                                C.AvatarRole.ModelsInBody.RemoveAll((part) => { return part.PartName == partname && part.layer == 0; });
                            }
                        }
                    }
                }
            }
        }


        //是不是有部件相同
        public Dictionary<string, List<Nullable<LoadBodyPartResult>>> GetPartInfoByPartName(List<Nullable<LoadBodyPartResult>> partinfos)
        {
            // Groups entries by part.PartName, keeping input order inside each group; a null input
            // returns null. Every entry must have a value. Example: [Top a, Hair b, Top c] gives
            // Top → [a, c] and Hair → [b].
            if (partinfos == null)
                return null;

            var parts = new Dictionary<string, List<Nullable<LoadBodyPartResult>>>();

            partinfos.ForEach((p) =>
            {
                if (!parts.ContainsKey(p.Value.part.PartName))
                {
                    List<Nullable<LoadBodyPartResult>> parts1 = new List<Nullable<LoadBodyPartResult>>();
                    parts1.Add(p);
                    parts.Add(p.Value.part.PartName, parts1);
                }
                else
                {
                    parts[p.Value.part.PartName].Add(new Nullable<LoadBodyPartResult>(p.Value));
                }
            });

            return parts;
        }

        //检查apply数据，如果原已经存在的，则不用apply
        public Nullable<LoadBodyPartResult>[] CheckDataForApply(CharacterBase C)
        {
            // Returns the parts that need building. These are all current parts when no instance
            // is registered or isApplyAllVetex is set. Otherwise they are only the part-name
            // groups that are new, had an empty old group, changed count or fail
            // CheckIsTheSameParts. Unchanged groups are left out, so their existing models stay on
            // the role.
            var FinalPartsList = new List<Nullable<LoadBodyPartResult>>();
            //获取CharacterBase其应用实例
            IApply appliedparts = C.GetApplyInst(Type);
            ApplyBodyParts applybodyparts = appliedparts == null ? null : (appliedparts as ApplyBodyParts);

            //全量apply的话，直接使用characterbase中的分装数据
            if (applybodyparts == null || isApplyAllVetex)
            {
                FinalPartsList = new List<Nullable<LoadBodyPartResult>>(C.Data.BodyPartDatas.Datas);
            }
            else
            {
                // The baseline is the registered instance's ApplyDatas, which still hold the
                // subparts used when it was applied.
                var OldParts = new List<Nullable<LoadBodyPartResult>>(applybodyparts.ApplyDatas);
                var new1Parts = new List<Nullable<LoadBodyPartResult>>(C.Data.BodyPartDatas.Datas);

                //part To Apply 记录每一次 binparts 存储的值中，不存在也不能相似于partinstack 里面的值
                Dictionary<string, List<Nullable<LoadBodyPartResult>>> NewParts = GetPartInfoByPartName(new1Parts);
                Dictionary<string, List<Nullable<LoadBodyPartResult>>> OldPartsInfo = GetPartInfoByPartName(OldParts);

                if (NewParts == null)
                {
                    Debug.Log("Newparts is null!!!");
                    return null;
                }

                foreach (var newPart in NewParts)
                {
                    // Groups with an empty key or no entries are skipped and never rebuilt.
                    if (string.IsNullOrEmpty(newPart.Key) || newPart.Value == null || newPart.Value.Count == 0)
                    {
                        continue;
                    }

       
                    // With no old groups at all, every new group is taken whole.
                    if (OldPartsInfo == null || OldPartsInfo.Count == 0)
                    {
                        //如果之前的插件栈中一个也没有，那么本次传递过来的全部加上
                        FinalPartsList.AddRange(newPart.Value);

                        continue;
                    }
                    else
                    {
                        //储存的部位信息里面不存在当前newPart这个部位
                        if (!OldPartsInfo.ContainsKey(newPart.Key))
                        {
                            FinalPartsList.AddRange(newPart.Value);
                            continue;
                        }

                        else
                        {

                            if (OldPartsInfo[newPart.Key] == null || OldPartsInfo[newPart.Key].Count == 0)
                            {
                                FinalPartsList.AddRange(newPart.Value);
                            }
                            else if (OldPartsInfo[newPart.Key].Count != newPart.Value.Count)
                            {
                                // A changed entry count means at least one part in the group was
                                // added or dropped, so the whole group is rebuilt.
                                FinalPartsList.AddRange(newPart.Value);
                            }
                            else
                            {
                                //判断 part 的guid
                                if (!CheckIsTheSameParts(OldPartsInfo[newPart.Key], newPart.Value))
                                {
                                    FinalPartsList.AddRange(newPart.Value);
                                }
                            }
                        }
                    }
                }
            }

            // Each selected entry gets SubPartsForCombine from Owner.GetSubpartinfo. Because
            // newvalue is a struct copy, it has to be wrapped and written back for the change to
            // reach the list; the source arrays stay untouched.
            for (int i = 0; i < FinalPartsList.Count; i++)
            {
                List<LoadSubpartResult> subparts = Owner.GetSubpartinfo(FinalPartsList[i].Value.part.PartName);
                var newvalue = FinalPartsList[i].Value;
                newvalue.SubPartsForCombine = subparts;

                FinalPartsList[i] = new Nullable<LoadBodyPartResult>(newvalue);
            }

            return FinalPartsList.ToArray();
        }
        #endregion
        /// <summary>
        /// Runs one full body-part pass. It selects changed parts, records the current data with
        /// subparts, marks old models for removal and builds and attaches the new meshes. It then
        /// registers this instance, destroys the marked models and finally calls callback.
        /// </summary>
        public override void Apply(Action callback)
        {
            ResNames.Clear();
            CharacterBase target = Owner;  //主角

            // ApplyDatas now points to the character's current array, and the loop below replaces
            // its entries with versions that carry subparts.
            ApplyDatas = target.Data.BodyPartDatas.Datas; //需要应用的数据

            // The selection is made before this instance is registered, so CheckDataForApply still
            // compares against the previous instance.
            var FinalPartsToApply = CheckDataForApply(target);

            for (int i = 0; i < ApplyDatas.Length; i++)
            {
                List<LoadSubpartResult> subparts = Owner.GetSubpartinfo(ApplyDatas[i].Value.part.PartName);
                var newvalue = ApplyDatas[i].Value;
                newvalue.SubPartsForCombine = subparts;

                ApplyDatas[i] = new Nullable<LoadBodyPartResult>(newvalue);
            }

            // The enriched array goes back to the character. RemoveUnusedParts then compares the
            // full current set, not just the rebuilt parts, so unchanged groups are not marked.
            target.Data.BodyPartDatas.Datas = ApplyDatas;//assign old part
            //remove unused parts
            List<GameObject> OldPartsRemoveKeyRef;//想要移除的parts
            //旧的part
            RemoveUnusedParts(target, ApplyDatas, out OldPartsRemoveKeyRef);

            //增加新的part
            List<RolePartObj> newParts = new List<RolePartObj>();

            foreach (var apply in FinalPartsToApply)
            {
                //如果为空，跳过对该部位的处理
                if (apply.Value.part.model == null)
                {
                    // An entry without a loaded model is skipped; its old model is still removed
                    // if its group was marked.
                    continue;
                }
                RolePartObj newpart = new RolePartObj();

                //更新目标的形状数据--------------------------------------------------------------------
                if (ApplyMesh(target, apply.Value.Name, apply.Value, out newpart))
                {
                    // apply.Value.Name is the part type for lookups, whereas the list overload of
                    // RemoveTargetApply passes part.GetPartName(). After each successful part,
                    // every SubpartColor modifier is reapplied.
                    UpdateSubPartColors(Owner);
                    newParts.Add(newpart);
                    // Only successfully built parts are recorded, by the name of the object now on
                    // the role.
                    ResNames.Add(newpart.model.name); 
                }
                //---------------------------------------------------------------------------------
            }
            // New parts are grouped by part name and added to the role in one call per group.
            AddPartsToRole(newParts);

            //修改apply实例
            if (target.IsSupportEdit)
            {
                // Registering makes this instance's ApplyDatas the baseline for the next Apply or
                // RemoveTargetApply comparison.
                target.UpdateApplyInst(this);
            }

            //在mesh对象生成后再移除old parts
            if (isCleanOldParts)
            {
                // The marked objects are destroyed only after the new meshes are attached.
                if (OldPartsRemoveKeyRef != null && OldPartsRemoveKeyRef.Count > 0)
                {
                    OldPartsRemoveKeyRef.ForEach((p) =>
                    {
                        if (p != null)
                        {
                            UnityEngine.Debug.LogFormat("删除part ：{0} ", p.gameObject.name);
                            // Each object is unparented first. GameObject.Destroy only takes
                            // effect at the end of the frame, and unparenting takes the object out
                            // of the role's hierarchy at once.
                            p.transform.parent = null;
                            GameObject.Destroy(p.gameObject);
                        }
                    });
                }
            }

            // The callback runs synchronously at the end; a null callback is allowed.
            if (callback != null)
                callback();
        }


        /// <summary>
        /// Reapplies every SubpartColor modifier from the character's serialized modifier list
        /// through ChangeCombineSubpartColorInfo. A null character is logged and ignored.
        /// </summary>
        private void UpdateSubPartColors(CharacterBase C)
        {
            if (C == null)
            {
                Debug.Log("the character is null!!!");
                return;
            }
            List<IModifierData> subcolordatalist = C.CharacterSerializedata.Modifierdatalist.FindAll((m) => { return m.Type == MODIFIER_TYPE.SubpartColor; });

            if (subcolordatalist == null || subcolordatalist.Count == 0)
            {
                return;
            }

            foreach (var item in subcolordatalist)
            {
                // Each matching entry must be a ModifierDataSubpartColor, or the cast throws.
                ModifierDataSubpartColor singlesubpartcolor = (ModifierDataSubpartColor)item;
                C.ChangeCombineSubpartColorInfo(singlesubpartcolor);
            }
        }
        //区分有适配骨骼的shader
        protected void ApplyMaterials(string style, GameObject partmodel, string partType, string partname)
        {
            //判断一下材质信息
            if (Owner.CacheData.MatsReses == null || Owner.CacheData.MatsReses.Datas == null || Owner.CacheData.MatsReses.Datas.Length == 0)
            {
                Debug.Log("the material is null!!!");
                return;
            }

            // Nothing changes when the material cache is empty or the model is missing.
            if (partmodel == null)
            {
                Debug.Log("the partmodel is null!!!");
                return;
            }
            //修改目标的材质
            SkinnedMeshRenderer skin = partmodel.GetComponentInChildren<SkinnedMeshRenderer>();
            // Only the first renderer under the part model is handled.
            if (skin == null) return;

            // Skin materials are placed first. SetClothTexIntoMaterial then recognizes them as
            // skin and keeps them as they are, while it replaces every other slot with a textured
            // copy.
            this.UpdateSkinMats(skin, this.SetSkinMatAndTex(style, partType));
            //将布料贴图信息放置到材质球上------------------------------------------
            SetClothTexIntoMaterial(style, skin, partType, partname);
        }



        /// <summary>
        /// Returns the skin materials for this part type and the owner's physique, or null when the
        /// descriptor rejects skin materials or has none for that physique. Materials already in
        /// Owner.ShareMaterials under the same name are reused, so all parts share one instance per
        /// skin material.
        /// </summary>
        private List<Material> SetSkinMatAndTex(string style, string PartName)
        {
            //获取部件描述
            Nullable<RolePartDescriptor> partdescriptor = Owner.AvatarRole.StyleConfig.QueryPartDescriptor(PartName);
            if (!partdescriptor.HasValue || !partdescriptor.HasValue || !partdescriptor.Value.isAcceptSkinMat)
            {
                return null;
            }

            //获取皮肤材质描述
            Nullable<RoleMatsInfo> matsinfo = partdescriptor.Value.QuerySkinMatInfo((mat) => { return mat.RoleType.Equals(Owner.RolePhysique, StringComparison.Ordinal); });

            if (!matsinfo.HasValue || matsinfo.Value.Skinmats == null)
            {
                return null;
            }

            //应用材质和纹理-------------------------

            List<Material> newmats = new List<Material>();

            //用资源名，找到材质
            int MatsCount = matsinfo.Value.Skinmats.Length;



            for (int i = 0; i < MatsCount; i++)
            {

                // Entries whose resource is missing from the cache are skipped, so the result can
                // be shorter than Skinmats and its order follows them.
                SkinMatInfo singlematinfo = matsinfo.Value.Skinmats[i];


                string SkinMaterialName = singlematinfo.SkinMat;
                // Example: a SkinMat of body is looked up as body.assetbundle.
                string SkinMaterResName = string.Format("{0}.assetbundle", singlematinfo.SkinMat);

                if (string.IsNullOrEmpty(SkinMaterialName) || Owner.CacheData.MatsReses == null)
                {
                    continue;
                }

                Nullable<MatResultInfo> MatSourceResult = Owner.CacheData.MatsReses.FindData((m) => { return m.HasValue && m.Value.Resid.LocalResName.Equals(SkinMaterResName, StringComparison.Ordinal); });

                if (!MatSourceResult.HasValue || !MatSourceResult.HasValue)
                {
                    Debug.LogFormat("cannot find materialinfo in CacheData! ,MaterialName:{0} ", SkinMaterResName);
                    continue;
                }

                MatInstInfo targetmat = MatSourceResult.Value.Matinfo;

                Material mat;
                // Shared materials are matched by the plain SkinMat name, not by the resource
                // name.
                int mtindex = Owner.ShareMaterials.FindIndex((m) => { return m.MaterialName.Equals(SkinMaterialName, StringComparison.Ordinal); });

                if (mtindex == -1)
                {
                    // A first use instantiates and registers the material, and only then fills its
                    // textures; later parts reuse it as it is.
                    mat = GameObject.Instantiate(targetmat.MatIns);
                    // Keeping the asset's name lets UpdateSkinMats match this copy to renderer
                    // slots by name.
                    mat.name = targetmat.MatIns.name;
                    Owner.ShareMaterials.Add(new MatInstInfo(SkinMaterialName, mat));

                    //转变为材质后需要设置下面的代码
                    SetSkinMatTexIntoMaterial(style, mat, SkinMaterResName, singlematinfo.TexCombineName);
                }
                else
                {
                    mat = Owner.ShareMaterials[mtindex].MatIns;
                }

                newmats.Add(mat);
            }

            //---------------------------------------------------

            return newmats;
        }

        //设置皮肤材质信息
        void SetSkinMatTexIntoMaterial(string style, Material mat, string SkinMatFullResName, string SkinMatTexCombineName)
        {
            //单个材质设置
            if ((UnityEngine.Object)mat == (UnityEngine.Object)null) return;

            // Textures come from the material's relative-texture map when GetMatInfo finds one.
            // Otherwise names are derived per shader property from the owner's physique and the
            // combine name. Only textures present in TexReses are set, and only on properties the
            // material has.
            if ((UnityEngine.Object)mat.shader == (UnityEngine.Object)null) return;

            //1 首先找附属信息
            Nullable<MatRelativeTex> MatInfo = GetMatInfo(SkinMatFullResName);

            //如果没有的话，则通过反射获取，保证有贴图
            if (!MatInfo.HasValue || !MatInfo.HasValue)
            {
                //通过shader描述（每隔shader需要的贴图属性）获取到相应的属性纹理
                List<string> ShaderProperties = HDModuleHandle.ResMgr.GetShaderProptery(style, mat.shader.name);

                foreach (var shaderproterty in ShaderProperties)
                {
                    // Each property name maps to a resource name through CharacterInfo; properties
                    // with no cached texture keep what the material had.
                    string texname = CharacterInfo.GetSkinTexResNameByShaderProperty(Owner.RolePhysique, SkinMatTexCombineName, shaderproterty);
                    //从资源缓存中获取纹理
                    Nullable<TexLoadResult> textureinfo = Owner.CacheData.TexReses.FindData(t => { 
                        return t.HasValue && t.Value.Resid.Equal(texname); 
                    });

                    if (!textureinfo.HasValue || !textureinfo.HasValue)
                    {
                        continue;
                    }

                    //设置对应的属性
                    if (mat.HasProperty(shaderproterty))
                    {
                        mat.SetTexture(shaderproterty, textureinfo.Value.texinst);
                    }
                }
            }
            else
            {
                // A relative-texture entry with an empty map sets nothing, and no fallback to
                // shader properties is tried.
                if (MatInfo.Value.PropertiesToTex == null || MatInfo.Value.PropertiesToTex.Count == 0) return;

                foreach (var texinfo in MatInfo.Value.PropertiesToTex)
                {
                    Nullable<TexLoadResult> textureinfo = Owner.CacheData.TexReses.FindData((t) => { return t.HasValue && t.Value.Resid.Equal(texinfo.Value); });

                    if (!textureinfo.HasValue || !textureinfo.HasValue)
                    {
                        continue;
                    }

                    //设置对应的属性
                    if (mat.HasProperty(texinfo.Key))
                    {
                        mat.SetTexture(texinfo.Key, textureinfo.Value.texinst);
                    }
                }
            }
        }

        //应用布料材质
        void SetClothAreaColor(string style, Material mat, string partModelName, string SkinMatFullResName, int matIndex, List<AreaIDColorInfo> roleMatColorInfos)
        {
            //取ShaderProperty 
            List<string> shaderprotyies = HDModuleHandle.ResMgr.GetShaderProptery(style, mat.shader.name);

            //获取材质附属信息（依赖贴图信息）
            Nullable<MatRelativeTex> MatInfo = GetMatInfo(SkinMatFullResName);

            // _MainTex is treated apart from the rest. Every other shader property is first filled
            // from the cache. Then _MainTex is repainted by area colors when a color range exists
            // for this part and material slot.
            string colorPro = "_MainTex";

            //获取除了这颗主贴图，别的贴图存到贴图集缓存中
            List<string> proToFind = shaderprotyies.FindAll(pro => {
                return !pro.Equals(colorPro, StringComparison.Ordinal);
            });

            //主贴图集之外的颜色--------------------------------------
            if (proToFind != null && proToFind.Count > 0)
            {
                foreach (var item in proToFind)
                {
                    // Properties without a cached texture keep what the material copy already had.
                    Texture othertexture = GetClothTextureFromCache(MatInfo, item, partModelName, matIndex);

                    if (othertexture == null)
                    {
                        continue;
                    }

                    if (mat.HasProperty(item))
                    {
                        mat.SetTexture(item, othertexture);
                    }
                }
            }
            //-----------------------------------------------------


            //贴图染色
            if (!mat.HasProperty(colorPro)) return;

            // ColorTex is the unpainted texture. Without a cached texture for _MainTex the method
            // stops, and the material keeps what it had.
            Texture ColorTex = GetClothTextureFromCache(MatInfo, colorPro, partModelName, matIndex);

            if (ColorTex == null) return;
            //从模板中获取颜色更换资源，每一个_MainTex包含十几个像素范围Mask信息
            //取到所有的bodypart的colorinfos
            List<ColorRangeInfo> selectList = Owner.Data.BodyPartDatas.Datas.ToList().Where(body => {
                // Collects color ranges from loaded parts whose partguid equals partModelName.
                // ApplyMesh passes the part's partguid down to here.
                return body.HasValue &&
                 body.Value.partguid.Equals(partModelName, StringComparison.Ordinal)
                 && body.Value.colorInfos != null;

            }).SelectMany(b => b.Value.colorInfos).ToList();

            //从中找到是符合shader  和shader 对应的贴图属性
            ColorRangeInfo find = selectList != null ? selectList.ToList().Where(p => p.MatIndex == matIndex).Select(a => a).ToList().FirstOrDefault() : null;
            // The first range with this material slot index wins. AreaPaint colors the mask areas
            // of its mainTex with the role's colors for the slot.
            if (selectList != null && find != null)
            {
                //根据获取的染色板信息，去染色
                AreaPaint paint = new AreaPaint(find.maskInfo.MaskAreaCount, true);
                Texture coloredTex = paint.PaintArea(find.mainTex, find.colorMask, roleMatColorInfos);

                coloredTex.name = find.mainTex.name;
                // The second assignment wins, so the painted texture carries the cached texture's
                // name.
                coloredTex.name = ColorTex.name;
                mat.SetTexture(colorPro, coloredTex);

                // After painting, a RenderTexture source is destroyed; textures of other types are
                // left alone.
                if (ColorTex.GetType() == typeof(RenderTexture))
                    UnityEngine.Object.Destroy(ColorTex);
            }
            else
            {
                // Without a matching range the cached texture is set unpainted and a warning is
                // logged.
                Debug.LogWarningFormat(("no mask tex {0} ".ToYellow()), mat.name);
                mat.SetTexture(colorPro, ColorTex);
            }
        }
        /// <summary>
        /// Resolves a texture for one shader property. With a relative-texture map the name comes
        /// from it, null when the property is absent. Otherwise the name is built from the part
        /// model's file name and the material slot index. Returns null when TexReses has no match.
        /// </summary>
        private Texture GetClothTextureFromCache(Nullable<MatRelativeTex> MatRealtiveinfo, string propName, string partModelName, int matIndex)
        {
            string texname = null;

            if (MatRealtiveinfo.HasValue && MatRealtiveinfo.HasValue
                && MatRealtiveinfo.Value.PropertiesToTex != null
                && MatRealtiveinfo.Value.PropertiesToTex.Count >= 0)
            {
                texname = MatRealtiveinfo.Value.PropertiesToTex.ToList().Where(
                    (info) => { return info.Key.Equals(propName, StringComparison.Ordinal); })
                    .Select(info => info.Value).ToList().FirstOrDefault();
            }
            else
            {
                // Example: coat.assetbundle reduces to coat before the resource name is built.
                string partfolder = Path.GetFileNameWithoutExtension(partModelName);
                texname = CharacterInfo.GetClothTexResNameByShaderProperty(partfolder, matIndex, propName);
            }

            //根据texname 去资源缓存区找到资源数据
            Nullable<TexLoadResult> textureinfo = Owner.CacheData.TexReses.FindData(t => { return t.HasValue && t.Value.Resid.Equal(texname); });

            if (!textureinfo.HasValue || !textureinfo.HasValue)
            {
                return null;
            }

            return textureinfo.Value.texinst;
        }

        /// <summary>
        /// Skin counterpart of GetClothTextureFromCache. The fallback name uses the owner's
        /// physique and the combine name, and the cache is matched on LocalResName equality instead
        /// of Resid.Equal. A miss is logged and returns null.
        /// </summary>
        private Texture GetSkinTextureFromCache(Nullable<MatRelativeTex> MatRealtiveinfo, string propName, string SkinMatTexCombineName)
        {
            string texname = null;

            if (MatRealtiveinfo.HasValue && MatRealtiveinfo.HasValue
                && MatRealtiveinfo.Value.PropertiesToTex != null
                && MatRealtiveinfo.Value.PropertiesToTex.Count >= 0)
            {
                texname = MatRealtiveinfo.Value.PropertiesToTex.ToList().Where(
                    (info) => { return info.Key.Equals(propName, StringComparison.Ordinal); })
                    .Select(info => info.Value).ToList().FirstOrDefault();
            }
            else
                texname = CharacterInfo.GetSkinTexResNameByShaderProperty(Owner.RolePhysique, SkinMatTexCombineName, propName);

            //根据texname 去资源缓存区找到资源数据
            Nullable<TexLoadResult> textureinfo = Owner.CacheData.TexReses.FindData(t => { return t.HasValue && t.Value.Resid.LocalResName == texname; });

            if (!textureinfo.HasValue || !textureinfo.HasValue)
            {
                Debug.LogWarningFormat(("cannot find tex: {0} ".ToRed()), texname);
                return null;
            }

            return textureinfo.Value.texinst;
        }

        /// <summary>
        /// Rebuilds the renderer's material array. Skin materials, as Owner.IsSkinMat decides with
        /// the style config, are kept. Every other slot gets a same-named copy, painted by area
        /// colors when the role has color info for that slot index and otherwise filled by
        /// SetClothTex. The copies leave the loaded asset's materials unchanged.
        /// </summary>
        void SetClothTexIntoMaterial(string style, SkinnedMeshRenderer skin, string PartName, string partModelName)
        {
            if (skin == null)
            {
                UnityEngine.Debug.LogWarningFormat("[SetClothTexIntoMaterial] skin is null ! return ! PartName {0}", PartName);
                return;
            }
            if ( string.IsNullOrEmpty(partModelName))
            {
                UnityEngine.Debug.LogWarningFormat("[SetClothTexIntoMaterial] partModelName is null ! return ! PartName {0}", PartName);
                return;
            }

            // sharedMaterials returns an array copy, so the result is assigned back as a whole at
            // the end.
            Material[] oldmats = skin.sharedMaterials;
            if (oldmats == null || oldmats.Length == 0) return;

            RoleStyleConfig config = HDModuleHandle.ResMgr.GetRoleStyleConfig(style);
            List<Material> newmats = new List<Material>();
            for (int i = 0; i < oldmats.Length; i++)
            {
                if (oldmats[i] == null)
                {
                    continue;
                }

                //判断是否是皮肤材质, 贴皮肤材质
                if (Owner.IsSkinMat(config, oldmats[i].name, PartName))
                {
                    newmats.Add(oldmats[i]);
                }
                else
                {
                    Material newmat = GameObject.Instantiate(oldmats[i]);
                    newmat.name = oldmats[i].name;

                    // Color infos are keyed by material slot index i, so the slot order must match
                    // the indices in the data.
                    Dictionary<int, List<AreaIDColorInfo>> RolepartMatColorInfos = Owner.GetRolePartColorInfos(PartName);

                    if (RolepartMatColorInfos != null && RolepartMatColorInfos.Count > 0 && RolepartMatColorInfos.ContainsKey(i))
                    {
                        SetClothAreaColor(style, newmat, partModelName, newmat.name, i, RolepartMatColorInfos[i]);
                    }
                    else
                        SetClothTex(style, newmat, partModelName, i);

                    newmats.Add(newmat);
                }
            }
            skin.sharedMaterials = newmats.ToArray();
        }

        /// <summary>
        /// Fills only the empty texture properties of a cloth material copy. With relative-texture
        /// info, each mapped property is filled from the cache by LocalResName. Without it, names
        /// come from the shader property list, the part model name with .assetbundle removed, and
        /// the slot index. Textures already on the material are never replaced.
        /// </summary>
        void SetClothTex(string style, Material mat, string partModelName, int matIndex)
        {
            //获取材质附属信息（依赖贴图信息）
            Nullable<MatRelativeTex> MatInfo = GetMatInfo(mat.name);

            //如果没有的话，则通过反射获取，保证有贴图
            if (!MatInfo.HasValue || !MatInfo.HasValue)
            {

                //通过shader描述（每隔shader需要的贴图属性）获取到相应的属性纹理
                List<string> ShaderProperties = HDModuleHandle.ResMgr.GetShaderProptery(style, mat.shader.name);

                foreach (var shaderproterty in ShaderProperties)
                {
                    if (mat.GetTexture(shaderproterty) != null)
                    {
                        continue;
                    }

                    //通过textureName 和 shaderProperty 找到具体的资源名称
                    string texname = CharacterInfo.GetClothTexResNameByShaderProperty(partModelName.Replace(".assetbundle", ""), matIndex, shaderproterty);

                    //从资源缓存中获取纹理
                    Nullable<TexLoadResult> textureinfo = Owner.CacheData.TexReses.FindData(t => { return t.HasValue && t.Value.Resid.Equal(texname); });

                    if (!textureinfo.HasValue || !textureinfo.HasValue)
                    {
                        continue;
                    }

                    //设置对应的属性
                    mat.SetTexture(shaderproterty, textureinfo.Value.texinst);
                }
            }
            else
            {
                if (MatInfo.Value.PropertiesToTex == null || MatInfo.Value.PropertiesToTex.Count == 0) return;

                foreach (var texinfo in MatInfo.Value.PropertiesToTex)
                {
                    if (mat.HasProperty(texinfo.Key) && mat.GetTexture(texinfo.Key) != null)
                    {
                        continue;
                    }

                    Nullable<TexLoadResult> textureinfo = Owner.CacheData.TexReses.FindData((t) => { return t.HasValue && t.Value.Resid.LocalResName == texinfo.Value; });

                    if (!textureinfo.HasValue || !textureinfo.HasValue)
                    {
                        continue;
                    }

                    mat.SetTexture(texinfo.Key, textureinfo.Value.texinst);
                }
            }
        }

        /// <summary>
        /// Replaces renderer slots by material name. A slot holding
        /// RetargetAvatar.RoleDefaltMatInClothName gets NewMats[0], a slot matching an entry in
        /// NewMats by name gets that entry, and other slots stay. Example: [default, skinA, coat]
        /// with NewMats [skinA'] named skinA gives [skinA', skinA', coat].
        /// </summary>
        void UpdateSkinMats(SkinnedMeshRenderer skin, List<Material> NewMats)
        {
            if (skin == null || NewMats == null || NewMats.Count == 0) return;

            //需要改变的材质列表
            Material[] Partsmats = skin.sharedMaterials;

            Material[] FinalMats = new Material[Partsmats.Length];
            // Every slot must hold a material, since its name is read; null or empty NewMats
            // leaves the renderer untouched.
            for (int i = 0; i < Partsmats.Length; i++)
            {
                //默认材质不参与更换排位
                if (Partsmats[i].name.Equals(RetargetAvatar.RoleDefaltMatInClothName, StringComparison.Ordinal))
                {
                    FinalMats[i] = NewMats[0];
                }
                else
                {
                    //找到相同快材质并改变index存储
                    int changeToIndex = NewMats.FindIndex((m) => { return m.name.Equals(Partsmats[i].name, StringComparison.Ordinal); });
                    if (changeToIndex == -1)
                    {
                        FinalMats[i] = Partsmats[i];
                        continue;
                    }
                    else
                    {
                        FinalMats[i] = NewMats[changeToIndex];
                    }
                }
            }

            skin.sharedMaterials = FinalMats;
        }
        #region 身体部件相关

        //外部调用，只移除未穿戴的部件 trigger by 换装
        public virtual void RemoveTargetApply(List<Nullable<LoadBodyPartResult>> finalPartsToApply, List<string> RemoveSubNames)
        {
            // Rebuilds the given parts directly, without Apply's change checks. Both the argument
            // list and ApplyDatas get their subparts refreshed, and the old layer-0 models of
            // those part names are destroyed right away. New meshes are built and grouped onto the
            // role, and this instance is registered again. The caller's list entries are replaced
            // in place.
            CharacterBase C = Owner;

            for (int i = 0; i < finalPartsToApply.Count; i++)
            {
                List<LoadSubpartResult> subparts = Owner.GetSubpartinfo(finalPartsToApply[i].Value.part.PartName);
                var newvalue = finalPartsToApply[i].Value;
                newvalue.SubPartsForCombine = subparts;

                finalPartsToApply[i] = new Nullable<LoadBodyPartResult>(newvalue);
            }

            // ApplyDatas must already be set by an earlier Apply, since it is indexed here.
            for (int i = 0; i < ApplyDatas.Length; i++)
            {
                List<LoadSubpartResult> subparts = Owner.GetSubpartinfo(ApplyDatas[i].Value.part.PartName);
                var newvalue = ApplyDatas[i].Value;
                newvalue.SubPartsForCombine = subparts;

                ApplyDatas[i] = new Nullable<LoadBodyPartResult>(newvalue);
            }

            // Old models go before the new ones are built, the reverse of Apply, and no callback
            // follows.
            RemoveUnusedByParts(C, finalPartsToApply.ToArray());


            List<RolePartObj> newParts = new List<RolePartObj>();
            for (int i = 0; i < finalPartsToApply.Count; ++i)
            {
                if (finalPartsToApply[i].Value.part.model == null)
                {
                    Debug.LogWarningFormat("[model is null !!!!]");
                    continue;
                }
                RolePartObj newpart = new RolePartObj();
                // The part type passed here is part.GetPartName(), not the entry's Name as in
                // Apply.
                if (ApplyMesh(C, finalPartsToApply[i].Value.part.GetPartName(), finalPartsToApply[i].Value, out newpart))
                {
                    newParts.Add(newpart);
                }
            }

            AddPartsToRole(newParts);

            //修改apply实例
            if (C.IsSupportEdit)
            {
                C.UpdateApplyInst(this);
            }
        }



        //外部调用，只移除未穿戴的部件 trigger by 换装
        public virtual void RemoveTargetApply(List<Nullable<LoadBodyPartResult>> PartsToRemoveApply)
        {
            // Drops every ApplyDatas entry that shares a part name with PartsToRemoveApply, so the
            // stored baseline no longer lists it. It then destroys those parts' layer-0 models
            // when isCleanOldParts is set and registers this instance. Matching is by PartName
            // only, so all entries of that name go, whatever their guid.
            CharacterBase C = Owner;

            //移除部件实例，在移除前，先将不需要使用的部件数据移除
            List<Nullable<LoadBodyPartResult>> OldDatas = new List<Nullable<LoadBodyPartResult>>(ApplyDatas);
            OldDatas.RemoveAll((data) => 
            {
                return PartsToRemoveApply.Exists((part) => part.Value.part.PartName.Equals(data.Value.part.PartName, StringComparison.Ordinal));
            });
            ApplyDatas = OldDatas.ToArray();
            RemoveUnusedByParts(C, PartsToRemoveApply.ToArray());

            //修改apply实例
            if (C.IsSupportEdit)
            {
                C.UpdateApplyInst(this);
            }
        }

        //粘贴一个新的模型的绑定点
        public void BindPosToNewModel(SkinnedMeshRenderer NewMesh, Transform[] bones = null)
        {
            // Sets the mesh's bind poses to each bone's current world-to-local matrix times the
            // inverse of a fixed rotation. At the bones' present pose, each vertex therefore
            // renders at AnimationMatrix.inverse times its stored position. Without bones the
            // renderer's own list is used, and the shared mesh is edited in place.
            if (bones == null)
            {
                bones = NewMesh.bones;
            }

            //模型的旋转角度
            Matrix4x4 MeshRotationmatrix = Matrix4x4.identity;

            //用来调节的视觉角度旋转矩阵
            Matrix4x4 AnimationMatrix = new Matrix4x4();

            // 1.5707964 radians is a quarter turn, so the columns form a 90-degree rotation about
            // the X axis: X stays, Y maps to Z and Z maps to -Y.
            float RotationRadin = 1.5707964f;
            AnimationMatrix.SetColumn(0, new Vector4(1, 0, 0, 0));
            AnimationMatrix.SetColumn(1, new Vector4(0, Mathf.Cos(RotationRadin), Mathf.Sin(RotationRadin), 0));
            AnimationMatrix.SetColumn(2, new Vector4(0, -Mathf.Sin(RotationRadin), Mathf.Cos(RotationRadin), 0));
            AnimationMatrix.SetColumn(3, new Vector4(0, 0, 0, 1));

            //骨骼矩阵要加入每个骨骼的Pose矩阵，使绑定点再次合理
            List<Matrix4x4> boneMatrixs = new List<Matrix4x4>();
            for (int i = 0; i < bones.Length; i++)
            {
                Matrix4x4 originmatrix1 = new Matrix4x4();

                originmatrix1 = bones[i].worldToLocalMatrix * MeshRotationmatrix * AnimationMatrix.inverse;
                boneMatrixs.Add(originmatrix1);
            }

            NewMesh.sharedMesh.bindposes = boneMatrixs.ToArray();
        }

        //获取每个骨骼的相关矩阵
        void CaculateAllBonesMatrixes(Transform[] bones, bool isUseBposeWithouModelBone, out List<Matrix4x4> BonesMatrixInMesh)
        {
            // Builds one skinning matrix per bone, AnimationMatrix * BoneMatrixToWorld * bind
            // pose, in bone order so that vertex bone indices address it directly. The list stays
            // empty when there is no bone info, no Owner or no style config.
            BoneInfo[] bonesMatrixinfos = GetBoneMatrixs(bones);

            Matrix4x4 AnimationMatrix = new Matrix4x4();

            // This is the same quarter turn about X as in BindPosToNewModel.
            float RotationRadin = 1.5707964f;
            AnimationMatrix.SetColumn(0, new Vector4(1, 0, 0, 0));
            AnimationMatrix.SetColumn(1, new Vector4(0, Mathf.Cos(RotationRadin), Mathf.Sin(RotationRadin), 0));
            AnimationMatrix.SetColumn(2, new Vector4(0, -Mathf.Sin(RotationRadin), Mathf.Cos(RotationRadin), 0));
            AnimationMatrix.SetColumn(3, new Vector4(0, 0, 0, 1));

            BonesMatrixInMesh = new List<Matrix4x4>();
            if (bonesMatrixinfos == null || bonesMatrixinfos.Length == 0)
            {
                return;
            }

            if (Owner == null)
            {
                Debug.LogFormat("CharacterBase is null ! ");
                return;
            }

            RoleStyleConfig config = HDModuleHandle.ResMgr.GetRoleStyleConfig(Owner.CharacterStyle);

            if (config == null)
            {
                Debug.LogFormat("StyleConfig is null ! :{0}", Owner.CharacterStyle);
                return;
            }

            for (int i = 0; i < bonesMatrixinfos.Length; i++)
            {
                // isUseBposeWithouModelBone picks BPoseForShapeWithoutModelBone instead of
                // BindPoseForShapeMatrix; ApplyMesh feeds it from IsInflueceByModelBone.
                var BindPose = isUseBposeWithouModelBone ? bonesMatrixinfos[i].BPoseForShapeWithoutModelBone : bonesMatrixinfos[i].BindPoseForShapeMatrix;

                Matrix4x4 FinalMatrix = AnimationMatrix * bonesMatrixinfos[i].BoneMatrixToWorld * BindPose;
                BonesMatrixInMesh.Add(FinalMatrix);
            }
        }

        //骨骼优化，修改相关--------------------------------------------------------
        public void OptimizeBones(CharacterBase role, SkinnedMeshRenderer skin)
        {
            //此程序只能单独执行
            Transform[] Bones = role.Data.Skeleton.Value.Skeleton.GetComponentsInChildren<Transform>();
            List<Transform> oldBones = new List<Transform>(Bones);
            Transform[] attachbones = role.AvatarRole.RootBone.GetComponentsInChildren<Transform>();

            List<Transform> attachbonelist2 = new List<Transform>();

            // Null transforms are dropped so that name lookups in the attached list never touch a
            // missing object.
            foreach (var item in attachbones)
            {
                if (item == null)
                {
                    continue;
                }
                attachbonelist2.Add(item);
            }

            Debug.Log("Start::" + skin.gameObject.name);
            //第一步：生成靠骨骼的数据-----------------------------------------------------------
            //整个身体绑定点不变的情况下，获取皮肤绑定点数据

            List<Transform> newskinbones = new List<Transform>();
            Transform newRootBone = skin.rootBone;

            for (int i = 0; i < skin.bones.Length; i++)
            {
                string Bonename = skin.bones[i].name;

                //判断修改后的骨骼数据中没有当前的骨骼名称
                if (!newskinbones.Exists((b) => { return b.name == Bonename; }))
                {
                    //从原骨骼数据中找到需要替补的数据
                    Transform newbone = FindBoneToAdd(Bonename, attachbonelist2, oldBones);

                    // Several old bones can resolve to one ancestor, which is added once. Example:
                    // if Finger2 and Finger3 are absent but Hand exists, both map to Hand.
                    if (newbone != null && !newskinbones.Exists((b) => { return b.name == newbone.name; }))
                    {
                        newskinbones.Add(newbone);
                    }
                }
            }

            //如果root在变动后的骨骼中不存在，那么向上查找新的root
            skin.rootBone = FindSkinRootBone(newRootBone, newskinbones);
            // The old bone array is kept because the stored weights still index into it.
            Transform[] oldSkinBones = skin.bones;
            skin.bones = newskinbones.ToArray();

            //第二步：对所有顶点的mapping 进行计算---------------------------------------------
            Mesh mesh = skin.sharedMesh;
            BoneWeight[] vertexesBoneWeights = mesh.boneWeights;
            List<BoneWeight> newvertexsBoneWeights = new List<BoneWeight>();
            foreach (var BoneWeight in vertexesBoneWeights)
            {
                // Each of the four influences is resolved through its old bone, since the old
                // indices mean nothing in the new array.
                Transform bone_index0 = oldSkinBones[BoneWeight.boneIndex0];
                Transform bone_index1 = oldSkinBones[BoneWeight.boneIndex1];
                Transform bone_index2 = oldSkinBones[BoneWeight.boneIndex2];
                Transform bone_index3 = oldSkinBones[BoneWeight.boneIndex3];

                //每个顶点的boneindex可能都在变化
                int[] NewBoneindex = new int[4] {
                    FindNewBoneIndex(oldBones,skin.bones.ToArray(),bone_index0),
                    FindNewBoneIndex(oldBones,skin.bones.ToArray(),bone_index1),
                    FindNewBoneIndex(oldBones,skin.bones.ToArray(),bone_index2),
                    FindNewBoneIndex(oldBones,skin.bones.ToArray(),bone_index3)
                };

                float[] weights = new float[4] { BoneWeight.weight0, BoneWeight.weight1, BoneWeight.weight2, BoneWeight.weight3 };

                BoneWeight newbw = new BoneWeight();
                // A result of -1 maps to slot 0 with weight 0, so that influence adds nothing.
                newbw.boneIndex0 = NewBoneindex[0] == -1 ? 0 : NewBoneindex[0];
                newbw.boneIndex1 = NewBoneindex[1] == -1 ? 0 : NewBoneindex[1];
                newbw.boneIndex2 = NewBoneindex[2] == -1 ? 0 : NewBoneindex[2];
                newbw.boneIndex3 = NewBoneindex[3] == -1 ? 0 : NewBoneindex[3];

                newbw.weight0 = NewBoneindex[0] == -1 ? 0 : weights[0];
                newbw.weight1 = NewBoneindex[1] == -1 ? 0 : weights[1];
                newbw.weight2 = NewBoneindex[2] == -1 ? 0 : weights[2];
                newbw.weight3 = NewBoneindex[3] == -1 ? 0 : weights[3];

                newvertexsBoneWeights.Add(newbw);
            }

            //每个顶点的boneweight可能都在变化
            skin.sharedMesh.boneWeights = newvertexsBoneWeights.ToArray();

            // The new weights go straight into the shared mesh, so every renderer using that mesh
            // sees them.
            Debug.Log("Finished:" + skin.gameObject.name);

        }

        /// <summary>
        /// Walks up the parent chain from the old root until a name appears in NewBones, and
        /// returns the transform from NewBones.
        /// </summary>
        Transform FindSkinRootBone(Transform OldSkinRootBone, List<Transform> NewBones)
        {
            string RootSkinBoneName = OldSkinRootBone.name;
            var b = NewBones.Find((b1) => { return b1.name == RootSkinBoneName; });

            if (b == null)
            {
                var parentbone = OldSkinRootBone.parent;
                return FindSkinRootBone(parentbone, NewBones);
            }
            return b;
        }

        //新的骨骼transform 数据， 将要添加的骨骼名称， 旧的骨骼transform数据
        Transform FindBoneToAdd(string BoneName, List<Transform> Newbonelist, List<Transform> OldBoneList)
        {
            //判断新的骨骼列表有没有当期骨骼名称 
            Transform findinNewBone = Newbonelist.Find((b) => { return b.name == BoneName; });

            // A direct name match in the attached list wins. Otherwise the search repeats with the
            // parent of the same-named bone in OldBoneList, and it returns null once a bone
            // without a parent is reached. Example: Finger3, then Finger2, then Hand returns the
            // attached Hand.
            if (findinNewBone == null)
            {
                //如果新的骨骼中没有当前骨骼名称，那么在原始的骨骼里面找到，并且将其父骨骼传进去
                Transform currentBoneParent = OldBoneList.Find((b) => { return b.name == BoneName; });
                Transform parentBone = currentBoneParent.parent;

                if (parentBone == null)
                {
                    return null;
                }
                else
                    return FindBoneToAdd(parentBone.name, Newbonelist, OldBoneList);
            }
            else
            {
                return findinNewBone;
            }
        }

        /// <summary>
        /// Returns the index in NewBones of the first bone whose name matches OldBone or, failing
        /// that, its nearest matching ancestor, following OldBone's own parent chain. OldBoneList
        /// is passed along unchanged.
        /// </summary>
        public int FindNewBoneIndex(List<Transform> OldBoneList, Transform[] NewBones, Transform OldBone)
        {
            var NewBoneList = new List<Transform>(NewBones);

            int index = -1;
            string BoneName = OldBone.name;
            index = NewBoneList.FindIndex((b) => { return b.name == BoneName; });

            if (index == -1)
            {
                Transform parentbone = OldBone.parent;
                return FindNewBoneIndex(OldBoneList, NewBones, parentbone);
            }

            else
            {
                return index;
            }
        }
        #endregion

        #region 公共方法

        /// <summary>
        /// Finds relative-texture info whose material name, without path and extension, equals that
        /// of MatResName. Skin entries are searched before cloth ones, and the first match wins.
        /// Empty input or no stored entries returns null. Example: mats/coat.mat and coat both
        /// reduce to coat.
        /// </summary>
        protected Nullable<MatRelativeTex> GetMatInfo(string MatResName)
        {
            if (string.IsNullOrEmpty(MatResName)) return null;

            //获取不带后缀名的文件名称  (此方法保证： 前面带路径， 后面带中划线， 只摘取纯mat.name部分)
            string MatName = Path.GetFileNameWithoutExtension(MatResName);

            if (Owner.CharacterSerializedata.SkinMatRelatives.Count == 0 && Owner.CharacterSerializedata.ClothMatRelatives.Count == 0)
            {
                return null;
            }

            //创建附属
            List<Nullable<MatRelativeTex>> AllRelativeInfos = new List<Nullable<MatRelativeTex>>();
            AllRelativeInfos.AddRange(Owner.CharacterSerializedata.SkinMatRelatives);
            AllRelativeInfos.AddRange(Owner.CharacterSerializedata.ClothMatRelatives);

            //比较最后一个斜杠之后的字符串是否一致
            int Index = AllRelativeInfos.FindIndex((minfo) =>
            { return Path.GetFileNameWithoutExtension(minfo.Value.Matname).Equals(MatName, StringComparison.Ordinal); });

            if (Index == -1)
                return null;
            else
            {
                return AllRelativeInfos[Index];
            }
        }
        #endregion
        #region 合并身体部件相关--------------------------------------------------------
        //合并角色身体SKIN,在实例化的过程中合并皮肤模型

        private SkinnedMeshRenderer CombineSubSkin(GameObject orginSkinobj, List<LoadSubpartResult> subparts)
        {
            // With no subpart list, the original renderer is returned as it is, not as a copy.
            if (subparts == null)
                return orginSkinobj.GetComponentInChildren<SkinnedMeshRenderer>();

            //合并子部件的时候生成头发合并的数据----------------------------------------------------------------
            Dictionary<string, BSInfo> SpecialBSDataFromAdd = GetHeadOriginBS(orginSkinobj);
            //------------------------------------------------------------------
            var CombineSkinObj = GameObject.Instantiate(orginSkinobj);
            // Works on a copy of the part model. Subpart copies are placed at their attach bones,
            // rebaked by RefreshBindPosForMeshVertex and merged into the copy's renderer by
            // UCombineSkinnedMgr.CombineObject. Blend shapes are then rebuilt from the head shapes
            // of the original model plus per-subpart deltas, and CombineBSInfos produces the
            // returned renderer.
            CombineSkinObj.name = orginSkinobj.name;
            SkinnedMeshRenderer matherSkin = CombineSkinObj.GetComponentInChildren<SkinnedMeshRenderer>();
            List<SkinnedMeshRenderer> subSkinswithMatchBSInfo = new List<SkinnedMeshRenderer>();

            // Attach bones are searched in this snapshot of the mother's bones, taken before any
            // subpart bones are added.
            List<Transform> MatcherBones = new List<Transform>(matherSkin.bones);

            // Maps each subpart mesh name to its virtual vertex bone infos for CombineObject.
            Dictionary<string, List<VirtualVertexInfo_Bone>> virtualInfos = new Dictionary<string, List<VirtualVertexInfo_Bone>>();

            List<GameObject> subparttest = new List<GameObject>();

            //是否反射BS和mat
            //-------------------------------------
            for (int i = 0; i < subparts.Count; i++)
            {
                // Subparts without a model or without self adaption are skipped, matching the
                // filter in ApplyMesh.
                if (subparts[i].SubpartModel == null || !subparts[i].isSupportSelfAdaption)
                {
                    continue;
                }
                else
                {
                    LoadSubpartResult subPart = subparts[i];

                    //判断 subpartResult 的情况

                    if (subPart.SubpartModel == null)
                    {
                        UnityEngine.Debug.LogWarningFormat("subpart is null!! {0} ", subPart);
                        continue;
                    }

                    SkinnedMeshRenderer[] subskinsInPart = null;

                    SkinnedMeshRenderer oldSubpartSkin = subPart.SubpartModel.GetComponentInChildren<SkinnedMeshRenderer>();

                    if (oldSubpartSkin != null)
                    {
                        GameObject newSubSkinobj = GameObject.Instantiate(subPart.SubpartModel);

                        // A subpart whose AttachBoneName is not among the mother's bones is logged
                        // and skipped.
                        Transform pare = MatcherBones.Find((b) => { return b.name.Equals(subPart.AttachBoneName, StringComparison.Ordinal); });

                        if (pare == null)
                        {
                            Debug.LogWarningFormat(" 没有找到subpart：{0} 所要挂载的骨骼：{1}", subPart.SubpartModel.name, subPart.AttachBoneName);
                            continue;
                        }

                        //把挂在这个parentbone上的所有bone都加到matherbones里面去
                        Transform SubPartAttachbone = Owner.AvatarRole.FindBone("Subpart_" + subPart.PartName + "_" + subPart.SubpartModel.name);

                        // When the role has a bone named Subpart_<PartName>_<model name>, that
                        // bone and every transform below it join the mother's bone list, each
                        // once.
                        if (SubPartAttachbone != null)
                        {
                            List<Transform> tempmatherbones = matherSkin.bones.ToList();
                            Transform[] trans = SubPartAttachbone.GetComponentsInChildren<Transform>();
                            foreach (var item in trans)
                            {
                                tempmatherbones.AddIfNotExsit(item);
                            }

                            matherSkin.bones = tempmatherbones.ToArray();
                        }

                        // Parenting with an identity local transform and then unparenting leaves
                        // the copy at the attach bone's world position and rotation.
                        newSubSkinobj.transform.SetParent(pare);
                        newSubSkinobj.transform.localPosition = Vector3.zero;
                        newSubSkinobj.transform.localRotation = Quaternion.identity;
                        newSubSkinobj.transform.localScale = Vector3.one;
                        newSubSkinobj.transform.parent = null;
                        subparttest.Add(newSubSkinobj);

                        subskinsInPart = newSubSkinobj.GetComponentsInChildren<SkinnedMeshRenderer>();

                        if (subskinsInPart.Length > 1)
                        {
                            // With several renderers, each mesh name is tagged with the running
                            // vertex offset of the meshes before it. Example: meshes of 120 and 80
                            // vertices get offsets 0 and 120.
                            int startindex = 0;
                            for (int j = 0; j < subskinsInPart.Length; j++)
                            {
                                subskinsInPart[j].name = oldSubpartSkin.name + "test";

                                if (j - 1 >= 0)
                                {
                                    startindex += subskinsInPart[j - 1].sharedMesh.vertexCount;
                                }

                                Mesh tempmesh = subskinsInPart[j].sharedMesh;
                                tempmesh.name += "_ShareSameVexBoneInfo_" + startindex + "_end";
                                // Rebaking turns each mesh into posed coordinates with matching
                                // bind poses before the merge.
                                RefreshBindPosForMeshVertex(subskinsInPart[j]);

                                subSkinswithMatchBSInfo.Add(subskinsInPart[j]);
                                // virtualInfos is keyed by mesh name, so names must be unique
                                // across subparts, or Dictionary.Add throws.
                                virtualInfos.Add(subskinsInPart[j].sharedMesh.name, subPart.VertexBoneInfos);
                            }
                        }
                        else
                        {
                            subskinsInPart[0].name = oldSubpartSkin.name + "test";
                            RefreshBindPosForMeshVertex(subskinsInPart[0]);
                            subSkinswithMatchBSInfo.Add(subskinsInPart[0]);
                            virtualInfos.Add(subskinsInPart[0].sharedMesh.name, subPart.VertexBoneInfos);
                        }
                    }
                }

            }

            // The temporary subpart copies are destroyed at once after the merge, from last to
            // first.
            UCombineSkinnedMgr.CombineObject(CombineSkinObj.transform, matherSkin, subSkinswithMatchBSInfo, virtualInfos);

            for (int j = subparttest.Count - 1; j >= 0; j--)
                if (subparttest[j] != null)
                    GameObject.DestroyImmediate(subparttest[j]);
            //-----------------

            //合并每个部件自身的BS
            Dictionary<string, SubpartBSInfo> totalBSInfos = new Dictionary<string, SubpartBSInfo>();
            // Blend shapes are combined per head shape name, and empty names are skipped; shapes
            // that exist only in subparts are not included.
            var headbsinfolist = SpecialBSDataFromAdd.Keys;
            foreach (var bsname in headbsinfolist)
            {
                if (string.IsNullOrEmpty(bsname))
                {
                    continue;
                }
                else
                {
                    foreach (var part in subparts)
                    {
                        if (part.SubpartModel == null || !part.isSupportSelfAdaption)
                        {
                            continue;
                        }
                        else
                        {
                            SkinnedMeshRenderer[] skinmeshs = part.SubpartModel.GetComponentsInChildren<SkinnedMeshRenderer>();
                            if (skinmeshs == null || skinmeshs.Length == 0)
                            {
                                Debug.Log("the subspart SkinnedMeshRenderer is null!" + part.SubpartModel.name);
                                continue;
                            }

                            // totalCount sums all renderers of the subpart, so a subpart without
                            // this shape contributes that many zero deltas.
                            int totalCount = 0;
                            foreach (var item in skinmeshs)
                            {
                                totalCount += item.sharedMesh.vertexCount;
                            }

                            if (skinmeshs[0].sharedMesh == null)
                            {
                                Debug.Log("the subspart sharemesh is null!" + part.SubpartModel.name);
                                continue;
                            }

                            Nullable<SubpartBSInfo> bsinfo = part.GetBsinfoByName(bsname);

                            if (!bsinfo.HasValue)
                            {
                                SubpartBSInfo nullbsinfo = new SubpartBSInfo();
                                nullbsinfo.ByteName = bsname;
                                nullbsinfo.DeltaVertices = new Vector3[totalCount];
                                nullbsinfo.DeltaNormals = new Vector3[totalCount];
                                nullbsinfo.DeltaTagents = new Vector3[totalCount];

                                // Example: subpart A has smile with 100 deltas and subpart B lacks
                                // it with 40 vertices. The entry ends with 140 deltas, the last 40
                                // zero, in subpart order.
                                if (totalBSInfos.ContainsKey(bsname))
                                {
                                    SubpartBSInfo bsch = new SubpartBSInfo();
                                    bsch.ByteName = bsname;
                                    SubpartBSInfo oldinfo = totalBSInfos[bsname];
                                    List<Vector3> dlver = oldinfo.DeltaVertices.ToList();
                                    dlver.AddRange(nullbsinfo.DeltaVertices);
                                    List<Vector3> delnor = oldinfo.DeltaNormals.ToList();
                                    delnor.AddRange(nullbsinfo.DeltaNormals);
                                    List<Vector3> delta = oldinfo.DeltaTagents.ToList();
                                    delta.AddRange(nullbsinfo.DeltaTagents);

                                    bsch.DeltaVertices = dlver.ToArray();
                                    bsch.DeltaNormals = delnor.ToArray();
                                    bsch.DeltaTagents = delta.ToArray();
                                    totalBSInfos[bsname] = bsch;
                                }
                                else
                                {
                                    totalBSInfos.AddIfNotExsit(bsname, nullbsinfo);
                                }

                            }
                            else
                            {
                                // An existing entry grows by appending; a first entry for the name
                                // is stored as it is.
                                if (totalBSInfos.ContainsKey(bsname))
                                {
                                    SubpartBSInfo oldbsinfo = totalBSInfos[bsname];

                                    List<Vector3> dlver = oldbsinfo.DeltaVertices.ToList();
                                    dlver.AddRange(bsinfo.Value.DeltaVertices);
                                    List<Vector3> delnor = oldbsinfo.DeltaNormals.ToList();
                                    delnor.AddRange(bsinfo.Value.DeltaNormals);
                                    List<Vector3> delta = oldbsinfo.DeltaTagents.ToList();
                                    delta.AddRange(bsinfo.Value.DeltaTagents);

                                    oldbsinfo.DeltaVertices = dlver.ToArray();
                                    oldbsinfo.DeltaNormals = delnor.ToArray();
                                    oldbsinfo.DeltaTagents = delta.ToArray();
                                    totalBSInfos[bsname] = oldbsinfo;

                                }
                                else
                                {
                                    totalBSInfos.AddIfNotExsit(bsname, bsinfo.Value);
                                }
                            }
                        }
                    }

                }
            }

            //-------------------以下是将身体部件的BS和头的BS融合---------------------
            //BSInfo 的name 等价于 subpartBSInfo 的byteName
            //将不同部位融合，生成顶点属性
            List<SubpartBSInfo> subBsinfos = CombineBSVertices(SpecialBSDataFromAdd, totalBSInfos);

            //创建mesh 
            SkinnedMeshRenderer mRender = UCombineSkinnedMgr.CombineBSInfos(CombineSkinObj, subBsinfos);

            // The mother renderer's object is detached so that destroying the wrapper copy does
            // not take it along. Destroy is deferred to the end of the frame.
            matherSkin.transform.parent = null;
            GameObject.Destroy(CombineSkinObj);
            return mRender;
        }

        /// <summary>
        /// Per-bone matrix: the fixed mesh rotation times the bone's current local-to-world matrix
        /// times the mesh's own bind pose, which is Unity's skinning transform rotated by that
        /// matrix. bindposes needs at least as many entries as bones.
        /// </summary>
        private void CaculateAllBonesMatrixes(Transform[] bones, Matrix4x4[] bindposes, out List<Matrix4x4> BonesMatrixInMesh)
        {
            //模型的旋转角度
            Matrix4x4 MeshRotationmatrix = ApplySkeleton.GetMeshRotationMatrix();
            BonesMatrixInMesh = new List<Matrix4x4>();

            for (int i = 0; i < bones.Length; i++)
            {
                BonesMatrixInMesh.Add(MeshRotationmatrix * bones[i].localToWorldMatrix * bindposes[i]);
            }
        }

        //将模型顶点根据骨骼权重从mesh空间，进入世界空间（SkinnedMeshRenderer）
        private Vector3 ChangeMeshVertextoWorld(Vector3 VPosInMesh, BoneWeight bw, Matrix4x4[] matrixs)
        {
            // A linear blend of four bone transforms: each matrix maps the mesh-space point, and
            // the results are summed by weight. Example: weights 0.75 and 0.25 on bones 2 and 5
            // give 0.75·M2·p + 0.25·M5·p.
            int index0 = Mathf.Clamp(bw.boneIndex0, 0, matrixs.Length);
            int index1 = Mathf.Clamp(bw.boneIndex1, 0, matrixs.Length);
            int index2 = Mathf.Clamp(bw.boneIndex2, 0, matrixs.Length);
            int index3 = Mathf.Clamp(bw.boneIndex3, 0, matrixs.Length);

            float weight1 = bw.weight0;
            float weight2 = bw.weight1;
            float weight3 = bw.weight2;
            float weight4 = bw.weight3;
            Vector3 final_Vpos = matrixs[index0].MultiplyPoint(VPosInMesh) * weight1

                + matrixs[index1].MultiplyPoint(VPosInMesh) * weight2
                + matrixs[index2].MultiplyPoint(VPosInMesh) * weight3
                + matrixs[index3].MultiplyPoint(VPosInMesh) * weight4;

            return final_Vpos;
        }
        //刷新顶点的bindpose
        public void RefreshBindPosForMeshVertex(SkinnedMeshRenderer meshRender)
        {
            //1 获取所有顶点个数
            int vertexCount = meshRender.sharedMesh.vertexCount;

            // Rebakes a skinned mesh into its current pose. Each vertex becomes R·Σ
            // w·L2W·bindpose·v, with R the mesh rotation matrix, and each new bind pose is the
            // bone's world-to-local matrix times R inverse. Skinning the new data at the same pose
            // gives Σ w·L2W·W2L·R⁻¹·v' = R⁻¹·v' for weights summing to one, the old skinned
            // position. A copied mesh is assigned.
            Vector3[] getvertex = new Vector3[vertexCount];

            //产出新的mesh 
            Mesh newmesh = GameObject.Instantiate(meshRender.sharedMesh);

            //新的匹配矩阵
            List<Matrix4x4> BindPoseMatrixs = new List<Matrix4x4>();

            //player需要用到的变量
            Vector3[] orginvertex = meshRender.sharedMesh.vertices;
            BoneWeight[] bws = meshRender.sharedMesh.boneWeights;
            Matrix4x4[] matrixs_orgin = meshRender.sharedMesh.bindposes;
            Transform[] bones = meshRender.bones;

            //计算骨骼矩阵
            List<Matrix4x4> BonesMatrixInMesh = null;

            // Uses the mesh's current bind poses, so the baked positions match what the renderer
            // showed before.
            CaculateAllBonesMatrixes(bones, matrixs_orgin, out BonesMatrixInMesh);

            //根据每个顶点 相关联的骨骼，获取矩阵，通过mesh空间的vertex坐标，获得世界空间的坐标
            for (int i = 0; i < vertexCount; i++)
            {
                Vector3 singlePosInMesh = orginvertex[i];
                Vector3 singlePosInWorld = ChangeMeshVertextoWorld(singlePosInMesh, bws[i], BonesMatrixInMesh.ToArray());

                getvertex[i] = singlePosInWorld;
            }

            //获取所有模型的匹配点，因为下面的代码，出现了body模型沿x／y／z轴 转90度情况下的坐标系位移问题，因此勇敢的将他变换到和wrap坐标系相同，为了保证以后的操作不会出现错误，这里统一修改了bindpose

            //获取模型转角矩阵
            Matrix4x4 MeshRotationmatrix = ApplySkeleton.GetMeshRotationMatrix().inverse;

            for (int i = 0; i < bones.Length; i++)
            {
                Matrix4x4 originmatrix1 = new Matrix4x4();
                originmatrix1 = bones[i].worldToLocalMatrix * MeshRotationmatrix;
                BindPoseMatrixs.Add(originmatrix1);
            }

            // Bind poses, then weights, then vertices are set on the copy, and then the copy
            // replaces the renderer's shared mesh.
            newmesh.bindposes = BindPoseMatrixs.ToArray();
            //重置骨骼权重
            newmesh.boneWeights = meshRender.sharedMesh.boneWeights;
            //regen＿vertex
            newmesh.vertices = getvertex;
            meshRender.sharedMesh = newmesh;
        }
        /// <summary>
        /// Concatenates the arrays, the first array's items then the second's.
        /// </summary>
        private List<Vector3> CombineVertices(Vector3[] vecticetoCombine1, Vector3[] vecticetoCombine2)
        {
            List<Vector3> orginVertices = new List<Vector3>();
            orginVertices.AddRange(vecticetoCombine1);
            orginVertices.AddRange(vecticetoCombine2);

            return orginVertices;
        }

        /// <summary>
        /// Same concatenation for normals, in the same order.
        /// </summary>
        private List<Vector3> CombineNormals(Vector3[] NormalstoCombine1, Vector3[] NormalstoCombine2)
        {
            List<Vector3> orginNormals = new List<Vector3>();

            orginNormals.AddRange(NormalstoCombine1);
            orginNormals.AddRange(NormalstoCombine2);

            return orginNormals;
        }

        //获取obj上mesh上的BS差值顶点
        public Dictionary<string, BSInfo> GetHeadOriginBS(GameObject headObj)
        {
            // Reads frame 0 of every blend shape on the first renderer under the object into a
            // name-keyed map, with one delta per vertex in each array. The renderer must exist,
            // and blend shape names must be unique for Dictionary.Add.
            Dictionary<string, BSInfo> _infoList = new Dictionary<string, BSInfo>();

            SkinnedMeshRenderer skin = headObj.GetComponentInChildren<SkinnedMeshRenderer>();

            if (skin == null)
                skin = headObj.GetComponentInChildren<SkinnedMeshRenderer>();

            Mesh mesh = skin.sharedMesh;
            int bsCount = mesh.blendShapeCount;
            int vertexCount = mesh.vertexCount;

            for (var i = 0; i < bsCount; i++)
            {
                Vector3[] deltaVertices = new Vector3[vertexCount];
                Vector3[] deltaNormals = new Vector3[vertexCount];
                Vector3[] deltaTangents = new Vector3[vertexCount];

                string name = mesh.GetBlendShapeName(i);

                mesh.GetBlendShapeFrameVertices(i, 0, deltaVertices, deltaNormals, deltaTangents);

                BSInfo bsdata = new BSInfo();
                bsdata.name = name;
                bsdata.deltaVertices = deltaVertices;
                bsdata.deltaNormals = deltaNormals;
                bsdata.deltaTagents = deltaTangents;
                _infoList.Add(name, bsdata);

            }
            return _infoList;
        }

        //分组合并BSInfo
        public void GetBS(Dictionary<string, Vector3[]> veclist, out Dictionary<string, BSInfo> allBSInfoList)
        {
            // Groups delta arrays into BSInfo by file base name. The last underscore segment picks
            // the slot: Vertex gives vertices, Normal gives normals, anything else gives tangents.
            // The rest is the shape name. Entries of one shape must be adjacent, since a group is
            // stored when the name changes and the last one after the final entry.
            string curBSName = "";
            allBSInfoList = new Dictionary<string, BSInfo>();
            BSInfo bsData = new BSInfo();
            int handledCount = 0;

            foreach (var vectorclist in veclist)
            {
                string baseFileName = Path.GetFileNameWithoutExtension(vectorclist.Key);
                // Example: arm_Vertex.bytes, arm_Normal.bytes and leg_Vertex.bytes give shapes arm
                // and leg, with arm holding vertices and normals.
                string[] splitedfilenames = baseFileName.Split('_');

                //bsinfo 顶点文件名
                string bodypartname = baseFileName.Replace("_" + splitedfilenames[splitedfilenames.Length - 1], "");

                if (curBSName == "")
                {
                    curBSName = bodypartname;
                    bsData = new BSInfo();
                    bsData.name = bodypartname;
                }
                else if (curBSName != bodypartname)
                {
                    //筛选同名bodypart的所有vector数据
                    allBSInfoList.Add(bsData.name, bsData);
                    Debug.LogFormat("bs name : {0} ", bsData.name);
                    bsData = new BSInfo();
                    bsData.name = bodypartname;
                    curBSName = bodypartname;
                }

                string propertyAtrribute = splitedfilenames[splitedfilenames.Length - 1];
                if (propertyAtrribute.Contains("Vertex"))
                {
                    bsData.deltaVertices = vectorclist.Value;
                }
                else if (propertyAtrribute.Contains("Normal"))
                {
                    bsData.deltaNormals = vectorclist.Value;
                }
                else
                {
                    bsData.deltaTagents = vectorclist.Value;
                }

                handledCount++;
                // The final group has no following name change, so it is stored once every entry
                // has been handled.
                if (handledCount == veclist.Count)
                {
                    allBSInfoList.Add(bsData.name, bsData);
                }
            }
        }

        //合并BS信息
        public List<SubpartBSInfo> CombineBSVertices(Dictionary<string, BSInfo> BSInfosHead, Dictionary<string, SubpartBSInfo> BSInfosPlugin)
        {
            // Builds one SubpartBSInfo per head shape. Without subpart shapes, the head arrays are
            // used as they are. Otherwise each name must also exist in BSInfosPlugin, and the
            // subpart deltas come first, followed by the head deltas. Example: 500 subpart and
            // 3000 head deltas give 3500, with indices 0 to 499 from subparts.
            List<SubpartBSInfo> finallBSInfos = new List<SubpartBSInfo>();

            if (BSInfosPlugin == null || BSInfosPlugin.Count == 0)
            {
                foreach (var bsinfo in BSInfosHead)
                {
                    string bsname = bsinfo.Key;
                    SubpartBSInfo subbs = new SubpartBSInfo();
                    subbs.ByteName = bsname;
                    subbs.DeltaVertices = bsinfo.Value.deltaVertices;
                    subbs.DeltaNormals = bsinfo.Value.deltaNormals;
                    subbs.DeltaTagents = bsinfo.Value.deltaTagents;
                    finallBSInfos.Add(subbs);
                }
                return finallBSInfos;
            }
            else
            {
                foreach (var bsinfoHead in BSInfosHead)
                {
                    string bsname = bsinfoHead.Key;

                    Vector3[] deltavertices = new Vector3[BSInfosHead[bsname].deltaVertices.Length + BSInfosPlugin[bsname].DeltaVertices.Length];
                    Vector3[] deltanomals = new Vector3[BSInfosHead[bsname].deltaNormals.Length + BSInfosPlugin[bsname].DeltaNormals.Length];
                    Vector3[] deltatangents = new Vector3[BSInfosHead[bsname].deltaTagents.Length + BSInfosPlugin[bsname].DeltaTagents.Length];

                    List<Vector3> delv = new List<Vector3>();
                    delv.AddRange(BSInfosPlugin[bsname].DeltaVertices);
                    delv.AddRange(BSInfosHead[bsname].deltaVertices);
                    deltavertices = delv.ToArray();

                    List<Vector3> deln = new List<Vector3>();
                    deln.AddRange(BSInfosPlugin[bsname].DeltaNormals);
                    deln.AddRange(BSInfosHead[bsname].deltaNormals);
                    deltanomals = deln.ToArray();


                    List<Vector3> deldel = new List<Vector3>();
                    deldel.AddRange(BSInfosPlugin[bsname].DeltaTagents);
                    deldel.AddRange(BSInfosHead[bsname].deltaTagents);
                    deltatangents = deldel.ToArray();

                    SubpartBSInfo subbs = new SubpartBSInfo();
                    subbs.ByteName = bsname;
                    subbs.DeltaVertices = deltavertices;
                    subbs.DeltaNormals = deltanomals;
                    subbs.DeltaTagents = deltatangents;
                    finallBSInfos.Add(subbs);
                }
                return finallBSInfos;
            }
        }

        /// <summary>
        /// Groups new parts by PartName. Within a group, a later part with the same GetPartName
        /// replaces the earlier one at its position, and other parts are appended. Each group then
        /// goes to AddSkinPartToRole. Example: [Top/a, Top/b, Top/a'] gives Top → [a', b].
        /// </summary>
        public void AddPartsToRole(List<RolePartObj> newparts)
        {
            Dictionary<string, List<RolePartObj>> Models = new Dictionary<string, List<RolePartObj>>();

            foreach (var part in newparts)
            {
                //判断字典中是否存在此类型的RoleModel
                if (!Models.ContainsKey(part.PartName))
                {
                    //如果没有添加一个新的字段
                    List<RolePartObj> models = new List<RolePartObj>();
                    models.Add(part);
                    Models.Add(part.PartName, models);
                }
                else
                {
                    if (null != Models[part.PartName])
                    {
                        //如果这个骨骼列表中没有存在这个prtname,那么就添加
                        if (!Models[part.PartName].Exists((p) => { return p.GetPartName() == part.GetPartName(); }))
                        {
                            Models[part.PartName].Add(part);
                        }
                        else
                        {
                            int index = Models[part.PartName].FindIndex(p => { return p.GetPartName() == part.GetPartName(); });
                            if (index != -1)
                            {
                                Models[part.PartName][index] = part;
                            }
                        }
                    }
                }
            }

            foreach (var model in Models)
            {
                Owner.AvatarRole.AddSkinPartToRole(model.Key, model.Value);
            }
        }

        #endregion


        /// <summary>
        /// Per-part vertex, normal and tangent arrays under a body-part name.
        /// </summary>
        public struct MeshBaseVertexInfo
        {
            public string bodypart;
            public Vector3[] vertices;

            public Vector3[] normals;

            public Vector4[] tangents;
        }

        /// <summary>
        /// One weighted delta set for the delta sums. DeltaVecs holds one offset per vertex or
        /// normal, and persentage scales all of them; 0.5 adds half of each offset.
        /// </summary>
        public struct DeltaVerticesInfo
        {
            public float persentage;
            public Vector3[] DeltaVecs;
        }
    }
}
