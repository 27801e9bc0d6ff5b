using System;
using System.Collections.Generic;
using System.Linq;
using HDAvartarModule;
using UnityEngine;

namespace HDAvatarEditer
{
    /// <summary>A part model on a role (its part name, layer, model object and the displacement files its bundle held).</summary>
    public struct RolePartObj
    {
        public string PartName;
        public string SubPartName;
        public int layer;
        public GameObject model;
        public PHYSIQUE_TYPE pType;
        public bool isinflueceByModelBone;
        public List<DmapByteInfo> DmapFiles;
        /// <summary>The folder the part's resources were fetched into.</summary>
        public string DownLoadPartRootPath;

        public string GetPartName()
        {
            return string.IsNullOrEmpty(SubPartName) ? PartName : SubPartName;
        }

        public string GetDownLoadPartRootPath()
        {
            return DownLoadPartRootPath;
        }
    }

    /// <summary>
    /// The avatar of a role (a component on the role's object): its bones (RootBone and the bone infos saved for them),
    /// the part models put on it (ModelsInBody) with their blend shapes, and the style config its parts follow.
    /// </summary>
    public class RetargetAvatar : MonoBehaviour
    {
        /// <summary>Name of the default material a cloth uses where the skin shows through.</summary>
        public const string RoleDefaltMatInClothName = "RoleDefaultMatInCloth";

        public RoleStyleConfig StyleConfig;
        public Transform RootBone;
        public List<RolePartObj> ModelsInBody = new List<RolePartObj>();
        public BoneInfo[] BoneInfos = new BoneInfo[0];
        public Avatar avatar;

        /// <summary>The avatar of a role, on the role's object, with the config of the role's style.</summary>
        public static RetargetAvatar Create(CharacterBase owner)
        {
            var avatar = owner.gameObject.GetComponent<RetargetAvatar>() ?? owner.gameObject.AddComponent<RetargetAvatar>();
            avatar.StyleConfig = HDModuleHandle.ResMgr.GetRoleStyleConfig(owner.CharacterStyle) ?? new RoleStyleConfig();
            // The role is animated through the avatar's animator (117's body and face tracks).
            if (owner.gameObject.GetComponent<Animator>() == null)
                owner.gameObject.AddComponent<Animator>();
            return avatar;
        }

        /// <summary>Floats (little-endian, three a vector) as vectors.</summary>
        public static Vector3[] BytesToVector3List(byte[] bytes)
        {
            if (bytes == null)
                return new Vector3[0];
            int count = bytes.Length / 12;
            var result = new Vector3[count];
            for (int i = 0; i < count; i++)
                result[i] = new Vector3(BitConverter.ToSingle(bytes, i * 12), BitConverter.ToSingle(bytes, i * 12 + 4), BitConverter.ToSingle(bytes, i * 12 + 8));
            return result;
        }

        /// <summary>A copy of the skeleton under the role; its root bone.</summary>
        public Transform CreateRoleRootBone(Transform skeleton)
        {
            var copy = Instantiate(skeleton.gameObject).transform;
            copy.name = skeleton.name;
            copy.SetParent(transform, false);
            return copy;
        }

        public Avatar CreateNewAvatar(BoneInfo[] infos)
        {
            SaveSkeletonInfos(infos);
            return new Avatar { name = gameObject.name + "Avatar" };
        }

        public void SaveSkeletonInfos(BoneInfo[] infos)
        {
            BoneInfos = infos ?? new BoneInfo[0];
        }

        public BoneInfo? QueryBoneInfo(Func<BoneInfo, bool> match)
        {
            foreach (var info in BoneInfos)
                if (match(info))
                    return info;
            return null;
        }

        public BoneInfo? QueryBoneInfo(string boneName)
        {
            return QueryBoneInfo(info => info.BoneName == boneName);
        }

        public Transform FindBone(string boneName)
        {
            if (RootBone == null)
                return null;
            return RootBone.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.name == boneName);
        }

        public bool IsHumanBone(string boneName)
        {
            return StyleConfig != null && StyleConfig.BoneMappingHumanBone.HasValue && StyleConfig.BoneMappingHumanBone.Value.IsHumanBone(boneName);
        }

        public RolePartDescriptor? GetPartDescriptor(string partName)
        {
            return StyleConfig == null ? null : StyleConfig.QueryPartDescriptor(partName);
        }

