/*
 * Drives an avatar's body-part meshes from weighted mesh deltas. Each entry of MeshDeltaIDs is
 * either a Dmap (an ID the resource manager recognises) or a morph name, and CacheDeltaWeights
 * holds one signed weight for it at the same index. Cache loads any missing Dmap and morph data
 * through promises and then runs CacheVerties. CacheVerties builds one CachedPartData per part
 * type: it bakes untargeted deltas into the base vertices, records targeted IDs as per-vertex
 * deltas or blend-shape channels, and skins the result through the bone matrices in
 * ModifiedBoneInfos. Once bCacheFinished is set, ModifyDeltaWeight re-evaluates every part from
 * that cache. Apply writes the weights back into the owner's data, pushes bone changes to the
 * Animator avatar and rebuilds the vertices.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
namespace HDAvatarEditer{

	/// <summary>
	/// The cached data is per-part vertex state (CachedDataType) and the modified data is bone
	/// state (ModifiedDataType). MeshDeltaIDs and CacheDeltaWeights are parallel arrays, so weight
	/// i always belongs to ID i, and every lookup by ID goes through GetDeltaWeight's index search.
	/// </summary>
	public class RealtimeModifierMeshDelta:RealtimeModifierBase<RealtimeModifierMeshDelta.CachedDataType,RealtimeModifierMeshDelta.ModifiedDataType>{
        public struct BoneModifyOffset
        {
            public string BoneName;
            public Vector3 PositionOffset;
            public Quaternion RotationOffset;
        }
        /// <summary>
        /// One targeted ID as recorded for one part during caching. In bone mode the
        /// Positive/Negative vertex and normal arrays hold per-vertex offsets and the channel
        /// fields keep their default 0. In blend-shape mode the arrays stay null and the channels
        /// index shapes added to the part, with -1 marking a side that has no shape.
        /// </summary>
        public struct DeltaIDInfo
        {
            public string DeltaIDName;
            public bool isMorph;
            public bool isModifyBone;
            public Vector3[] PositiveDeltaVertex;
            public Vector3[] NegativeDeltaVertex;
            public Vector3[] PositiveDeltaNormal;
            public Vector3[] NegativeDeltaNormal;
            public int PositiveBlendShapeChannel;
            public int NegativeBlendShapeChannel;
        }
        /// <summary>
        /// A class rather than a struct, so Parent links, foreach loops and list indexers over
        /// ModifiedBoneInfos all reach the same shared objects. The Bone* fields hold the current
        /// local transform and the Orgin* fields the unmodified one.
        /// </summary>
        public class ModifiedBoneData
        {
            public string BoneName;
            public Vector3 BonePosition;
            public Quaternion BoneRotation;
            public Vector3 BoneScale;
            public Matrix4x4 ShapeBindPose;
            public Matrix4x4 AnimBindPose;
            public ModifiedBoneData Parent;      // 在修改Bones列表的时候生成 用于生成对应Matrix4
            /// <summary>
            /// Product of the parent's BoneMatrix and this bone's local TRS. It is correct only if
            /// the parent's matrix was computed earlier in the same pass, which holds because
            /// ModifiedBoneInfos is filled parent-first.
            /// </summary>
            public Matrix4x4 BoneMatrix;

            public Vector3 OrginPosition;
            public Quaternion OrginRotation;
            public Vector3 OrginScale;

            /// <summary>
            /// 必须自己添加到父骨骼偏移
            /// </summary>
            public Vector3 ScaleOffset;

            /// <summary>
            /// Built the same way as BoneMatrix, but from the Orgin* local values. Non-human bones
            /// read it in CaculateAllBonesMatrixes(Transform[]), and CaculateDeltaPos reads it as
            /// well.
            /// </summary>
            public Matrix4x4 OrginBoneMatrix;

            /// <summary>
            /// Chosen instead of ShapeBindPose in CaculateAllBonesMatrixes(string[], bool) when the
            /// part's isinflueceByModelBone flag is set.
            /// </summary>
            public Matrix4x4 BposeWithoutModelBone;
        }
        /// <summary>
        /// A struct, so changes made through a copy do not reach the copy stored in a list.
        /// CacheVerties therefore writes the finished value back into PartDatas at the end. The
        /// vertex and normal arrays inside it are references, however, and are shared between
        /// copies.
        /// </summary>
        public struct CachedPartData
        {
            public string PartName;
            private Vector3[] inputVertices;               // 输入Mesh.vertices
            private Vector3[] inputNormals;
            public Vector3[] InputVertices
            {
                get { return inputVertices; }
                private set
                {
                    inputVertices = value;
                }
            }

            public Vector3[] InputNormals
            {
                get { return inputNormals; }
                private set
                {
                    inputNormals = value;
                }
            }
            public DeltaIDInfo[] EffectiveDeltaIDs;
            /// <summary>
            /// Reuses the existing array when its length matches and reallocates otherwise. The
            /// elements are then copied one by one, so the caller's list is not aliased afterwards.
            /// A null list throws on Count.
            /// </summary>
            public void SetInputVertices(List<Vector3> InputVerts)
            {
                if(InputVertices == null || InputVertices.Length != InputVerts.Count)
					InputVertices = new Vector3[InputVerts.Count];
                for(int i = 0; i < InputVertices.Length; i ++)
                {
                    InputVertices[i] = InputVerts[i];
                }
            }
            public void SetInputVertices(Vector3[] InputVerts)
            {
                if (InputVertices == null || InputVertices.Length != InputVerts.Length)
                    InputVertices = new Vector3[InputVerts.Length];
                for (int i = 0; i < InputVertices.Length; i++)
                {
                    InputVertices[i] = InputVerts[i];
                }
            }
            /// <summary>
            /// The copy loop is bounded by InputVertices.Length, so vertices must be set first, and
            /// with the same count as the normals.
            /// </summary>
            public void SetInputNormals(List<Vector3> InputNorms)
            {
                if (InputNormals == null || InputNormals.Length != InputNorms.Count)
					InputNormals = new Vector3[InputNorms.Count];
                for (int i = 0; i < InputVertices.Length; i++)
                {
                    InputNormals[i] = InputNorms[i];
                }
            }
            public void SetInputNormals(Vector3[] InputNorms)
            {
                if (InputNormals == null || InputNormals.Length != InputNorms.Length)
                    InputNormals = new Vector3[InputNorms.Length];
                for (int i = 0; i < InputVertices.Length; i++)
                {
                    InputNormals[i] = InputNorms[i];
                }
            }

            /// <summary>
            /// Adds the deltas element by element, for example (1,0,0)+(0,0.5,0) gives (1,0.5,0). A
            /// null or empty delta array is a no-op. With no vertices yet, a zero array is
            /// allocated, so the deltas become the values. The loop runs over InputVertices.Length,
            /// so AddVertices must be at least that long.
            /// </summary>
            public void AddInputVertices(Vector3[] AddVertices)
            {
                if (AddVertices == null || AddVertices.Length == 0)
                    return;
                if(InputVertices == null)
                    InputVertices = new Vector3[AddVertices.Length];
                for (int i = 0; i < InputVertices.Length; i++)
                {
                    InputVertices[i] +=  AddVertices[i];
                }
            }

            public void AddInputNormals(Vector3[] AddNormals)
            {
                if (AddNormals == null || AddNormals.Length == 0)
					return;
				if (InputNormals == null)
					InputNormals = new Vector3[AddNormals.Length];
				for (int i = 0; i < InputNormals.Length; i++)
                {
                    InputNormals[i] += AddNormals[i];
                }
            }
        };
        /// <summary>
        /// Holds one entry per part type. QueryPartCache looks entries up by PartName.
        /// </summary>
        public struct CachedDataType
        {
            public CachedPartData[] PartDatas;
        }
        /// <summary>
        /// The type field decides which value is read: Position reads LocalPositionOffset, Rotation
        /// reads LocalRotationOffset and Scale reads LocalScaleMultiplier.
        /// </summary>
        public struct ModifiedBoneOffset
        {
            public string BoneName;
            public UnityEngine.Vector3 LocalPositionOffset;
            public UnityEngine.Quaternion LocalRotationOffset;
            public UnityEngine.Vector3 LocalScaleMultiplier;
            public RealtimeModifierAdjustBone.AdjustType type;
        }
        public struct MeshDeltaBoneOffset
        {
            public string MeshDeltaID;
            public ModifiedBoneOffset[] OffsetDatas;
        }
        /// <summary>
        /// UpdateDmapBoneInfo walks this list and applies each entry's offsets in turn through
        /// ApplyModificationToBone.
        /// </summary>
        List<MeshDeltaBoneOffset> MeshDeltaBoneOffsets = new List<MeshDeltaBoneOffset>();
		public struct ModifiedDataType
        {
            public ModifiedBoneData[] BoneDatas;
        }
        /// <summary>
        /// A numeric ID accepted by IsDmapID is handled as a Dmap and any other ID as a morph name.
        /// Cache and CacheVerties skip null or empty entries.
        /// </summary>
        public string[] MeshDeltaIDs;
        public string MeshDeltaIDInData;
        /// <summary>
        /// Set to true only at the end of CacheVerties. Until then ModifyDeltaWeight returns null
        /// and Apply only sets IsCleanCached.
        /// </summary>
        public bool bCacheFinished = false;
        /// <summary>
        /// While this is true, CacheVerties returns at once. Apply sets it when it runs before
        /// caching has finished, so a pending cache pass does nothing.
        /// </summary>
        public bool IsCleanCached = false;
        /// <summary>
        /// Decides for every part whether Dmap deltas are kept as vertex offsets (bone mode) or
        /// turned into blend shapes. CacheVerties overwrites it for each Dmap ID it finds, so the
        /// last one wins. For example, with IDs ["101","102"], where 101 adjusts bones and 102 does
        /// not, the value ends up false.
        /// </summary>
        bool isModifyBones = false; //配置是否作用到骨骼
        /// <summary>
        /// Filled depth-first, with each parent before its children, by CollectModifiedBoneInfo.
        /// The matrix passes below rely on that order.
        /// </summary>
        List<ModifiedBoneData> ModifiedBoneInfos = new List<ModifiedBoneData>();
        /// <summary>
        /// The array is stored by reference, not copied, and it must line up with MeshDeltaIDs.
        /// Before caching finishes the weights are only remembered and null is returned. Afterwards
        /// the result is the list of PartName values of the parts whose cache has effective IDs.
        /// </summary>
        public List<string> ModifyDeltaWeight(float[] InPercentages)
        {
            CacheDeltaWeights = InPercentages;
            if (!bCacheFinished)
                return null;
            return UpdateVertices();
        }

        public float[] CacheDeltaWeights { get; set; }
        /// <summary>
        /// A linear search by name that takes the first match. An unknown name gives 0. For
        /// example, with IDs ["a","b"] and weights [0.3,-0.5], GetDeltaWeight("b") returns -0.5.
        /// </summary>
        public float GetDeltaWeight(string name)
        {
            int Index = MeshDeltaIDs.ToList().FindIndex(t => t == name);
            if (Index < 0)
                return 0;
            return CacheDeltaWeights[Index];
        }

        /// <summary>
        /// Looks up each bone by name. A bone missing from ModifiedBoneInfos leaves a null at its
        /// index, so the output stays aligned with the input, and the callers then dereference
        /// every entry.
        /// </summary>
        ModifiedBoneData[] GetBoneInfos(Transform[] Bones)
        {
            List<ModifiedBoneData> datalist = new List<ModifiedBoneData>();
            foreach (var bone in Bones)
            {
                ModifiedBoneData data = ModifiedBoneInfos.Find(i => i.BoneName == bone.name);

                datalist.Add(data);
            }
            return datalist.ToArray();
        }
        /// <summary>
        /// Same as the Transform overload, but keyed by name. Callers therefore need every name
        /// present in ModifiedBoneInfos.
        /// </summary>
        ModifiedBoneData[] GetBoneInfos(string[] BonesName)
        {
            List<ModifiedBoneData> datalist = new List<ModifiedBoneData>();
            foreach (var bonename in BonesName)
            {
                ModifiedBoneData data = ModifiedBoneInfos.Find(i => i.BoneName == bonename);

                datalist.Add(data);
            }
            return datalist.ToArray();
        }

        /// <summary>
        /// Compares the root-to-bottom vector of the original skeleton (from boneinfos'
        /// BoneMatrixToWorld) with the one built from ModifiedBoneInfos' OrginBoneMatrix, and
        /// returns only the y difference. For example, with original root (0,1,0) and bottom
        /// (0,0,0), and modified root (0,1.2,0) and bottom (0,0.1,0), the result is 1 - 1.1 = -0.1
        /// and distanceInBone is 1. If "Bip_root" or the bottom bone is missing from
        /// ModifiedBoneInfos, FindIndex gives -1 and the indexer throws.
        /// </summary>
        float CaculateDeltaPos(string BottomBoneName, List<BoneInfo> boneinfos, ref float distanceInBone)
        {
            //得到修改过的根节点数值和根节点数值
            string MidlleBoneName = "Bip_root";
            int ModifiedRootBoneIndex = ModifiedBoneInfos.FindIndex(i => i.BoneName == MidlleBoneName);
            var ModifiedRootBone = ModifiedBoneInfos[ModifiedRootBoneIndex];            //修改过的根节点数值
            // Transforming the origin with MultiplyPoint reads the translation of the matrix,
            // which is the bone's position in that space.
            Vector3 ModifiedOriginMiddlePos = ModifiedRootBone.OrginBoneMatrix.MultiplyPoint(Vector3.zero);

            int OriginRootBoneIndex = boneinfos.FindIndex(i => i.BoneName == MidlleBoneName);
            Vector3 OriginRootPos = boneinfos[OriginRootBoneIndex].BoneMatrixToWorld.MultiplyPoint(Vector3.zero);    //原来的根节点数值

            //得到修改过的底部骨骼和原来底部骨骼的位置
            int ModifiedBottomBoneIndex = ModifiedBoneInfos.FindIndex( i=> i.BoneName == BottomBoneName);
            var ModifiedBottomBone = ModifiedBoneInfos[ModifiedBottomBoneIndex];
            Vector3 ModifiedBottomPos = ModifiedBottomBone.OrginBoneMatrix.MultiplyPoint(Vector3.zero);//修改过的底部骨骼

            var OriginBottomBone = boneinfos.Find(i => i.BoneName == BottomBoneName);
            Vector3 OriginBottomPos = OriginBottomBone.BoneMatrixToWorld.MultiplyPoint(Vector3.zero);    //原来的底部骨骼

            Vector3 ModifiedRelativePos = ModifiedOriginMiddlePos - ModifiedBottomPos;  //修改过的部分骨骼相对
            Vector3 OriginRelativePos = OriginRootPos - OriginBottomPos;                //原来的部分骨骼相对
            Vector3 DeltaPos = OriginRelativePos - ModifiedRelativePos; //修改过的根骨骼与修改过的底部骨骼的距离  和原来的根骨骼与修改过的底部骨骼的距离之差

            // The out value is the length of the original root-to-bottom vector, not of the
            // difference.
            distanceInBone = OriginRelativePos.magnitude;

            return DeltaPos.y;
        }
        /// <summary>
        /// Rebuilds the Animator avatar from the current BoneInfos. It must therefore run after
        /// SaveSkeletonInfos, as ApplyBone does. Root motion is switched off while the avatar is
        /// swapped and is set to true afterwards, whatever it was before.
        /// </summary>
        public void ChangeAvatar()
        {
            List<BoneInfo> infos = new List<BoneInfo>(Owner.AvatarRole.BoneInfos);
            Animator at = Owner.AvatarRole.GetComponent<Animator>();
            at.applyRootMotion = false;
            var avatar = Owner.AvatarRole.CreateNewAvatar(infos.ToArray());
            Owner.AvatarRole.avatar = avatar;
            at.applyRootMotion = true;
        }

        /// <summary>
        /// Collects the bones from RootBone and then fills both matrix chains in list order.
        /// Because collection is pre-order, each Parent's matrices are ready before its children
        /// read them.
        /// </summary>
        void UpdateModifiedBoneInfo()
        {
            CollectModifiedBoneInfo(ref ModifiedBoneInfos, Owner.AvatarRole.RootBone);
            foreach (var bone in ModifiedBoneInfos)
            {
                if (bone.Parent == null)
                {
                    bone.BoneMatrix = Matrix4x4.TRS(bone.BonePosition, bone.BoneRotation, bone.BoneScale);
                    bone.OrginBoneMatrix = Matrix4x4.TRS(bone.OrginPosition, bone.OrginRotation, bone.OrginScale);
                }
                else
                {
                    bone.BoneMatrix = bone.Parent.BoneMatrix * Matrix4x4.TRS(bone.BonePosition, bone.BoneRotation, bone.BoneScale);
                    bone.OrginBoneMatrix = bone.Parent.OrginBoneMatrix * Matrix4x4.TRS(bone.OrginPosition, bone.OrginRotation, bone.OrginScale);
                }
            }
        }

        /// <summary>
        /// A pre-order recursion over the transform tree. A node with no BoneInfo returns before
        /// recursing, so its whole subtree is left out. The Parent is found by name among the
        /// entries already collected. For RootBone itself, whose transform parent is not in the
        /// list, Find returns null, and the bone is treated as a root.
        /// </summary>
        void CollectModifiedBoneInfo(ref List<ModifiedBoneData> datalist, Transform node)
        {
            BoneInfo? queried = Owner.AvatarRole.QueryBoneInfo(info => info.BoneName == node.name);
            if (!queried.HasValue)
                return;
            BoneInfo boneinfo = queried.Value;
            ModifiedBoneData data = new ModifiedBoneData
            {
                BoneName = node.gameObject.name,
                BonePosition = boneinfo.LocalTranslate,
                BoneRotation = boneinfo.LocalRotation,
                BoneScale = boneinfo.LocalScale,
                OrginPosition = boneinfo.OriginTranslation,
                OrginRotation = boneinfo.OriginRotation,
                OrginScale = boneinfo.OriginScale,
                ShapeBindPose = boneinfo.BindPoseForShapeMatrix,
                AnimBindPose = boneinfo.BindPoseForAnimMatrix,
                Parent = (node.parent == null) ? null : datalist.Find(d => d.BoneName == node.parent.gameObject.name),
                BposeWithoutModelBone = boneinfo.BPoseForShapeWithoutModelBone,
            };
            datalist.Add(data);
            int childcount = node.childCount;
            for (int i = 0; i < childcount; i++)
            {
                CollectModifiedBoneInfo(ref datalist, node.GetChild(i));
            }
        }

        /// <summary>
        /// Clears the blend shapes that CacheVerties added for modification.
        /// </summary>
        public override void Clean()
        {
            Owner.AvatarRole.ClearBlendShapesForModify();
        }

        /// <summary>
        /// Builds a full BoneInfo array in the order of the avatar's BoneInfos. Bones without a
        /// modified entry are copied unchanged. The others take their local values and bind poses
        /// from the modified data, with a parent world matrix of Parent.BoneMatrix, or identity at
        /// the root. The array is saved before ChangeAvatar because ChangeAvatar reads it back.
        /// </summary>
        void ApplyBone()
        {
            List<BoneInfo> Infos = new List<BoneInfo>();
            foreach (var info in Owner.AvatarRole.BoneInfos)
            {
                var modifiedInfo = ModifiedBoneInfos.Find(i => i.BoneName == info.BoneName);
                if (modifiedInfo == null || modifiedInfo.Equals(null))
                {
                    Infos.Add(info);
                    continue;
                }
                // OrginParentMatrixToWorld and BPoseForShapeWithoutModelBone are taken from the
                // existing info, because ModifiedBoneData has no parent-origin matrix field and
                // BposeWithoutModelBone is copied from the same info anyway.
                BoneInfo bi = new BoneInfo
                {
                    BoneName = modifiedInfo.BoneName,
                    LocalTranslate = modifiedInfo.BonePosition,
                    LocalRotation = modifiedInfo.BoneRotation,
                    LocalScale = modifiedInfo.BoneScale,
                    BoneParentMatrixToWorld = (modifiedInfo.Parent == null) ? Matrix4x4.identity : modifiedInfo.Parent.BoneMatrix,
                    BindPoseForShapeMatrix = modifiedInfo.ShapeBindPose,
                    BindPoseForAnimMatrix = modifiedInfo.AnimBindPose,

                    OriginTranslation = modifiedInfo.OrginPosition,
                    OriginRotation = modifiedInfo.OrginRotation,
                    OriginScale = modifiedInfo.OrginScale,
                    
                    OrginParentMatrixToWorld = info.OrginParentMatrixToWorld,       //不变
                    BPoseForShapeWithoutModelBone = info.BPoseForShapeWithoutModelBone,
                };
                Infos.Add(bi);
            }
            Owner.AvatarRole.SaveSkeletonInfos(Infos.ToArray());
            ChangeAvatar();
        }
        /// <summary>
        /// Recomputes each part's mesh on the CPU from its cached base vertices by summing weighted
        /// deltas. A part is skipped when it has no cache, no style descriptor, or no
        /// SkinnedMeshRenderer. Delta arrays whose length differs from the mesh vertex count are
        /// skipped instead of partly applied.
        /// </summary>
        void ApplyVertices()
        {
            foreach(var part in Owner.AvatarRole.ModelsInBody)
            {
                string PartType = part.GetPartName();
                var Cache = QueryPartCache(PartType);
                if (!Cache.HasValue)
                    continue;

                var partdesc = Owner.AvatarRole.StyleConfig.QueryPartDescriptor(part.PartName);
                if (!partdesc.HasValue)
                {
                    Debug.LogFormat("cannot find desc in rolestyleconfig partname:{0}", part.PartName);
                    continue;
                }

                if(part.model == null || part.model.GetComponent<SkinnedMeshRenderer>() == null)
                {
                    continue;
                }
                var renderer = part.model.GetComponent<SkinnedMeshRenderer>();
                int vertexcount = renderer.sharedMesh.vertexCount;
                if (renderer == null)
                    return;

                // Works on copies, so the cached base stays untouched and repeated calls do not
                // accumulate.
                List<Vector3> vertices = new List<Vector3>(Cache.Value.InputVertices);
                List<Vector3> normals = new List<Vector3>(Cache.Value.InputNormals);
                for (int i =0; i < MeshDeltaIDs.Length; i++)
                {
                    string ID = MeshDeltaIDs[i];
                    if (IsDmapID(ID))
                    {
                        if (!partdesc.Value.isAcceptDMap)
                            continue;

                        // The sign of the weight selects which Dmap variant is read: positive
                        // weights use the name from GetDmapNameByDmapId(ID, true), and zero or
                        // negative weights use the name for false.
                        string DmapID = CacheDeltaWeights[i] > 0.0f ? DMapLoadResult.GetDmapNameByDmapId(ID, true) : DMapLoadResult.GetDmapNameByDmapId(ID, false);
                        var dmapdata = Owner.Data.CombineDmapDatas.GetData(DmapID);
                        if (!dmapdata.HasValue || dmapdata.Value.DmapInfos == null || dmapdata.Value.DmapInfos.Count == 0)
                            continue;
                        int index = dmapdata.Value.DmapInfos.FindIndex(p => p.BodypartCate == PartType);
                        if (index == -1)
                            continue;

                        var verticesInfo = dmapdata.Value.DmapInfos[index];
                        Vector3[] CurVertices = verticesInfo.vertices;
                        Vector3[] CurNormals = verticesInfo.normals;
                        // The magnitude of the weight is used, because the sign has already chosen
                        // the variant. For example, -0.4 reads the false-name map at weight 0.4.
                        float weight = (CacheDeltaWeights[i] > 0.0f) ? CacheDeltaWeights[i] : CacheDeltaWeights[i] * (-1.0f);
                        // The offsets are added only when the array matches the mesh vertex count,
                        // so that a map built for another model cannot index past the mesh.
                        if (CurVertices.Length == vertexcount)
                        {
                            for (int j = 0; j < vertexcount; j++)
                            {
                                vertices[j] = vertices[j] + CurVertices[j] * weight;
                            }
                        }
                        if (CurNormals != null && CurNormals.Length == vertexcount)
                        {
                            for (int j = 0; j < vertexcount; j++)
                            {
                                normals[j] = normals[j] + CurNormals[j] * weight;
                            }
                        }
                        
                    }
                    else
                    {
                        if(partdesc.HasValue && partdesc.HasValue)
                        {
                            if (partdesc.Value.isAcceptMorph)
                            {
                                // Morph数据选项
                                if (Owner.Data.CombineMorphdatas.Datas == null || Owner.Data.CombineMorphdatas.Datas.Length == 0)
                                    continue;

                                var morphdata = Owner.Data.CombineMorphdatas.GetData(ID);
                                if (!morphdata.HasValue)
                                    continue;

                                // Morph deltas use the signed weight, so a negative weight
                                // subtracts the morph. Dmap deltas, by contrast, switch to a
                                // second map.
                                if (morphdata.Value.BSInfo.deltVerts != null && morphdata.Value.BSInfo.deltVerts.Length == vertexcount)
                                    for (int j = 0; j < vertexcount; j++)
                                    {
                                        vertices[j] = vertices[j] + morphdata.Value.BSInfo.deltVerts[j] * CacheDeltaWeights[i];
                                    }
                                if (morphdata.Value.BSInfo.deltNormals != null && morphdata.Value.BSInfo.deltNormals.Length == vertexcount)
                                    for (int j = 0; j < vertexcount; j++)
                                    {
                                        normals[j] = normals[j] + morphdata.Value.BSInfo.deltNormals[j] * CacheDeltaWeights[i];
                                    }
                            }
                        }
                        
                    }
                }

                // Writes into sharedMesh, so every renderer that uses this mesh asset sees the
                // change.
                renderer.sharedMesh.SetVertices(vertices);
                renderer.sharedMesh.SetNormals(normals);
                renderer.sharedMesh.RecalculateBounds();
				NormalSolver.RecalculateNormals(renderer.sharedMesh, 60f);
			}
        }

		/// <summary>
		/// If caching is still running, this only sets IsCleanCached, which makes the pending
		/// CacheVerties return early. Otherwise each ID's weight is written back into Owner.Data
		/// and into a modifier record, and then bones are applied before vertices.
		/// </summary>
		public override void Apply()
        {
            if(!bCacheFinished)
            {
                Debug.Log("cache is ing!!!!");
				IsCleanCached = true;
				return;
            }
            // For a Dmap ID, weight w is split across two maps: the fatty one gets max(w, 0) and
            // the thin one gets max(-w, 0). For example, w = -0.3 records fatty 0 with isfatty 1,
            // and thin 0.3 with isfatty 0. When w is 0, both are recorded as 0.
            foreach (var id in MeshDeltaIDs)
            {
                float weight = GetDeltaWeight(id);
                if (IsDmapID(id))
                {
                    //modify DmapDatas
                    string fattyId = DMapLoadResult.GetDmapNameByDmapId(id, true);
                    var fattydata = Owner.Data.DMapDatas.GetData(fattyId);
                    if (fattydata.HasValue && fattydata.HasValue && fattydata.Value.DmapInfos.Count > 0)
                    {
                        DMapLoadResult data = fattydata.Value;
                        if (weight > 0.0f)
                        {
                            data.Value = weight;
                        }
                        else
                        {
                            data.Value = 0.0f;
                        }
                        Owner.Data.DMapDatas.UpdateData(data);
                        ModifierDataDmap ddmap = new ModifierDataDmap();
                        ddmap.DmapId = id;
                        ddmap.value = (weight > 0.0f ? weight : 0.0f);
                        ddmap.isfatty = 1;
                        Owner.UpdateModifierData(ddmap);
                    }
                    // The thin side mirrors the fatty side. Each side is updated only if its data
                    // exists and has at least one DmapInfo.
                    string thinId = DMapLoadResult.GetDmapNameByDmapId(id, false);
                    var thindata = Owner.Data.DMapDatas.GetData(thinId);
                    if (thindata.HasValue && thindata.HasValue && thindata.Value.DmapInfos.Count > 0)
                    {
                        DMapLoadResult data = thindata.Value;
                        if (weight > 0.0f)
                        {
                            data.Value = 0.0f;
                        }
                        else
                        {
                            data.Value = weight * (-1.0f);
                        }
                        Owner.Data.DMapDatas.UpdateData(data);
                        ModifierDataDmap ddmap = new ModifierDataDmap();
                        ddmap.DmapId = id;
                        ddmap.value = (weight > 0.0f ? 0.0f : weight * (-1.0f));
                        ddmap.isfatty = 0;
                        Owner.UpdateModifierData(ddmap);
                    }
                }
                else
                {
                    // Morph数据选项
                    var morphdata = Owner.Data.MorphDatas.GetData(id);
                    // A morph ID stores its weight as is, including the sign, in both MorphValue
                    // and ChannelValue.
                    if (morphdata.HasValue && morphdata.HasValue)
                    {
                        LoadedMorphData data = morphdata.Value;
                        data.MorphValue = weight;
                        Owner.Data.MorphDatas.UpdateData(data);
                        ModifierDataMorph ddmorph = new ModifierDataMorph();
                        ddmorph.MorphName = id;
                        ddmorph.ChannelValue = weight;
                        Owner.UpdateModifierData(ddmorph);
                    }
                }
            }
            // ApplyBone runs before ApplyVertices, so the avatar is rebuilt before the meshes are
            // rewritten.
            ApplyBone();
            ApplyVertices();
		}
        #region LoadRes
        /// <summary>
        /// A string counts as a Dmap ID when the resource manager returns DmapInfo for it under the
        /// owner's style and physique.
        /// </summary>
        bool IsDmapID(string id)
        {
            int dmapid = -1;
            // int.TryParse leaves dmapid at 0 for text that is not a number, so the -1 test
            // rejects only text that parses to -1. Every other string is decided by
            // GetDmapInfoByID.
            int.TryParse(id, out dmapid);
            if (dmapid == -1)
            {
                return false;
            }
			DmapInfo info = HDAvartarModule.HDModuleHandle.ResMgr.GetDmapInfoByID(Owner.CharacterStyle, Owner.RolePhysique, id);
			if (info == null)
				return false;
			return true;
        }
        /// <summary>
        /// Applies the bone offsets of each MeshDeltaBoneOffsets entry. Each call also rebuilds the
        /// matrices and pushes them to the avatar. Afterwards BoneMatrix and AnimBindPose are
        /// recomputed once more over the whole list, in parent-first order.
        /// </summary>
        void UpdateDmapBoneInfo()
        {
            Matrix4x4 MeshRotationMatrix = GetMeshRotationMatrix();

            if (MeshDeltaBoneOffsets != null)
            {
                Matrix4x4 LocalMatrix = Owner.AvatarRole.transform.localToWorldMatrix;
                foreach (var mdbo in MeshDeltaBoneOffsets)
                {
                    // 所有骨骼修改
                    ApplyModificationToBone(mdbo.OffsetDatas);
                }
            }
            // 更新bone info
            foreach (var bone in ModifiedBoneInfos)
            {
                // Human bones are given unit scale in the matrix. Their scale reaches the children
                // only through position offsets, as computed in ApplyModificationToBone.
                Vector3 modifiedscale = Owner.AvatarRole.IsHumanBone(bone.BoneName) ? Vector3.one : bone.BoneScale;
                if (bone.Parent == null)
                {
                    bone.BoneMatrix = Matrix4x4.TRS(bone.BonePosition, bone.BoneRotation, modifiedscale);
                }
                else
                {
                    bone.BoneMatrix = bone.Parent.BoneMatrix * Matrix4x4.TRS(bone.BonePosition, bone.BoneRotation, modifiedscale);
                }
                // The bind pose is the inverse of the bone's world matrix composed with the
                // inverse mesh rotation. For a root bone with identity TRS, it is just the inverse
                // rotation, a -90 degree turn about X.
                bone.AnimBindPose = bone.BoneMatrix.inverse * MeshRotationMatrix.inverse;
            }
        }
        /// <summary>
        /// Works in two passes. The first turns each Scale entry into Position offsets on the
        /// scaled bone's direct children and passes every other entry through unchanged. The second
        /// sets the local transforms from the Orgin* values. Matrices are then rebuilt parent-first
        /// and ApplyBone pushes the result to the avatar.
        /// </summary>
        void ApplyModificationToBone(ModifiedBoneOffset[] BoneOffsets)
        {
            Transform[] roleBones = Owner.AvatarRole.GetComponentsInChildren<Transform>();
            List<Transform> transforms = new List<Transform>(roleBones);

            List<ModifiedBoneOffset> modifiedList = new List<ModifiedBoneOffset>();
            foreach (var info in BoneOffsets)
            {
                // A Scale entry contributes only these child position offsets to modifiedList.
                // Children are offset along each axis by the amount the scale changes.
                if (info.type == RealtimeModifierAdjustBone.AdjustType.Scale)
                {
                    // scale 的修改需要影响两级骨骼的位置
                    // 寻找修改的骨骼的子骨骼，修改位置
                    ModifiedBoneData modifiedbone = ModifiedBoneInfos.Find(i => i.BoneName == info.BoneName);
                    if (modifiedbone == null)
                    {
                        continue;
                    }
                    var curbonechilds = ModifiedBoneInfos.FindAll(i => (i.Parent != null && i.Parent.BoneName == info.BoneName));
                    // The scale change is measured against the bone's original scale. For example,
                    // OrginScale (1,1,1) with multiplier (1.2,1,1) gives deltaScale (0.2,0,0).
                    Vector3 deltaScale = info.LocalScaleMultiplier - modifiedbone.OrginScale;
                    if (curbonechilds != null && curbonechilds.Count > 0)
                    {
                        foreach (var item in curbonechilds)
                        {
                            // Each axis of the child's original local position is multiplied by
                            // the scale change. Continuing the example, a child at (0.5,0.1,0) is
                            // moved by (0.1,0,0).
                            Vector3 deltaPos = new Vector3(item.OrginPosition.x * deltaScale.x, item.OrginPosition.y * deltaScale.y, item.OrginPosition.z * deltaScale.z);

                            // Offsets from several Scale entries that reach the same child are
                            // summed into one Position entry. A second entry would overwrite the
                            // first, because Position is set relative to the origin.
                            int findindex = modifiedList.FindIndex(o => (o.BoneName == item.BoneName && o.type == RealtimeModifierAdjustBone.AdjustType.Position));
                            if (findindex == -1)
                            {
                                ModifiedBoneOffset childBonePos = new ModifiedBoneOffset
                                {
                                    BoneName = item.BoneName,
                                    LocalPositionOffset = deltaPos,
                                    type = RealtimeModifierAdjustBone.AdjustType.Position,
                                };
                                modifiedList.Add(childBonePos);
                            }
                            else
                            {
                                ModifiedBoneOffset modified = modifiedList[findindex];
                                modified.LocalPositionOffset += deltaPos;
                                modifiedList[findindex] = modified;
                            }
                        }
                    }
                }
                else
                {
                    // Entries appended here come after any Position entry generated above for the
                    // same bone. Since Position replaces BonePosition outright, the last entry for
                    // a bone decides its position.
                    modifiedList.Add(info);
                }
            }

            foreach (var info in modifiedList)
            {
                int Modifybonindex = ModifiedBoneInfos.FindIndex(i => i.BoneName == info.BoneName);
                // A name not found in ModifiedBoneInfos ends the whole method here. The remaining
                // entries, the matrix pass and ApplyBone are then all skipped.
                if (Modifybonindex == -1)
                    return;
                var modifiedBone = ModifiedBoneInfos[Modifybonindex];
                switch (info.type)
                {
                    case RealtimeModifierAdjustBone.AdjustType.Position:
                        // The position is set as origin plus offset, not added to the current
                        // value, so calling this again with the same data gives the same result.
                        modifiedBone.BonePosition = modifiedBone.OrginPosition + info.LocalPositionOffset;
                        break;
                    case RealtimeModifierAdjustBone.AdjustType.Rotation:
                        // The offset is multiplied on the right of the original rotation, so it
                        // turns the bone in its own local space.
                        modifiedBone.BoneRotation = modifiedBone.OrginRotation * info.LocalRotationOffset;
                        break;
                    case RealtimeModifierAdjustBone.AdjustType.Scale:
                        modifiedBone.BoneScale = new Vector3
                        {
                            x = modifiedBone.OrginScale.x * info.LocalScaleMultiplier.x,
                            y = modifiedBone.OrginScale.y * info.LocalScaleMultiplier.y,
                            z = modifiedBone.OrginScale.z * info.LocalScaleMultiplier.z,
                        };
                        break;
                }
                ModifiedBoneInfos[Modifybonindex] = modifiedBone;
            }

            // Builds the same matrix as GetMeshRotationMatrix, since 90 degrees in radians is
            // PI/2.
            Matrix4x4 MeshRotationMatrix = new Matrix4x4();
            float ArgAngle = 90.0f * Mathf.Deg2Rad;
            MeshRotationMatrix.SetColumn(0, new Vector4(1.0f, 0.0f, 0.0f, 0.0f));
            MeshRotationMatrix.SetColumn(1, new Vector4(0.0f, Mathf.Cos(ArgAngle), Mathf.Sin(ArgAngle), 0.0f));
            MeshRotationMatrix.SetColumn(2, new Vector4(0.0f, -Mathf.Sin(ArgAngle), Mathf.Cos(ArgAngle), 0.0f));
            MeshRotationMatrix.SetColumn(3, new Vector4(0.0f, 0.0f, 0.0f, 1.0f));
            Matrix4x4 MeshRotationMatrix_Inverse = MeshRotationMatrix.inverse;

            // Rebuilds the matrices in list order, so each parent's BoneMatrix is already current
            // when a child multiplies by it.
            foreach (var bone in ModifiedBoneInfos)
            {

                Vector3 modifiedscale = Owner.AvatarRole.IsHumanBone(bone.BoneName) ? Vector3.one : bone.BoneScale;
                Vector3 ScaleOffset = Vector3.zero; // 修改scale 影响父级的offset
                if (bone.Parent != null)
                {
                    if (Owner.AvatarRole.IsHumanBone(bone.Parent.BoneName))
                    {
                        // When the parent is a human bone, whose scale is replaced by one in its
                        // matrix, the child is shifted by its original position times the parent's
                        // scale minus the child's own original scale. For example, with parent
                        // BoneScale (1.1,1,1), child OrginScale (1,1,1) and child OrginPosition
                        // (0.4,0.3,0), the shift is (0.04,0,0). bone.ScaleOffset is written only
                        // in this branch.
                        Vector3 ScaleDelta = bone.Parent.BoneScale - bone.OrginScale;
                        ScaleOffset = new Vector3(bone.OrginPosition.x * ScaleDelta.x, bone.OrginPosition.y * ScaleDelta.y, bone.OrginPosition.z * ScaleDelta.z);
                        bone.ScaleOffset = ScaleOffset;
                    }
                }

                if (bone.Parent == null)
                {
                    bone.BoneMatrix = Matrix4x4.TRS(bone.BonePosition + ScaleOffset, bone.BoneRotation, modifiedscale);
                }
                else
                {
                    bone.BoneMatrix = bone.Parent.BoneMatrix * Matrix4x4.TRS(bone.BonePosition + ScaleOffset, bone.BoneRotation, modifiedscale);
                }
                // Same bind-pose formula as in UpdateDmapBoneInfo, using the precomputed inverse.
                bone.AnimBindPose = bone.BoneMatrix.inverse * MeshRotationMatrix_Inverse;
                
            }

            // Saves the updated bones and rebuilds the avatar, so the animation skeleton follows
            // these offsets.
            ApplyBone();

        }
        /// <summary>
        /// Returns one matrix per renderer bone, at the same index as renderer.bones. Bones with no
        /// modified entry keep the default Matrix4x4, which has all elements zero.
        /// </summary>
        Matrix4x4[] CaculateBindPose(SkinnedMeshRenderer renderer)
        {
            Matrix4x4[] matrixes = new Matrix4x4[renderer.bones.Length];

            Matrix4x4 MeshRotationMatrix = GetMeshRotationMatrix();

            Matrix4x4 LocalMatrix = Owner.AvatarRole.transform.localToWorldMatrix;
            var bones = renderer.bones;

            for (int i = 0; i < bones.Length; i++)
            {
                var bone = bones[i];
                string bonename = bone.name;
                int ModifyBoneIndex = ModifiedBoneInfos.FindIndex(info => info.BoneName == bonename);
                if (ModifyBoneIndex == -1)
                    continue;
                var modifiedBone = ModifiedBoneInfos[ModifyBoneIndex];
                matrixes[i] = modifiedBone.AnimBindPose;
            }
            return matrixes;
        }
        /// <summary>
        /// Builds a rotation of PI/2 about the X axis. Column 1 becomes about (0,0,1) and column 2
        /// becomes (0,-1,0), so the point (0,1,0) maps to about (0,0,1), and (0,0,1) maps to
        /// (0,-1,0). Mathf.Cos(PI/2) in float is near zero, not exactly zero.
        /// </summary>
        Matrix4x4 GetMeshRotationMatrix()
        {
            Matrix4x4 MeshRotationMatrix = new Matrix4x4();
            float ArgAngle = Mathf.PI / 2;
            MeshRotationMatrix.SetColumn(0, new Vector4(1.0f, 0.0f, 0.0f, 0.0f));
            MeshRotationMatrix.SetColumn(1, new Vector4(0.0f, Mathf.Cos(ArgAngle), Mathf.Sin(ArgAngle), 0.0f));
            MeshRotationMatrix.SetColumn(2, new Vector4(0.0f, -Mathf.Sin(ArgAngle), Mathf.Cos(ArgAngle), 0.0f));
            MeshRotationMatrix.SetColumn(3, new Vector4(0.0f, 0.0f, 0.0f, 1.0f));

            return MeshRotationMatrix;
        }
        /// <summary>
        /// Builds the per-part cache. It refreshes the bone data, picks bone mode or blend-shape
        /// mode, merges every combined Dmap and morph into each accepting part, skins the vertices
        /// through the bone matrices, writes them to the live mesh, and finally marks the cache
        /// finished and evaluates the current weights.
        /// </summary>
        void CacheVerties()
        {
            // Returns when Apply has asked for the pending cache to be abandoned.
            if (IsCleanCached)
                return;
            if (Owner == null)
            {
                Debug.LogFormat("CharacterBase is null ! ");
                return;
            }
            // Must run before skinning, because UpdateMeshCacheByBone_* read the BoneMatrix values
            // this fills.
            UpdateModifiedBoneInfo();
            foreach (var meshdeltaid in MeshDeltaIDs)
            {
                if(string.IsNullOrEmpty(meshdeltaid))
                {
                    continue;
                }
                if(IsDmapID(meshdeltaid))
                {
                    var dmapdata = Owner.Data.CombineDmapDatas.Datas.FirstOrDefault(
                        (d) => (d.Value.DMapID == meshdeltaid));
                    // A Dmap turns on bone mode when it carries a non-empty AdjustBonesInDmap
                    // list. Each matching ID overwrites the flag.
                    if (dmapdata.HasValue && dmapdata.HasValue)
                        isModifyBones = dmapdata.Value.AdjustBonesInDmap != null && dmapdata.Value.AdjustBonesInDmap.Count != 0;
                }
            }


            var stylecfg = HDAvartarModule.HDModuleHandle.ResMgr.GetRoleStyleConfig(Owner.CharacterStyle);
            if(stylecfg == null)
            {
                Debug.LogFormat("StyleConfig is null ! :{0}", Owner.CharacterStyle);
                return;
            }

            // 更新cache
            List<CachedPartData> PartDatas = new List<CachedPartData>();
            // The combined body-part data supplies each part's base vertices, normals, bone names
            // and weights.
            CharactorDataGroup<CacheMeshInfo> CombineData = Owner.Data.CombineBodyPartDatas;
            foreach (var data in CombineData.Datas)
            {
                // BodypartType keys the cache, the renderer lookup and the blend shapes, while
                // PartName is used only to find the style descriptor.
                string BodypartType = data.Value.GetPartName();
                //处理顶点数据
                string targetpart = data.Value.PartName;
                var partdesc = stylecfg.QueryPartDescriptor(targetpart);
                if (!partdesc.HasValue)
                {
                    Debug.LogWarningFormat("cannot find desc in part:{0}", targetpart);
                    continue;
                }
                if (!partdesc.Value.isAcceptDMap && !partdesc.Value.isAcceptMorph)
                {
                    Debug.LogWarningFormat("the part {0} is has not dmap or morph!", targetpart);
                    continue;
                }
                //接受dmap和加载顶点动画数据
                CachedPartData cacheddata = new CachedPartData();
                // At most one cache entry is built per part type. A later part of the same type is
                // logged and skipped.
                int updateindex = PartDatas.FindIndex(d => d.PartName == BodypartType);
                if (updateindex == -1)
                {
                    cacheddata = new CachedPartData();
                    cacheddata.PartName = BodypartType;
                    cacheddata.SetInputVertices(data.Value.Vertices);
                    cacheddata.SetInputNormals(data.Value.Normals);
                    PartDatas.Add(cacheddata);
                    updateindex = PartDatas.Count - 1;
                }
                else
                {
                    // The later part of the same type is skipped whole, so none of its Dmap, morph
                    // or skinning work is done.
                    Debug.Log("has exist cachedata!!!!");
                    continue;
                }
                // A copy of the targeted IDs. A delta is treated as targeted only when its name
                // matches one of them.
                List<string> targetids = new List<string>(MeshDeltaIDs);
                List<DeltaIDInfo> effectiveids = new List<DeltaIDInfo>();
                if (partdesc.Value.isAcceptDMap)
                {
                    // Dmap数据选项
                    Vector3[] newvertices = new Vector3[data.Value.VertexCount];
                    Vector3[] newnormals = new Vector3[data.Value.VertexCount];
                    foreach (var item in Owner.Data.CombineDmapDatas.Datas)
                    {
                        if (!item.HasValue)
                            continue;
                        // Each Dmap is looked up by this part's type and model name. A Dmap that
                        // has no data for this part is skipped.
                        var CurVerticesInfo = item.Value.GetVerticesInfoByName(BodypartType, data.Value.ModelName);
                        if (!CurVerticesInfo.HasValue)
                            continue;
                        if(isModifyBones)
                        {
                            // In bone mode, a Dmap whose Name equals the true-flag name of a
                            // target ID is kept as positive offsets rather than baked in. The
                            // offsets are keyed by DMapID, so the false-flag map of the same ID
                            // fills the negative side of the same entry. Because GetDeltaWeight
                            // looks DeltaIDName up in MeshDeltaIDs, a DMapID absent from that
                            // array gets weight 0.
                            if (targetids.Exists(id =>
                            {
                                string dmapid = DMapLoadResult.GetDmapNameByDmapId(id, true);
                                return (item.Value.Name == dmapid);
                            }))//如果mesh delta会作用于骨骼,  将顶点位移信息保存起来，但是不需要加载到顶点中去
                            {
                                // The entry may already exist from the other side's map, in which
                                // case only the positive arrays are filled in.
                                int index = effectiveids.FindIndex(info => info.DeltaIDName == item.Value.DMapID);
                                if (index == -1)
                                {
                                    DeltaIDInfo info = new DeltaIDInfo
                                    {
                                        DeltaIDName = item.Value.DMapID,
                                        isMorph = false,
                                        isModifyBone = isModifyBones,

                                        PositiveDeltaVertex = CurVerticesInfo.Value.vertices,
                                        PositiveDeltaNormal = CurVerticesInfo.Value.normals,
                                        NegativeDeltaVertex = null,
                                        NegativeDeltaNormal = null,
                                    };
                                    effectiveids.Add(info);
                                }
                                else
                                {
                                    DeltaIDInfo info = effectiveids[index];
                                    info.PositiveDeltaVertex = CurVerticesInfo.Value.vertices;
                                    info.PositiveDeltaNormal = CurVerticesInfo.Value.normals;
                                    effectiveids[index] = info;
                                }

                                // Targeted maps stop here, so they are never added into
                                // InputVertices.
                                continue;
                            }
                            else if (targetids.Exists(id =>
                            {
                                string dmapid = DMapLoadResult.GetDmapNameByDmapId(id, false);
                                return (item.Value.Name == dmapid);
                            }))//如果mesh delta会作用于骨骼,  将顶点位移信息保存起来，但是不需要加载到顶点中去
                            {
                                int index = effectiveids.FindIndex(info => info.DeltaIDName == item.Value.DMapID);
                                if (index == -1)
                                {
                                    DeltaIDInfo info = new DeltaIDInfo
                                    {
                                        DeltaIDName = item.Value.DMapID,
                                        isMorph = false,
                                        isModifyBone = isModifyBones,

                                        PositiveDeltaVertex = null,
                                        PositiveDeltaNormal = null,

                                        NegativeDeltaVertex = CurVerticesInfo.Value.vertices,
                                        NegativeDeltaNormal = CurVerticesInfo.Value.normals,
                                    };
                                    effectiveids.Add(info);
                                }
                                else
                                {
                                    DeltaIDInfo info = effectiveids[index];
                                    info.NegativeDeltaVertex = CurVerticesInfo.Value.vertices;
                                    info.NegativeDeltaNormal = CurVerticesInfo.Value.normals;
                                    effectiveids[index] = info;
                                }

                                continue;
                            }
                            else
                            {
                                // An untargeted map in bone mode is baked straight into the base
                                // at its stored Value, with no check on the sign. The loop runs
                                // over InputVertices.Length, so the map must be at least that
                                // long.
                                if (CurVerticesInfo.Value.vertices != null && CurVerticesInfo.Value.vertices.Length != 0)
                                {
                                    for (int i = 0; i < cacheddata.InputVertices.Length; ++i)
                                    {
                                        cacheddata.InputVertices[i] += CurVerticesInfo.Value.vertices[i] * item.Value.Value;
                                    }
                                }
                                if (CurVerticesInfo.Value.normals != null && CurVerticesInfo.Value.normals.Length != 0)
                                {
                                    for (int i = 0; i < cacheddata.InputNormals.Length; ++i)
                                    {
                                        cacheddata.InputNormals[i] += CurVerticesInfo.Value.normals[i] * item.Value.Value;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // In blend-shape mode, a targeted map becomes a blend shape on the
                            // part. Only the channel index that AddBlendShape returns is stored,
                            // and CaculateMesh later drives it by weight.
                            if (targetids.Exists(id =>
                            {
                                string dmapid = DMapLoadResult.GetDmapNameByDmapId(id, true);
                                return (item.Value.Name == dmapid);
                            }))
                            {
                                int index = effectiveids.FindIndex(info => info.DeltaIDName == item.Value.DMapID);
                                if (index == -1)
                                {
                                    // The other channel stays at -1 until the opposite map of the
                                    // same ID, if present, sets it in the else branch below.
                                    int channel = Owner.AvatarRole.AddBlendShape(BodypartType, item.Value.Name, CurVerticesInfo.Value.vertices, CurVerticesInfo.Value.normals, null);
                                    DeltaIDInfo info = new DeltaIDInfo
                                    {
                                        DeltaIDName = item.Value.DMapID,
                                        isMorph = false,
                                        isModifyBone = isModifyBones,
                                        PositiveDeltaVertex = null,  //blendshape模式不需要保存顶点位移信息
                                        NegativeDeltaVertex = null,  //blendshape模式不需要保存顶点位移信息
                                        PositiveBlendShapeChannel = channel,
                                        NegativeBlendShapeChannel = -1,
                                    };
                                    effectiveids.Add(info);
                                }
                                else
                                {
                                    DeltaIDInfo info = effectiveids[index];
                                    int channel = Owner.AvatarRole.AddBlendShape(BodypartType, item.Value.Name, CurVerticesInfo.Value.vertices, CurVerticesInfo.Value.normals, null);
                                    info.PositiveBlendShapeChannel = channel;
                                    effectiveids[index] = info;
                                }
                                continue;
                            }
                            else if (targetids.Exists(id =>
                            {
                                string dmapid = DMapLoadResult.GetDmapNameByDmapId(id, false);
                                return (item.Value.Name == dmapid);
                            }))
                            {
                                int index = effectiveids.FindIndex(info => info.DeltaIDName == item.Value.DMapID);
                                if (index == -1)
                                {
                                    int channel = Owner.AvatarRole.AddBlendShape(BodypartType, item.Value.Name, CurVerticesInfo.Value.vertices, CurVerticesInfo.Value.normals, null);
                                    DeltaIDInfo info = new DeltaIDInfo
                                    {
                                        DeltaIDName = item.Value.DMapID,
                                        isMorph = false,
                                        isModifyBone = isModifyBones,
                                        PositiveDeltaVertex = null,  //blendshape模式不需要保存顶点位移信息
                                        NegativeDeltaVertex = null,  //blendshape模式不需要保存顶点位移信息
                                        PositiveBlendShapeChannel = -1,
                                        NegativeBlendShapeChannel = channel,
                                    };
                                    effectiveids.Add(info);
                                }
                                else
                                {
                                    DeltaIDInfo info = effectiveids[index];
                                    int channel = Owner.AvatarRole.AddBlendShape(BodypartType, item.Value.Name, CurVerticesInfo.Value.vertices, CurVerticesInfo.Value.normals, null);
                                    info.NegativeBlendShapeChannel = channel;
                                    effectiveids[index] = info;
                                }
                                continue;
                            }
                            else
                            {
                                // Unlike the bone-mode branch, blend mode bakes only maps with a
                                // positive stored Value. The lengths must also match the cached
                                // arrays exactly.
                                if (item.Value.Value <= 0.0f)
                                    continue;
                                if (CurVerticesInfo.Value.vertices != null && CurVerticesInfo.Value.vertices.Length != 0)
                                {
                                    if (cacheddata.InputVertices.Length == CurVerticesInfo.Value.vertices.Length)
                                    {
                                        for (int i = 0; i < newvertices.Length; ++i)
                                        {
                                            newvertices[i] += CurVerticesInfo.Value.vertices[i] * item.Value.Value;
                                        }
                                    }

                                }
                                if (CurVerticesInfo.Value.normals != null && CurVerticesInfo.Value.normals.Length != 0)
                                {
                                    if (cacheddata.InputNormals.Length == CurVerticesInfo.Value.normals.Length)
                                    {
                                        for (int i = 0; i < newnormals.Length; ++i)
                                        {
                                            newnormals[i] += CurVerticesInfo.Value.normals[i] * item.Value.Value;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // The accumulated blend-mode offsets are added after all maps are seen. In
                    // bone mode they stay zero and add nothing.
                    cacheddata.AddInputVertices(newvertices);
                    cacheddata.AddInputNormals(newnormals);
                }
                else
                {
                    Debug.LogFormat("the part:{0} cannot accept dmap!", BodypartType);
                }
                if (partdesc.HasValue && partdesc.HasValue)
                {
                    if (partdesc.Value.isAcceptMorph)
                    {
                        // Morph data is merged only when the descriptor accepts morphs and
                        // combined morph data exists.
                        if (Owner.Data.CombineMorphdatas.Datas != null && Owner.Data.CombineMorphdatas.Datas.Length > 0)// Morph数据选项
                        {
                            Vector3[] newvertices = new Vector3[data.Value.VertexCount];
                            Vector3[] newnormals = new Vector3[data.Value.VertexCount];
                            for (int j = 0; j < Owner.Data.CombineMorphdatas.Datas.Length; j++)
                            {
                                var item = Owner.Data.CombineMorphdatas.Datas[j];
                                if (!item.HasValue)
                                    continue;
                                // A morph whose Name equals a target ID always becomes a blend
                                // shape, including tangents, whatever isModifyBones is. Only its
                                // positive channel is set, and a new entry is added for every
                                // matching morph.
                                if (targetids.Exists(id => (item.Value.Name == id)))
                                {
                                    DeltaIDInfo info = new DeltaIDInfo
                                    {
                                        DeltaIDName = item.Value.Name,
                                        isMorph = true,
                                        isModifyBone = false,
                                        PositiveDeltaVertex = null,  //blendshape模式不需要保存顶点位移信息
                                        NegativeDeltaVertex = null,  //blendshape模式不需要保存顶点位移信息
                                        PositiveBlendShapeChannel = Owner.AvatarRole.AddBlendShape(BodypartType, item.Value.Name, item.Value.BSInfo.deltVerts, item.Value.BSInfo.deltNormals, item.Value.BSInfo.deltTangents),
                                    };
                                    effectiveids.Add(info);
                                    continue;
                                }

                                // An untargeted morph is baked at its MorphValue only when its
                                // vertex and normal delta counts both equal the cached counts.
                                // Otherwise it is ignored.
                                if (cacheddata.InputVertices.Length == item.Value.BSInfo.deltVerts.Length
                                    && item.Value.BSInfo.deltVerts.Length == cacheddata.InputNormals.Length
                                    && item.Value.BSInfo.deltVerts.Length == item.Value.BSInfo.deltNormals.Length
                                    )
                                {
                                    for (int i = 0; i < cacheddata.InputNormals.Length; ++i)
                                    {
                                        newvertices[i] += item.Value.BSInfo.deltVerts[i] * item.Value.MorphValue;
                                        newnormals[i] += item.Value.BSInfo.deltNormals[i] * item.Value.MorphValue;
                                    }
                                }
                            }
                            cacheddata.AddInputVertices(newvertices);
                            cacheddata.AddInputNormals(newnormals);
                        }
                    }
                }
                // Set before skinning, because the GPU path reads and rewrites the bone-mode delta
                // arrays in these entries.
                cacheddata.EffectiveDeltaIDs = effectiveids.ToArray();
                // Both paths replace InputVertices with skinned positions. Only the GPU path also
                // converts the bone-mode delta arrays into offsets after skinning.
                if (GlobalConfig.isEnableComputeShader)
                {
                    UpdateMeshCacheByBone_GPU(data.Value, ref cacheddata);
                }
                else
                {
                    UpdateMeshCacheByBone_CPU(data.Value, ref cacheddata);
                }
				// The skinned base is written into the live mesh right away, so the part shows the
				// cached state even before any weight is evaluated.
				var partobj = Owner.AvatarRole.ModelsInBody.Find(p=>p.GetPartName() == BodypartType);
                if (partobj.model != null)
                {
                    SkinnedMeshRenderer renderer = partobj.model.GetComponent<SkinnedMeshRenderer>();
                    renderer.sharedMesh.SetVertices(new List<Vector3>(cacheddata.InputVertices));
                    renderer.sharedMesh.SetNormals(new List<Vector3>(cacheddata.InputNormals));
					renderer.sharedMesh.RecalculateBounds();
					NormalSolver.RecalculateNormals(renderer.sharedMesh, 60f);
				}
                // Needed because CachedPartData is a struct. The copy added to the list earlier
                // does not see reassigned arrays or EffectiveDeltaIDs.
                PartDatas[updateindex] = cacheddata;
            }
            CachedDataType cacheData = new CachedDataType();
            cacheData.PartDatas = PartDatas.ToArray();
            // CachedData must be set before bCacheFinished and UpdateVertices, because
            // CaculateMesh reads it through QueryPartCache.
            CachedData = cacheData;
            bCacheFinished = true;
            UpdateVertices();
        }

        /// <summary>
        /// Resets the weights to zeros when their count does not match MeshDeltaIDs. It then starts
        /// one promise per non-empty ID to load or read its data. When all have resolved, it
        /// combines the owner's data and builds the vertex cache.
        /// </summary>
        public override void Cache()
        {
            if (CacheDeltaWeights == null || CacheDeltaWeights.Length != MeshDeltaIDs.Length)
            {
                CacheDeltaWeights = new float[MeshDeltaIDs.Length];
                for (int i = 0; i < CacheDeltaWeights.Length; i++)
                {
                    CacheDeltaWeights[i] = 0.0f;
                }
            }
            List<IPromise> ps = new List<IPromise>();
            for (int i = 0; i < MeshDeltaIDs.Length; i++)
            {
                if(string.IsNullOrEmpty(MeshDeltaIDs[i]))
                {
                    continue;
                }

                // Copies the loop variable, so each promise's lambda keeps its own index. A C#
                // for-loop variable is shared across iterations.
                int index = i;
                Promise<object> p = new Promise<object>((fp, idata) =>
                {
                    string id = MeshDeltaIDs[index];
                    // For a Dmap, both the true-flag and false-flag variants are checked. Each
                    // missing one is loaded with ChangeDmap at value 0, and the ID's promise
                    // resolves only after every load it started has finished.
                    if (IsDmapID(id))
                    {
                        List<IPromise> dmapps = new List<IPromise>();
                        string fattyid = DMapLoadResult.GetDmapNameByDmapId(id,true);
                        var fattydata = Owner.Data.CombineDmapDatas.GetData(fattyid);
                        if (!fattydata.HasValue)
                        {
                            Promise<object> pm = new Promise<object>((fpm, fattyidata) =>
                            {
                                ResId resId = new ResId("", fattyid, RESTYPE.XmlFile.ToString());
                                Owner.ChangeDmap(resId, () => { fpm.Resolve(null); }, 0.0f);
                            });
                            pm.Start();
                            dmapps.Add(pm);
                        }
                        else
                        {
                            // An existing variant seeds the weight only when it has infos and a
                            // positive Value. The false-flag variant is checked second, so it
                            // wins: true Value 0.5 with false Value 0.2 gives -0.2.
                            if (fattydata.Value.DmapInfos != null && fattydata.Value.DmapInfos.Count > 0 && fattydata.Value.Value > 0.0f)
                                CacheDeltaWeights[index] = fattydata.Value.Value;
                        }
                        string thinid = DMapLoadResult.GetDmapNameByDmapId(id, false);
                        var thindata = Owner.Data.CombineDmapDatas.GetData(thinid);
                        if (!thindata.HasValue || !thindata.HasValue)
                        {
                            Promise<object> pm = new Promise<object>((fpm, thinidata) =>
                            {
                                ResId resId = new ResId("", thinid, RESTYPE.XmlFile.ToString());
                                Owner.ChangeDmap(resId, () => { fpm.Resolve(null); }, 0.0f);
                            });
                            pm.Start();
                            dmapps.Add(pm);
                        }
                        else
                        {
                            if (thindata.Value.DmapInfos != null && thindata.Value.DmapInfos.Count > 0 && thindata.Value.Value > 0.0f)
                                CacheDeltaWeights[index] = -thindata.Value.Value;
                        }
                        // With nothing to load, the promise resolves at once.
                        if (dmapps == null || dmapps.Count == 0)
                        {
                            fp.Resolve(null);
                        }
                        else
                        {
                            Promise.all<object>(dmapps.ToArray(), (allp, allpdata) =>
                            {
                                fp.Resolve(null);
                            });
                        }
                    }
                    else
                    {
                        // A morph already in combined data seeds the weight from its MorphValue.
                        // Otherwise the morph is loaded and the weight keeps its current value.
                        var morphdata = Owner.Data.CombineMorphdatas.GetData(id);
                        if (morphdata.HasValue)
                        {
                            CacheDeltaWeights[index] = morphdata.Value.MorphValue;
                            fp.Resolve(null);
                        }
                        else
                        {
                            // LoadMorphRes downloads every ID in MeshDeltaIDs, not only this one.
                            LoadMorphRes(() => { fp.Resolve(null); });
                        }
                    }

                });
                p.Start();
                ps.Add(p);
            }
            // CombineDatas runs first so that CacheVerties sees the loaded Dmaps and morphs in the
            // combined groups.
            Promise.all<object>(ps.ToArray(), (ap, data) =>
            {
                Owner.Data.CombineDatas(Owner.CharacterStyle);
                CacheVerties();
            });
        }
        /// <summary>
        /// For each ID, an existing combined Dmap under the raw ID seeds the weight from its Value.
        /// Otherwise two loads are started, for the ID with "_1" and with "_0" appended, and
        /// Finished runs after all of them resolve. CacheDeltaWeights must already be allocated
        /// with one slot per ID, as Cache does.
        /// </summary>
        public void LoadDmapRes(System.Action Finished)
        {
            List<IPromise> ps = new List<IPromise>();
            for (int i = 0; i < MeshDeltaIDs.Length; i++)
            {
                // load file
                string MeshDeltaID = MeshDeltaIDs[i];
                Debug.Log("Meshid: " + MeshDeltaID);
                var fattydata = Owner.Data.CombineDmapDatas.GetData(MeshDeltaID);
                if (fattydata.HasValue)
                {
                    CacheDeltaWeights[i] = fattydata.Value.Value;
                }
                else
                {
                    Promise<object> fp = new Promise<object>((p1, fdata) =>
                    {
                        string dmapid = MeshDeltaID + "_1";
                        ResId resId = new ResId("", dmapid, RESTYPE.XmlFile.ToString());
                        Owner.ChangeDmap(resId, () => { p1.Resolve(null); }, CacheDeltaWeights[i]);
                    });
                    fp.Start();
                    Promise<object> tp = new Promise<object>((p2, thindata) =>
                    {
                        string dmapid = MeshDeltaID + "_0";
                        ResId resId = new ResId("", dmapid, RESTYPE.XmlFile.ToString());
                        Owner.ChangeDmap(resId, () => { p2.Resolve(null); }, CacheDeltaWeights[i]);
                    });
                    tp.Start();
                    ps.Add(fp);
                    ps.Add(tp);
                }
            }
            Promise.all<object>((allp, data) =>
            {
                Finished();
            }, ps.ToArray());
        }

        /// <summary>
        /// Starts one download per ID with value 0 and calls Finished once all of them have
        /// resolved.
        /// </summary>
        public void LoadMorphRes(System.Action Finished)
        {
            List<IPromise> ps = new List<IPromise>();
            for (int i = 0; i < MeshDeltaIDs.Length; i++)
            {
                // load file
                string MeshDeltaID = MeshDeltaIDs[i];
                ResId id = new ResId("", MeshDeltaID, RESTYPE.XmlFile.ToString());
                Promise<object> fp = new Promise<object>((p, data) =>
                {
                    Owner.DownLoadMorph(id, () => { p.Resolve(null); }, 0.0f);
                });
                fp.Start();
                ps.Add(fp);
            }
            Promise.all<object>((allp, data) =>
            {
                Finished();
            }, ps.ToArray());
        }
        #endregion
        #region CaculateVertorWithBones
        /// <summary>
        /// Returns the first entry whose PartName matches, or null. The result is a struct copy,
        /// but its arrays are the cached ones.
        /// </summary>
        CachedPartData? QueryPartCache(string name)
        {
            foreach (var cache in CachedData.PartDatas)
            {
                if (cache.PartName == name)
                    return cache;
            }
            return null;
        }

        /// <summary>
        /// Skins the cached vertices on the CPU with the part's bone weights and the current bone
        /// matrices, then replaces InputVertices with the result. Normals and delta arrays are left
        /// as they were.
        /// </summary>
        void UpdateMeshCacheByBone_CPU(CacheMeshInfo part, ref CachedPartData data)
        {
            List<Vector3> InputVertices = new List<Vector3>(data.InputVertices);
	        var partobj = Owner.AvatarRole.ModelsInBody.Find(p => p.PartName == part.PartName);
	        Matrix4x4[] matrixes = CaculateAllBonesMatrixes(part.BoneNames, partobj.isinflueceByModelBone);
            Vector3[] outVertices = new Vector3[data.InputVertices.Length];
            // Each matrix is MeshRotation times the bone's BoneMatrix times its bind pose, built
            // per bone name in the order of part.BoneNames, so the bone indices in BoneWeights
            // select the matching matrix.
            VertexProcessHelper.SkinVertex(data.InputVertices, part.BoneWeights, matrixes, ref outVertices);
            data.SetInputVertices(outVertices);
        }
        /// <summary>
        /// Skins the cached vertices with a compute shader. Matrix, bone-weight, input and output
        /// buffers are bound to the kernel, the output is read back as the new base, and each
        /// bone-mode delta is re-skinned through the same kernel.
        /// </summary>
        void UpdateMeshCacheByBone_GPU(CacheMeshInfo part, ref CachedPartData data)
        {
            ComputeShader cs = Resources.Load<ComputeShader>("HDAvatarPlugin/ComputerShader/VertexPositionByBone");
            int ker = cs.FindKernel("CSMain");
            List<Vector3> original = new List<Vector3>(data.InputVertices);
            Vector3[] outputVertices = new Vector3[original.Count];
            Vector3[] OuteDeltaVertices = new Vector3[original.Count];
            Vector3[] otherOutputVertices = new Vector3[original.Count];
	        var partobj = Owner.AvatarRole.ModelsInBody.Find(p => p.model.name == part.ModelName);
            Matrix4x4[] matrixes = CaculateAllBonesMatrixes(part.BoneNames, partobj.isinflueceByModelBone);
            // setup the inputs and outputs
            ComputeBuffer resultBuffer = new ComputeBuffer(part.BoneNames.Length, sizeof(float) * 16);
            // The matrix buffer is sized by part.BoneNames, so the matrix array must have exactly
            // one entry per bone name.
            resultBuffer.SetData(matrixes);

            // The stride of each buffer must match the element type uploaded: 16 floats per
            // matrix, 8 four-byte fields per BoneWeight and 3 floats per vertex.
            ComputeBuffer boneweightBuffer = new ComputeBuffer(part.BoneWeights.Length, sizeof(float) * 8);
            boneweightBuffer.SetData(part.BoneWeights);
            ComputeBuffer originbuffer = new ComputeBuffer(data.InputVertices.Length, sizeof(float) * 3);
            originbuffer.SetData(data.InputVertices);
            ComputeBuffer outputbuffer = new ComputeBuffer(data.InputVertices.Length, sizeof(float) * 3);

            cs.SetBuffer(ker, "BoneMatrix", resultBuffer);
            cs.SetBuffer(ker, "InputVertices", originbuffer);
            cs.SetBuffer(ker, "VertexBoneWeight", boneweightBuffer);
            cs.SetBuffer(ker, "VertexOutput", outputbuffer);
            const int groupSize = 4096;
            // Rounds up to whole groups. For example, 10000 vertices give 9999/4096 + 1 = 3.
            int numGroups = (data.InputVertices.Length - 1) / groupSize + 1;
            cs.Dispatch(ker, 16, numGroups, 1);
            outputbuffer.GetData(outputVertices);
            data.SetInputVertices(outputVertices);

            // Only bone-mode entries are reworked. Blend-shape entries have no delta arrays.
            foreach (var delta in data.EffectiveDeltaIDs)
            {
                if (!delta.isModifyBone)
                {
                    continue;
                }
                // Skins the original vertices plus the positive delta, so the offset can be
                // measured after skinning.
                for (int i = 0; i < otherOutputVertices.Length; i++)
                {
                    otherOutputVertices[i] = original[i] + delta.PositiveDeltaVertex[i];
                }
                originbuffer.SetData(otherOutputVertices.ToArray());
                cs.SetBuffer(ker, "InputVertices", originbuffer);
                cs.Dispatch(ker, 16, numGroups, 1);
                outputbuffer.GetData(otherOutputVertices);
                for (int i = 0; i < otherOutputVertices.Length; i++)
                {
                    // Stores the skinned sum minus the skinned base, so the delta follows the
                    // bones. For example, if the skinning is a uniform scale by 2, an original
                    // offset of (0,0.1,0) becomes (0,0.2,0). The array is shared with the cache,
                    // so the write persists even though delta is a copy.
                    delta.PositiveDeltaVertex[i] = otherOutputVertices[i] - data.InputVertices[i];
                }

                // An entry flagged isModifyBone whose negative map was never loaded keeps
                // NegativeDeltaVertex null and has no negative pass.
                if (delta.NegativeDeltaVertex == null)
                    continue;
                for (int i = 0; i < OuteDeltaVertices.Length; i++)
                {
                    OuteDeltaVertices[i] = original[i] + delta.NegativeDeltaVertex[i];
                }
                originbuffer.SetData(OuteDeltaVertices.ToArray());
                cs.SetBuffer(ker, "InputVertices", originbuffer);
                cs.Dispatch(ker, 16, numGroups, 1);
                outputbuffer.GetData(OuteDeltaVertices);
                for (int i = 0; i < OuteDeltaVertices.Length; i++)
                {
                    delta.NegativeDeltaVertex[i] = OuteDeltaVertices[i] - data.InputVertices[i];
                }
            }

            // Compute buffers hold GPU memory that is freed only by Release.
            resultBuffer.Release();
            boneweightBuffer.Release();
            originbuffer.Release();
            outputbuffer.Release();
        }
        /// <summary>
        /// Human bones use their current BoneMatrix and all other bones the original one. In the
        /// product MeshRotation x world x bind pose, the bind pose acts on the vertex first.
        /// </summary>
        Matrix4x4[] CaculateAllBonesMatrixes(Transform[] bones)
        {
            Matrix4x4 MeshRotationMatrix = GetMeshRotationMatrix();
            ModifiedBoneData[] modifieddatas = GetBoneInfos(bones);
            List<Matrix4x4> matrixes = new List<Matrix4x4>();
            for (int i = 0; i < modifieddatas.Length; i++)
            {
                if (Owner.AvatarRole.IsHumanBone(modifieddatas[i].BoneName))
                {
                    Matrix4x4 ma = MeshRotationMatrix * modifieddatas[i].BoneMatrix * modifieddatas[i].ShapeBindPose;

                    matrixes.Add(ma);
                }
                else
                {
                    Matrix4x4 ma = MeshRotationMatrix * modifieddatas[i].OrginBoneMatrix * modifieddatas[i].ShapeBindPose;

                    matrixes.Add(ma);
                }
            }
            return matrixes.ToArray();
        }
        /// <summary>
        /// Every bone uses its current BoneMatrix. The flag only selects BposeWithoutModelBone or
        /// ShapeBindPose.
        /// </summary>
        Matrix4x4[] CaculateAllBonesMatrixes(string[] bonesnames, bool isUseBposeWithoutModelBone)
        {
            Matrix4x4 MeshRotationMatrix = GetMeshRotationMatrix();

            ModifiedBoneData[] modifieddatas = GetBoneInfos(bonesnames);
            List<Matrix4x4> matrixes = new List<Matrix4x4>();
            for (int i = 0; i < modifieddatas.Length; i++)
            {
                Matrix4x4 bposeformatrix = (isUseBposeWithoutModelBone ? modifieddatas[i].BposeWithoutModelBone : modifieddatas[i].ShapeBindPose);
                Matrix4x4 ma = MeshRotationMatrix * modifieddatas[i].BoneMatrix * bposeformatrix;

                matrixes.Add(ma);
            }
            return matrixes.ToArray();
        }
        /// <summary>
        /// Reading .Value on an empty result throws, so every bone must have a BoneInfo.
        /// </summary>
        BoneInfo[] GetOriginBoneInfos(Transform[] bones)
        {
            List<BoneInfo> datalist = new List<BoneInfo>();
            foreach (var bone in bones)
            {
                BoneInfo? data = Owner.AvatarRole.QueryBoneInfo(info => info.BoneName == bone.name);

                datalist.Add(data.Value);
            }
            return datalist.ToArray();
        }
        /// <summary>
        /// Re-evaluates one part from its cache using the current weights. If any effective ID is
        /// in bone mode, weighted vertex offsets are added to a copy of the cached base and written
        /// to the mesh. Otherwise blend-shape weights are set. The return value is true whenever
        /// the part has any effective IDs, whatever the weights are.
        /// </summary>
        public bool CaculateMesh(RolePartObj part)
        {
            bool haschanged = false;
            string PartType = part.GetPartName();
            var Cache = QueryPartCache(PartType);
            if (!Cache.HasValue)
            {
                Debug.LogWarningFormat("没有找到部件cache信息 {0} ", PartType);
                return false;
            }
            // 重新计算渲染数据
            List<Vector3> vertices = new List<Vector3>(Cache.Value.InputVertices);
            List<Vector3> normals = new List<Vector3>(Cache.Value.InputNormals);

            bool ModifyBone = false;
            // A single bone-mode entry is enough to route every entry of the part through offset
            // summing.
            List<DeltaIDInfo> modifyinfos = Cache.Value.EffectiveDeltaIDs.ToList();
            if (modifyinfos.Exists(ele => ele.isModifyBone))
            {
                ModifyBone = true;
            }
            if (Cache.Value.EffectiveDeltaIDs.Length != 0)
                haschanged = true;
            if (ModifyBone) // 有修改骨骼的id 用此方式修改顶点
            {
                foreach (var idinfo in Cache.Value.EffectiveDeltaIDs)
                {
                    float curweight = GetDeltaWeight(idinfo.DeltaIDName);
                    float weiht1 = (curweight > 0.0f) ? curweight : 0.0f;
                    float weight2 = (curweight > 0.0f) ? 0.0f : curweight * (-1.0f);
                    // A zero weight takes the negative branch with weight 0, which adds nothing.
                    // An ID with no deltas on that side (a morph, or a map not loaded) is passed
                    // over.
                    Vector3[] vertex = (curweight > 0.0f) ? idinfo.PositiveDeltaVertex : idinfo.NegativeDeltaVertex;
                    Vector3[] normal = (curweight > 0.0f) ? idinfo.PositiveDeltaNormal : idinfo.NegativeDeltaNormal;
                    if (vertex == null)
                        continue;
                    if (curweight > 0.0f)
                    {
                        // The loop runs over the mesh copy's count, so each delta array must be at
                        // least that long.
                        for (int cou = 0; cou < vertices.Count; cou++)
                        {
                            // Each ID adds to the running result, so several IDs' offsets sum.
                            vertices[cou] = vertices[cou] + weiht1 * vertex[cou];
                            if (normal != null)
                            {
                                normals[cou] = normals[cou] + normal[cou] * weiht1;
                            }
                        }

                    }
                    else
                    {
                        for (int cou = 0; cou < vertices.Count; cou++)
                        {
                            vertices[cou] = vertices[cou] + weight2 * vertex[cou];
                            if (normal != null)
                            {
                                normals[cou] = normals[cou] + normal[cou] * weight2;
                            }
                        }
                    }
                }
            }
			else//没有修改骨骼的id 通过blendshape的方式进行
			{
				// Blend-shape mode leaves the vertex buffer alone and only drives channels.
				foreach (var idinfo in Cache.Value.EffectiveDeltaIDs)
				{
					float curweight = GetDeltaWeight(idinfo.DeltaIDName);
					// A Dmap ID splits its weight across two channels. For example, 0.7 gives
					// positive 0.7 and negative 0, while -0.2 gives positive 0 and negative 0.2.
					if (IsDmapID(idinfo.DeltaIDName))
					{
						int ppc = idinfo.PositiveBlendShapeChannel;
						int nc = idinfo.NegativeBlendShapeChannel;
						float weiht1 = (curweight > 0.0f) ? curweight : 0.0f;
						float weight2 = (curweight > 0.0f) ? 0.0f : curweight * (-1.0f);
						if (ppc >= 0)
						{
							Owner.AvatarRole.SetBlendShapeWeight(PartType, ppc, weiht1);
						}
						else
						{
							Debug.Log("BlendshapeIndex is negative!:" + PartType);
						}
						if (nc >= 0)
						{
							Owner.AvatarRole.SetBlendShapeWeight(PartType, nc, weight2);
						}
						else
						{
							Debug.Log("BlendshapeIndex is negative!:" + PartType);
						}
					}
					else
					{
						// A morph has one channel, which takes the signed weight directly.
						int Cc = idinfo.PositiveBlendShapeChannel;
						if (Cc >= 0)
						{
							Owner.AvatarRole.SetBlendShapeWeight(PartType, Cc, curweight);
						}
						else
						{
							Debug.Log("BlendshapeIndex is negative!:" + PartType);
						}
					}
				}
			}
            //更新顶点数据
            if (ModifyBone)
            {
                // Only bone mode rewrites the mesh, because blend-shape weights are applied by the
                // renderer.
                SkinnedMeshRenderer renderer = part.model.GetComponent<SkinnedMeshRenderer>();
                // Without a renderer, the computed vertices are dropped, but the part still
                // reports a change if it has effective IDs.
                if (renderer == null)
                    return haschanged;
                renderer.sharedMesh.SetVertices(vertices);
                renderer.sharedMesh.SetNormals(normals);
				NormalSolver.RecalculateNormals(renderer.sharedMesh, 60f);
			}

            return haschanged;
        }

        /// <summary>
        /// Evaluates every part of the body and collects those that report a change. CaculateMesh
        /// finds a cache by GetPartName, but the list returned collects PartName.
        /// </summary>
        List<string> UpdateVertices()
        {
            List<string> UpdatedParts = new List<string>();
            foreach (var part in Owner.AvatarRole.ModelsInBody)
            {
                if (CaculateMesh(part))
                {
                    UpdatedParts.Add(part.PartName);
                }
            }
            return UpdatedParts;
        }
        #endregion
    }
}
