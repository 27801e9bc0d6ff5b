/*
 * Builds a character's runtime skeleton and records per-bone data for it. Apply checks the loaded
 * skeleton, then resets the role's existing root bone or creates a new one. It grafts or removes
 * subpart bones through CombineSubPartBone and AddSubpartBones, and applies any shoe skeleton
 * reset. It then takes the flattened transform list through three rounds of edits (dmap
 * adjustments, shoe deltas, per-bone adjustments), capturing local pose and a bind-pose matrix
 * after each round into a BoneInfo list kept in step with the transforms, and hands that to
 * AvatarRole.SaveSkeletonInfos. The static ResetSkeleton overloads copy local poses onto a
 * skeleton by case-insensitive bone name, and RemoveSubpartBone strips subpart roots from the
 * hierarchy and from a renderer's bone array.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using HDAvartarModule;
using System.Linq;
using CommonUtility;

namespace HDAvatarEditer
{
    /// <summary>
    /// Apply step for the skeleton; Owner supplies the loaded data and the AvatarRole that receives
    /// the finished bones.
    /// </summary>
    public class ApplySkeleton : ApplyBase
    {
        public ApplySkeleton(CharacterBase C) : base(C) { }

        public override ApplyType Type
        {
            get { return ApplyType.Skeleton; }
        }

        public override void Apply(Action callback)
        {
            CharacterBase C = Owner;

            //骨骼应用的前提条件是：
            //1、存在合法的骨骼数据		
            if (!C.Data.Skeleton.HasValue || C.Data.Skeleton.Value.Skeleton == null)
            {
                // Missing skeleton data is fatal: Apply throws, so no later step runs and the
                // callback is not invoked.
                string error = String.Format("骨骼为空！====（风格：{0}，精度：LOD{1}）====", C.CharacterStyle, C.CharacterLodLevel);
                throw new Exception(error);
            }

            LoadSkeletonResult boneData = C.Data.Skeleton.Value;


            Transform rootBone = null;


            // A role that already has a root bone keeps that object and only has its local poses
            // overwritten from the loaded skeleton; ResetSkeleton leaves it detached, so it is
            // re-parented to the role and moved back to the origin here. Otherwise a new root is
            // built from the loaded skeleton.
            if (C.AvatarRole.RootBone != null)
            {
                //重置骨架
                ResetSkeleton(boneData.Skeleton.transform, C.AvatarRole.RootBone);

                rootBone = C.AvatarRole.RootBone;
                rootBone.parent = C.AvatarRole.transform;
                rootBone.localPosition = Vector3.zero;

            }
            else
            {
                rootBone = C.AvatarRole.CreateRoleRootBone(boneData.Skeleton.transform);

            }

            //处理合并subpart的骨骼
            CombineSubPartBone(rootBone);

            // The shoe reset runs after subparts are combined, so grafted bones with matching
            // names are reset too; each modify-info list is applied in turn, so a later list wins
            // for a bone named in several.
            if (C.Data.ShoeSkeleton.HasValue && C.Data.ShoeSkeleton.HasValue && C.Data.ShoeSkeleton.Value.SkeletonModifyInfos != null && C.Data.ShoeSkeleton.Value.SkeletonModifyInfos.Count > 0)
            {


                foreach (var skeletonInfo in C.Data.ShoeSkeleton.Value.SkeletonModifyInfos)
                {
                    ResetSkeleton(skeletonInfo.BoneModifyInfo, rootBone);


                }
            }


            // boneList is filled in the same order as currentSkelotens and no later step adds or
            // removes entries from either, so index i in one always describes transform i in the
            // other; the three capture passes below depend on this.
            List<BoneInfo> boneList = new List<BoneInfo>();

            // GetComponentsInChildren without arguments lists the root first and skips inactive
            // objects, so inactive bones get no BoneInfo and are not adjusted.
            List<Transform> currentSkelotens = new List<Transform>(rootBone.GetComponentsInChildren<Transform>());
            for (int index = 0; index < currentSkelotens.Count; index++)
            {

                BoneInfo boneInfo; boneInfo = new BoneInfo();
                boneInfo.BoneName = currentSkelotens[index].name;
                boneInfo.OriginTranslation = currentSkelotens[index].localPosition;
                boneInfo.OriginRotation = currentSkelotens[index].localRotation;
                boneInfo.OriginScale = currentSkelotens[index].localScale;
                // Origin values are read before any adjustment, so they hold the pose right after
                // the reset and subpart combine.
                boneInfo.OrginParentMatrixToWorld = currentSkelotens[index].parent == null ? Matrix4x4.identity : currentSkelotens[index].parent.localToWorldMatrix;

                boneList.Add(boneInfo);
            }


            #region 调整骨骼
            // Fetched once and reused by the dmap and adjust passes; the shoe pass looks the
            // config up by style name instead.
            RoleStyleConfig styleConfig = HDModuleHandle.ResMgr.GetRoleStyleConfig(C.CharacterStyle);

            foreach (var item in C.Data.CombineDmapDatas.Datas)
            {


                if (item == null || !item.HasValue || item.Value.AdjustBonesInDmap == null || item.Value.AdjustBonesInDmap.Count == 0)
                    continue;


                foreach (var bone in currentSkelotens)
                {

                    // Only the first dmap entry whose name matches the bone, ignoring case, is
                    // applied per dmap data; when several dmap datas name the same bone their
                    // edits stack.
                    int findIndex = item.Value.AdjustBonesInDmap.FindIndex(b => b.BoneName.Equals(bone.name, StringComparison.OrdinalIgnoreCase));

                    if (findIndex == -1)
                    {
                        continue;
                    }

                    ModifierDataAdjustBone dmapInfo = item.Value.AdjustBonesInDmap[findIndex];

                    //修改
                    switch ((MODIFYBONETYPE)dmapInfo.modifyType)
                    {
                        case MODIFYBONETYPE.Position:
                            bone.localPosition += dmapInfo.modifyParam;
                            break;
                        case MODIFYBONETYPE.Rotation:
                            // Adds Euler angles in degrees to the bone's current local rotation.
                            bone.localEulerAngles += dmapInfo.modifyParam;
                            break;

                        case MODIFYBONETYPE.Scale:
                            // Non-human bones are scaled componentwise and their children inherit
                            // it: a scale of (1,1,1) with modifyParam (1.2,1,1) becomes (1.2,1,1).
                            if (!IsHumanBone(styleConfig, bone.name))
                            {
                                bone.localScale = new Vector3(bone.localScale.x * dmapInfo.modifyParam.x, bone.localScale.y * dmapInfo.modifyParam.y, bone.localScale.z * dmapInfo.modifyParam.z);

                            }
                            else
                            {
                                //找到骨骼的所有子骨骼，并修改它们的坐标
                                int childCount = bone.childCount;
                                // Human bones keep their own scale; each direct child is moved by
                                // its local position times (modifyParam minus the bone's scale).
                                // With bone scale (1,1,1), modifyParam (1.1,1.1,1.1) and a child
                                // at (0,0.5,0), the change is (0.1,0.1,0.1) and the child ends at
                                // (0,0.55,0). Deeper descendants are not moved directly.
                                for (int i = 0; i < childCount; i++)
                                {
                                    Transform child = bone.GetChild(i);

                                    Vector3 changeValue = dmapInfo.modifyParam - bone.localScale;
                                    Vector3 oldValue = new Vector3(child.localPosition.x * changeValue.x, child.localPosition.y * changeValue.y, child.localPosition.z * changeValue.z);
                                    child.localPosition += oldValue;
                                }
                            }
                            break;

                    }


                }

            }


            #region 计算dbone 到 model 的转换矩阵
            Matrix4x4 thisWorldMatrix = Matrix4x4.identity;
            // meshMatrix is a 90-degree turn about X and thisWorldMatrix stays identity, so each
            // bind pose below is the bone's world-to-local matrix applied after undoing that turn.
            Matrix4x4 meshMatrix = GetMeshRotationMatrix();


            for (int bone = 0; bone < currentSkelotens.Count; bone++)
            {
                // 获取当前骨骼的遍历
                BoneInfo boneInfo = boneList[bone];
                // BoneParentMatrixToWorld is rewritten in each capture pass, so the value finally
                // saved is the one from the last pass.
                boneInfo.BoneParentMatrixToWorld = currentSkelotens[bone].parent == null ? Matrix4x4.identity : currentSkelotens[bone].parent.localToWorldMatrix;


                // This first capture includes dmap edits only; shoe and adjust edits come later.
                Matrix4x4 bindPoseMatrix = currentSkelotens[bone].worldToLocalMatrix * thisWorldMatrix * meshMatrix.inverse;
                boneInfo.BindPoseForShapeMatrix = bindPoseMatrix;

                boneList[bone] = boneInfo;
            }
            #endregion
            #endregion


            #region 存储换鞋的信息
            // Shoe deltas are applied after the shape bind pose is taken, so
            // BindPoseForShapeMatrix does not include them.
            foreach (var item in C.Data.ShoesBoneDatas.Datas)
            {
                if (!item.HasValue || item == null)
                {
                    continue;

                }
                foreach (var idx in item.Value.DeltaBoneInfos)
                {

                    if (string.IsNullOrEmpty(idx.boneName))
                    {
                        Debug.Log("the bone name is null!");
                        continue;
                    }
                    // Takes the first transform whose name matches ignoring case; entries naming
                    // no bone are skipped.
                    var b = currentSkelotens.FirstOrDefault(it => it.name.Equals(idx.boneName, StringComparison.OrdinalIgnoreCase));

                    if (b == null || b == null)
                    {
                        continue;
                    }

                    // Position and rotation deltas are added to the current pose; the rotation
                    // delta is stored as a quaternion and added as Euler degrees.
                    b.localPosition += idx.Position;
                    b.localEulerAngles = b.localEulerAngles + idx.Rotation.eulerAngles;
                    // Scale is only touched when the delta differs from the bone's current scale;
                    // the human/non-human split then works as in the dmap pass, with IsHumanBone
                    // looking the style config up by name on each call.
                    if (idx.Scale != b.localScale)
                    {
                        if (!IsHumanBone(C.CharacterStyle, b.name))
                        {
                            b.localScale = new Vector3(b.localScale.x * idx.Scale.x, b.localScale.y * idx.Scale.y, b.localScale.z * idx.Scale.z);

                        }
                        else
                        {
                            //找到骨骼的所有子骨骼，并修改它们的坐标
                            int childCount = b.childCount;
                            for (int i = 0; i < childCount; i++)
                            {
                                Transform child = b.GetChild(i);

                                Vector3 changeValue = idx.Scale - b.localScale;
                                Vector3 oldValue = new Vector3(child.localPosition.x * changeValue.x, child.localPosition.y * changeValue.y, child.localPosition.z * changeValue.z);
                                child.localPosition += oldValue;

                            }
                        }
                    }
                }
            }


            #region 计算dbone 到 model 的转换矩阵
            // Second capture, after dmap and shoe edits: stored as BPoseForShapeWithoutModelBone,
            // while the local pose fields set here are overwritten again by the last pass.
            for (int bone = 0; bone < currentSkelotens.Count; bone++)
            {
                // 获取当前骨骼的遍历
                BoneInfo boneInfo = boneList[bone];
                // 获取该骨骼的骨骼坐标
                Vector3 shoesLocalTranslate = currentSkelotens[bone].localPosition;
                Quaternion shoesLocalRotation = currentSkelotens[bone].localRotation;
                Vector3 shoesLocalScale = currentSkelotens[bone].localScale;

                boneInfo.LocalTranslate = shoesLocalTranslate;
                boneInfo.LocalRotation = shoesLocalRotation;
                boneInfo.LocalScale = shoesLocalScale;
                boneInfo.BoneParentMatrixToWorld = currentSkelotens[bone].parent == null ? Matrix4x4.identity : currentSkelotens[bone].parent.localToWorldMatrix;


                Matrix4x4 bindPoseMatrix = currentSkelotens[bone].worldToLocalMatrix * thisWorldMatrix * meshMatrix.inverse;

                boneInfo.BPoseForShapeWithoutModelBone = bindPoseMatrix;
                boneList[bone] = boneInfo;
            }
            #endregion
            #endregion

            #region 调整骨骼
            foreach (var item in C.Data.AdjustBones.Datas)
            {
                if (item == null || !item.HasValue)
                {
                    continue;
                }


                // Entries flagged isChangeBindPos are skipped, so they take no part in these pose
                // edits.
                if (item.Value.isChangeBindPos) continue;

                foreach (var bone in currentSkelotens)
                {
                    string boneName = bone.name;
                    // Only the first bone whose name matches, ignoring case, is edited; the break
                    // after the switch ends the search for this entry.
                    if (boneName.Equals(item.Value.BoneName, StringComparison.OrdinalIgnoreCase))
                    {
                        //修改
                        switch ((MODIFYBONETYPE)item.Value.modifyType)
                        {
                            case MODIFYBONETYPE.Position:

                                bone.localPosition += item.Value.modifyParam;

                                break;
                            case MODIFYBONETYPE.Rotation:

                                bone.localEulerAngles += item.Value.modifyParam;
                                break;

                            // Same scale handling as the dmap pass: multiply non-human bones,
                            // shift the direct children of human bones.
                            case MODIFYBONETYPE.Scale:
                                if (!IsHumanBone(styleConfig, boneName))
                                {
                                    bone.localScale = new Vector3(bone.localScale.x * item.Value.modifyParam.x, bone.localScale.y * item.Value.modifyParam.y, bone.localScale.z * item.Value.modifyParam.z);

                                }
                                else
                                {
                                    //找到骨骼的所有子骨骼，并修改它们的坐标
                                    int childCount = bone.childCount;
                                    for (int i = 0; i < childCount; i++)
                                    {
                                        Transform child = bone.GetChild(i);

                                        Vector3 changeValue = item.Value.modifyParam - bone.localScale;
                                        Vector3 oldValue = new Vector3(child.localPosition.x * changeValue.x, child.localPosition.y * changeValue.y, child.localPosition.z * changeValue.z);
                                        child.localPosition += oldValue;
                                    }

                                }

                                break;

                        }


                        break;
                    }
                }





            }
            #region 计算dbone 到 model 的转换矩阵
            // Final capture after all edit rounds: LocalTranslate, LocalRotation, LocalScale and
            // BindPoseForAnimMatrix describe the finished pose.
            for (int bone = 0; bone < currentSkelotens.Count; bone++)
            {
                // 获取当前骨骼的遍历
                BoneInfo boneInfo = boneList[bone];
                // 获取该骨骼的骨骼坐标
                Vector3 thistranslate = currentSkelotens[bone].localPosition;
                Quaternion thisRotation = currentSkelotens[bone].localRotation;
                Vector3 thisScale = currentSkelotens[bone].localScale;
                boneInfo.LocalTranslate = thistranslate;
                boneInfo.LocalRotation = thisRotation;
                boneInfo.LocalScale = thisScale;
                boneInfo.BoneParentMatrixToWorld = currentSkelotens[bone].parent == null ? Matrix4x4.identity : currentSkelotens[bone].parent.localToWorldMatrix;


                Matrix4x4 bindPoseMatrix = currentSkelotens[bone].worldToLocalMatrix * thisWorldMatrix * meshMatrix.inverse;

                boneInfo.BindPoseForAnimMatrix = bindPoseMatrix;
                boneList[bone] = boneInfo;

            }
            #endregion
            #endregion


            // The root is stored only after every edit, and SaveSkeletonInfos receives the
            // BoneInfo array in the same order as the transform list.
            C.AvatarRole.RootBone = rootBone;

            C.AvatarRole.SaveSkeletonInfos(boneList.ToArray());

            // Editable characters register this apply instance with the owner before the callback
            // runs.
            if (C.IsSupportEdit)
            {
                C.UpdateApplyInst(this);
            }

            if (callback != null)
                callback();



        }

        /// <summary>
        /// Nothing is undone here; the skeleton keeps the applied pose.
        /// </summary>
        public override void RemoveApply()
        {
        }

        /// <summary>
        /// 销毁实例骨骼中调整的骨骼 generateBone_VariableShortNeck_03xxx
        /// </summary>
        /// <param name="Skeleton"></param>
        private void DestoryAdjustBone(CharacterBase C, Transform Skeleton)
        {

            // Works only on an instantiated copy, so the passed skeleton's own transforms are not
            // renamed or destroyed.
            List<string> boneNameList = new List<string>();

            //1.记录原模型骨骼
            Transform[] currentSkelotenArray = Skeleton.GetComponentsInChildren<Transform>();
            List<Transform> currentSkelotens = new List<Transform>(currentSkelotenArray);

            //2.实例化一个骨骼
            Transform ins_Skeleton = UnityEngine.Object.Instantiate(Skeleton);
            Transform[] insSkeletonArray = ins_Skeleton.GetComponentsInChildren<Transform>();
            List<Transform> insSkeletons = new List<Transform>(insSkeletonArray);

            List<Transform> currentSkelotensTemp = new List<Transform>();

            //3.去掉重名的骨骼
            List<string> boneNameListOnlyName = new List<string>();
            // Repeated names in the copy are suffixed with how many earlier transforms had that
            // name: the second "Bone" becomes "Bone_1", the third "Bone_2". Renaming happens
            // before the "Adjust" check, so suffixed names are still caught; a destroyed object's
            // descendants stay in the array but compare equal to null, which the check below
            // skips.
            foreach (var item in insSkeletonArray)
            {
                if (item != null)
                {
                    List<string> notSubList = boneNameListOnlyName.FindAll(name => name == item.name);
                    if (notSubList != null && notSubList.Count > 0)
                    {
                        boneNameListOnlyName.Add(item.name);
                        item.name = item.name + "_" + notSubList.Count;
                    }
                    else
                    {
                        boneNameListOnlyName.Add(item.name);
                    }

                    if (item.name.Contains("Adjust"))
                    {
                        UnityEngine.Object.DestroyImmediate(item.gameObject);
                        continue;
                    }
                }
            }





        }



        /// <summary>
        /// A missing style config yields false, so callers treat the bone as non-human and scale it
        /// directly; otherwise the config's bone mapping decides.
        /// </summary>
        public static bool IsHumanBone(RoleStyleConfig StyleConfig, string BoneName)
        {
            if (StyleConfig == null)
            {
                Debug.Log("StyleConfig is null ! ");
                return false;
            }

            return StyleConfig.BoneMappingHumanBone.Value.IsHumanBone(BoneName);


        }
        /// <summary>
        /// Looks the style config up by name on every call, then applies the same test as the
        /// overload above.
        /// </summary>
        public static bool IsHumanBone(string styleName, string BoneName)
        {
            RoleStyleConfig StyleConfig = HDModuleHandle.ResMgr.GetRoleStyleConfig(styleName);

            if (StyleConfig == null)
            {
                Debug.LogFormat("StyleConfig is null ! :{0}", styleName);
                return false;
            }

            return StyleConfig.BoneMappingHumanBone.Value.IsHumanBone(BoneName);


        }

        /// <summary>
        /// 得到一等角度偏移矩阵
        /// </summary>
        /// <returns></returns>
        public static Matrix4x4 GetMeshRotationMatrix()
        {
            Matrix4x4 bindPoseMatrix; bindPoseMatrix = new Matrix4x4();

            // With ra = PI/2 the columns form a 90-degree rotation about X: (0,1,0) maps to
            // (0,0,1) and (0,0,1) to (0,-1,0), up to float rounding since Cos(PI/2) is not exactly
            // zero. Apply uses its inverse in every bind pose.
            float ra = Mathf.PI / 2;

            bindPoseMatrix.SetColumn(0, new Vector4(1, 0, 0, 0));
            bindPoseMatrix.SetColumn(1, new Vector4(0, Mathf.Cos(ra), Mathf.Sin(ra), 0));
            bindPoseMatrix.SetColumn(2, new Vector4(0, -Mathf.Sin(ra), Mathf.Cos(ra), 0));
            bindPoseMatrix.SetColumn(3, new Vector4(0, 0, 0, 1));

            return bindPoseMatrix;
        }





        /// <summary>
        /// 重置骨架
        /// </summary>
        /// <param name="SkeletonForReset"></param>
        public static void ResetSkeleton(Transform StandardSkeleton, Transform SkeletonForReset)
        {
            //使用标准骨架来重置
            GameObject canvasObj = UnityEngine.Object.Instantiate(StandardSkeleton.gameObject);

            // The instantiated copy is only a source of poses and is destroyed before the method
            // returns.
            Transform resetSkeleton = canvasObj.transform;
            if (null == resetSkeleton || null == SkeletonForReset)
            {
                Debug.Log("StandardSkeleton or SkeletonForReset is null!!");
                return;
            }

            Transform crrentSkelotenRoot = resetSkeleton;
            // Both roots are detached; the target is left without a parent, so callers have to
            // re-parent and re-position it.
            crrentSkelotenRoot.parent = null;
            SkeletonForReset.parent = null;

            crrentSkelotenRoot.transform.localPosition = Vector3.zero;
            crrentSkelotenRoot.transform.localRotation = Quaternion.identity;
            crrentSkelotenRoot.transform.localScale = Vector3.one;

            Transform[] crrentSkelotensInsArray = crrentSkelotenRoot.GetComponentsInChildren<Transform>();
            Transform[] res_crrentSkelotensInsArray = SkeletonForReset.GetComponentsInChildren<Transform>();



            // For each target transform, copies the local pose of the first transform in the copy
            // with the same name, ignoring case; target transforms with no namesake keep their
            // pose.
            for (int index = 0, length = res_crrentSkelotensInsArray.Length; index < length; index++)
            {
                Transform rbone = res_crrentSkelotensInsArray[index];

                if (rbone == null)
                {
                    continue;
                }

                Transform sbone = crrentSkelotensInsArray.FirstOrDefault(b => b.name.Equals(rbone.name, StringComparison.OrdinalIgnoreCase));

                if (sbone == null)
                {
                    continue;
                }

                rbone.localPosition = sbone.localPosition;
                rbone.localRotation = sbone.localRotation;
                rbone.localScale = sbone.localScale;


            }

            crrentSkelotenRoot.parent = canvasObj.transform;

            // DestroyImmediate removes the copy at once, so it cannot appear in any hierarchy
            // search made later in the same frame.
            if (canvasObj != null)
                UnityEngine.Object.DestroyImmediate(canvasObj);
        }

        /// <summary>
        /// 重置骨架
        /// </summary>
        /// <param name="SkeletonForReset"></param>
        public static void ResetSkeleton(List<BoneInfo> standardboneList, Transform SkeletonForReset)
        {

            Debug.LogFormat(CommonUtility.CommonUtility.ToRed("重置 换鞋 骨架 "));

            // Unlike the Transform overload, the target stays attached to its parent.
            Transform[] res_crrentSkelotensInsArray = SkeletonForReset.GetComponentsInChildren<Transform>();

            for (int index = 0; index < res_crrentSkelotensInsArray.Length; index++)
            {
                Transform rbone = res_crrentSkelotensInsArray[index];

                if (rbone == null)
                {
                    continue;
                }

                string bonename = rbone.name;

                int length = standardboneList.Count;
                // Every entry with a matching name is applied, so the last match in
                // standardboneList wins; the LocalTranslate, LocalRotation and LocalScale fields
                // are read, not the Origin ones.
                for (int i = 0; i < length; i++)
                {
                    string standardBoneName = standardboneList[i].BoneName;
                    if (standardBoneName.Equals(bonename, StringComparison.OrdinalIgnoreCase))
                    {

                        rbone.localPosition = standardboneList[i].LocalTranslate;
                        rbone.localRotation = standardboneList[i].LocalRotation;
                        rbone.localScale = standardboneList[i].LocalScale;


                    }



                }


            }


        }

        public void CombineSubPartBone(Transform SkeletonForCombine)
        {
            // Works on a copy of the subpart list; null entries are dropped, and the method
            // returns early when none remain or no skeleton is given.
            var subparts = new List<LoadSubpartResult?>(Owner.Data.Subparts.Datas);
            if (null == subparts)
            {
                Debug.Log("Owner.Data.Subparts.Datas is null");
                return;
            }

            List<LoadSubpartResult?> hasSubPartBoneDataSubparts = new List<LoadSubpartResult?>();
            foreach (LoadSubpartResult? subPart in subparts)
            {
                if (subPart != null)
                    hasSubPartBoneDataSubparts.Add(new LoadSubpartResult?(subPart.Value));
            }

            if (hasSubPartBoneDataSubparts.Count == 0)
            {
                return;
            }




            if (null == SkeletonForCombine)
            {
                Debug.Log("SkeletonForReset is null!!");
                return;
            }

            var currentSkelotens = new List<Transform>(SkeletonForCombine.GetComponentsInChildren<Transform>());

            foreach (LoadSubpartResult? subpart in hasSubPartBoneDataSubparts)
            {
                // A subpart's bones are found by the first transform whose name contains
                // "Subpart_" plus the part name; AddSubpartBones names its container
                // "Subpart_{PartName}_{model name}", and the full-name check below uses that to
                // tell whether the same model is already attached.
                string subpartName = "Subpart_" + subpart.Value.PartName;
                int index = currentSkelotens.FindIndex(temp => temp.name.Contains(subpartName));
                // Self-adapting subparts are added when absent, rebuilt when attached for a
                // different model, and re-posed in place when the model matches; other subparts
                // have any existing bones removed.
                if (subpart.Value.isSupportSelfAdaption)
                {

                    if (index == -1)
                    {
                        AddSubpartBones(subpart, ref currentSkelotens, SkeletonForCombine);
                    }
                    else
                    {
                        string sbName = subpartName + "_" + subpart.Value.SubpartModel.name;

                        if (currentSkelotens[index].name != sbName)
                        {
                            // Destroy is deferred to the end of the frame, so detaching first
                            // keeps the old container out of the list that AddSubpartBones
                            // rebuilds from the hierarchy.
                            currentSkelotens[index].parent = null;
                            UnityEngine.Object.Destroy(currentSkelotens[index].gameObject);

                            currentSkelotens.RemoveAll(temp => temp == null);
                            AddSubpartBones(subpart, ref currentSkelotens, SkeletonForCombine);
                        }
                        else
                        {
                            var parent = currentSkelotens[index].parent;
                            // ResetSkeleton detaches the subpart root, so its parent and plugin
                            // offset (zero without a plugin config) are restored afterwards.
                            ResetSkeleton(subpart.Value.DynamicRootBone, currentSkelotens[index]);
                            currentSkelotens[index].parent = parent;
                            if (subpart.Value.PluginConfig != null && subpart.Value.PluginConfig.pluginInfo != null)
                                currentSkelotens[index].localPosition = subpart.Value.PluginConfig.pluginInfo.Position;
                            else
                                currentSkelotens[index].localPosition = Vector3.zero;
                        }

                    }
                }
                else
                {
                    // Bones left from an earlier apply are removed, detached first for the same
                    // deferred-Destroy reason.
                    if (index != -1)
                    {
                        currentSkelotens[index].parent = null;
                        UnityEngine.Object.Destroy(currentSkelotens[index].gameObject);
                    }
                }
            }




        }

        /// <summary>
        /// Grafts a copy of the subpart's DynamicRootBone under its attach bone inside a named
        /// container, then replaces the caller's list through the ref parameter so the new bones
        /// are included.
        /// </summary>
        private void AddSubpartBones(LoadSubpartResult? subpart, ref List<Transform> currentSkeletons, Transform SkeletonForCombine)
        {
            if (null != subpart.Value.DynamicRootBone)
            {


                // The attach bone is matched by exact, case-sensitive name; when it is missing
                // nothing is added and the caller's list is left as it was.
                Transform parent = currentSkeletons.Find(temp => temp.name == subpart.Value.AttachBoneName);
                Transform subpartRoot = null;
                if (parent == null)
                {
                    Debug.LogWarningFormat(" 没有找到subpart：{0} 所要挂载的骨骼：{1}", subpart.Value.SubpartModel.name, subpart.Value.AttachBoneName);
                    return;
                }

                var subpartTransRoot = new GameObject();

                subpartTransRoot.name = "Subpart_" + subpart.Value.PartName + "_" + subpart.Value.SubpartModel.name;
                // The container takes the plugin offset (position, Euler rotation, scale) when a
                // plugin config is present, otherwise the identity pose at the attach bone.
                if (subpart.Value.PluginConfig != null && subpart.Value.PluginConfig.pluginInfo != null)
                {
                    subpartTransRoot.transform.parent = parent;
                    subpartTransRoot.transform.localPosition = subpart.Value.PluginConfig.pluginInfo.Position;
                    subpartTransRoot.transform.localEulerAngles = subpart.Value.PluginConfig.pluginInfo.Rotation;
                    subpartTransRoot.transform.localScale = subpart.Value.PluginConfig.pluginInfo.Scale;


                    subpartRoot = UnityEngine.Object.Instantiate(subpart.Value.DynamicRootBone, subpartTransRoot.transform);
                    // Renaming drops the "(Clone)" suffix that Instantiate adds, so later
                    // name-based resets match the source bone names.
                    subpartRoot.name = subpart.Value.DynamicRootBone.name;

                }
                else
                {
                    subpartTransRoot.transform.parent = parent;
                    subpartTransRoot.transform.localPosition = Vector3.zero;
                    subpartTransRoot.transform.localEulerAngles = Vector3.zero;
                    subpartTransRoot.transform.localScale = Vector3.one;

                    subpartRoot = UnityEngine.Object.Instantiate(subpart.Value.DynamicRootBone, subpartTransRoot.transform);
                    subpartRoot.name = subpart.Value.DynamicRootBone.name;

                }

            }

            // Also reached when DynamicRootBone is null, in which case only the list is refreshed.
            currentSkeletons = new List<Transform>(SkeletonForCombine.GetComponentsInChildren<Transform>());







        }


        /// <summary>
        /// Destroys all subpart roots for the name and drops null bones from the attach part's
        /// renderer. Because Destroy is deferred, bones under the removed roots are also dropped in
        /// that pass.
        /// </summary>
        public void RemoveSubpartBone(string subpartName, string attachPartName)
        {


            var allRootBoneCompments = Owner.AvatarRole.RootBone.GetComponentsInChildren<Transform>().ToList();


            // Matching uses Contains, so every transform whose name includes "Subpart_" plus the
            // given name is collected, including nested ones.
            List<Transform> removelist = allRootBoneCompments.Where(a => a.name.Contains("Subpart_" + subpartName)).ToList();



            if (removelist != null && removelist.Count > 0)
            {

                foreach (Transform item in removelist)
                {
                    item.parent = null;

                    UnityEngine.Object.Destroy(item.gameObject);
                }




                // The attach part is looked up by PartName in ModelsInBody, and its renderer's
                // bone array is rebuilt without the removed bones.
                RolePartObj removeTarget = Owner.AvatarRole.ModelsInBody.Find(m => m.PartName == attachPartName);

                SkinnedMeshRenderer boneRenderer = removeTarget.model.GetComponent<SkinnedMeshRenderer>();
                if (boneRenderer == null)
                {
                    Debug.LogWarningFormat("{0} is not exists SkinnedMeshRenderer", removeTarget.PartName);
                    return;
                }
                List<Transform> newbones = new List<Transform>();
                Transform[] bones = boneRenderer.bones;

                for (int i = 0; i < bones.Length; i++)
                {
                    Transform bone = bones[i];
                    // IsChildOf is true for the transform itself and for any descendant, so
                    // removed roots, every bone beneath them and empty slots are all dropped; the
                    // remaining bones keep their order.
                    if (bone != null && !removelist.Any(r => bone.IsChildOf(r)))
                    {
                        newbones.Add(bone);
                    }

                }
                boneRenderer.bones = newbones.ToArray();
            }

        }

    }


}