        /// <summary>Puts a part model on the role, in place of the one of the same part and layer.</summary>
        public void AddSkinPartToRole(RolePartObj part)
        {
            ModelsInBody.RemoveAll(m => m.PartName == part.PartName && m.layer == part.layer && m.GetPartName() == part.GetPartName());
            ModelsInBody.Add(part);
            if (part.model != null && part.model.transform.parent != transform)
                part.model.transform.SetParent(transform, false);
        }

        public void AddSkinPartToRole(string partName, List<RolePartObj> parts)
        {
            if (parts == null)
                return;
            foreach (var part in parts)
                AddSkinPartToRole(part);
        }

        /// <summary>The model of the part at the layer.</summary>
        public GameObject GetSkinModelByType(string partName, int layer)
        {
            foreach (var m in ModelsInBody)
                if (m.PartName == partName && m.layer == layer)
                    return m.model;
            return null;
        }

        public List<GameObject> GetModelByPartName(string partName)
        {
            return ModelsInBody.Where(m => m.PartName == partName).Select(m => m.model).ToList();
        }

        /// <summary>The models of the parts whose descriptor the condition holds for.</summary>
        public GameObject[] QueryParts(Func<RolePartDescriptor, bool> match)
        {
            var result = new List<GameObject>();
            foreach (var m in ModelsInBody)
            {
                var desc = GetPartDescriptor(m.PartName);
                if (desc.HasValue && match(desc.Value) && m.model != null)
                    result.Add(m.model);
            }
            return result.ToArray();
        }

        /// <summary>Binds a part's renderer to the role's bones of the same names.</summary>
        public void AttachBones(SkinnedMeshRenderer skin)
        {
            if (RootBone == null || skin == null)
                return;
            var bones = RootBone.GetComponentsInChildren<Transform>(true);
            skin.bones = skin.bones.Select(b => b == null ? null : bones.FirstOrDefault(t => t.name == b.name) ?? b).ToArray();
            if (skin.rootBone != null)
                skin.rootBone = bones.FirstOrDefault(t => t.name == skin.rootBone.name) ?? RootBone;
            else
                skin.rootBone = RootBone;
        }

        /// <summary>Bind poses of the mesh for the bones (each bone's world-to-local times the role's local-to-world).</summary>
        public void SetMeshBindPose(Mesh mesh, Transform[] bones)
        {
            if (mesh == null || bones == null)
                return;
            mesh.bindposes = bones.Select(b => b == null ? Matrix4x4.identity : b.worldToLocalMatrix * transform.localToWorldMatrix).ToArray();
        }

        Mesh PartMesh(string partName)
        {
            var model = GetSkinModelByType(partName, 0);
            if (model == null)
                return null;
            var skin = model.GetComponentInChildren<SkinnedMeshRenderer>();
            return skin == null ? null : skin.sharedMesh;
        }

        /// <summary>Adds a blend shape to the part's mesh; its channel, or -1.</summary>
        public int AddBlendShape(string partName, string shapeName, Vector3[] deltaVertices, Vector3[] deltaNormals, Vector3[] deltaTangents)
        {
            var mesh = PartMesh(partName);
            if (mesh == null || deltaVertices == null)
                return -1;
            int index = mesh.GetBlendShapeIndex(shapeName);
            if (index >= 0)
                return index;
            mesh.AddBlendShapeFrame(shapeName, 100f, deltaVertices, deltaNormals, deltaTangents);
            return mesh.blendShapeCount - 1;
        }

        /// <summary>Takes the part model's blend shapes as the role's (they are on its mesh already).</summary>
        public void AddBlendShape(string partName, GameObject part)
        {
        }

        public void SetBlendShapeWeight(string partName, int channel, float weight)
        {
            var model = GetSkinModelByType(partName, 0);
            var skin = model == null ? null : model.GetComponentInChildren<SkinnedMeshRenderer>();
            if (skin != null && channel >= 0)
                skin.SetBlendShapeWeight(channel, weight);
        }

        /// <summary>Drops the blend shapes of every part's mesh (before they are made again).</summary>
        public void ClearBlendShapesForModify()
        {
            foreach (var m in ModelsInBody)
            {
                var skin = m.model == null ? null : m.model.GetComponentInChildren<SkinnedMeshRenderer>();
                if (skin != null && skin.sharedMesh != null)
                    skin.sharedMesh.ClearBlendShapes();
            }
        }
    }

    /// <summary>A pendant made of a front and a back mesh, the front's size giving the projector's.</summary>
    public class AttachDoubleMesh : MonoBehaviour
    {
        public GameObject FrontObject;
    }
}
