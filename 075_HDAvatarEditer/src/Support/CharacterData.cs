using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HDAvatarEditer
{
    /// <summary>
    /// What the loader proxies have made of a role's description (CharacterBase.Data), each kept under its Name:
    /// body parts, subparts, displacement maps, morphs, the skeleton, shoes, colours and plug-ins, and the meshes the
    /// apply steps combined.
    /// </summary>
    public class LoadedCharacterData
    {
        public DataGroup<LoadBodyPartResult> BodyPartDatas = new DataGroup<LoadBodyPartResult>(d => d.Name);
        public DataGroup<CacheMeshInfo> CombineBodyPartDatas = new DataGroup<CacheMeshInfo>(d => d.Name);
        public DataGroup<LoadSubpartResult> Subparts = new DataGroup<LoadSubpartResult>(d => d.Name);
        public DataGroup<DMapLoadResult> DMapDatas = new DataGroup<DMapLoadResult>(d => d.Name);
        public DataGroup<DMapLoadResult> CombineDmapDatas = new DataGroup<DMapLoadResult>(d => d.Name);
        public DataGroup<LoadedMorphData> MorphDatas = new DataGroup<LoadedMorphData>(d => d.Name);
        public DataGroup<LoadedMorphData> CombineMorphdatas = new DataGroup<LoadedMorphData>(d => d.Name);
        public DataGroup<ShoesBoneLoadResult> ShoesBoneDatas = new DataGroup<ShoesBoneLoadResult>(d => d.Name);
        public DataGroup<ModifierDataSubpartColor> SubpartColordatas = new DataGroup<ModifierDataSubpartColor>(d => d.Name);
        public DataGroup<LoadPluginResult> PluginDatas = new DataGroup<LoadPluginResult>(d => d.Name);
        public DataGroup<ModifierDataAdjustBone> AdjustBones = new DataGroup<ModifierDataAdjustBone>(d => d.BoneName);
        public LoadSkeletonResult? Skeleton;
        public ShoesSkeletonResult? ShoeSkeleton;
        public SkinColorLoadResult? SkinColor;

        readonly ResReferenceComponent m_ResReference = new ResReferenceComponent();
        readonly AssbPacketTotal m_AssbPackets = new AssbPacketTotal();

        public ResReferenceComponent GetResReferenceComponent()
        {
            return m_ResReference;
        }

        public AssbPacketTotal GetAssbPacketTotal()
        {
            return m_AssbPackets;
        }

        /// <summary>Gathers the displacement maps and morphs of all parts into their combined groups.</summary>
        public void CombineDatas(string style)
        {
            CombineDmapDatas.Datas = DMapDatas.Datas.ToArray();
            CombineMorphdatas.Datas = MorphDatas.Datas.ToArray();
        }

        /// <summary>The part's blend shapes: the given ones, then the part's loaded morphs not among them.</summary>
        public List<BlendShapeData> CombineDatas(string style, RolePartDescriptor part, List<BlendShapeData> bsInfos)
        {
            var result = new List<BlendShapeData>(bsInfos ?? new List<BlendShapeData>());
            foreach (var morph in MorphDatas.Datas)
            {
                if (!morph.HasValue || morph.Value.PartName != part.PartName || result.Exists(b => b.Name == morph.Value.Name))
                    continue;
                result.Add(new BlendShapeData(morph.Value.Name, morph.Value.deltVerts, morph.Value.deltNormals, morph.Value.deltTangents, morph.Value.Weight));
            }
            return result;
        }

        /// <summary>Forgets every loaded data (before a role is built again).</summary>
        public void ClearGroupData()
        {
            BodyPartDatas.Clear();
            CombineBodyPartDatas.Clear();
            Subparts.Clear();
            DMapDatas.Clear();
            CombineDmapDatas.Clear();
            MorphDatas.Clear();
            CombineMorphdatas.Clear();
            ShoesBoneDatas.Clear();
            SubpartColordatas.Clear();
            PluginDatas.Clear();
            AdjustBones.Clear();
            Skeleton = null;
            ShoeSkeleton = null;
            SkinColor = null;
        }
    }

    /// <summary>
    /// The assets a role's loader workers fetched (CharacterBase.CacheData), each kept under its resource id.
    /// </summary>
    public class CharacterCacheData
    {
        static string Key(IResCache r) { return r.Resid.GetLocalOrNetGuid(); }

        public DataGroup<BodyPartResult> PartModelReses = new DataGroup<BodyPartResult>(d => Key(d));
        public DataGroup<SubpartResult> SubpartReses = new DataGroup<SubpartResult>(d => Key(d));
        public DataGroup<TexLoadResult> TexReses = new DataGroup<TexLoadResult>(d => Key(d));
        public DataGroup<TexMaskLoadResult> TexMaskReses = new DataGroup<TexMaskLoadResult>(d => Key(d));
        public DataGroup<MatResultInfo> MatsReses = new DataGroup<MatResultInfo>(d => Key(d));
        public DataGroup<SkinColorResult> SkinColorInfos = new DataGroup<SkinColorResult>(d => Key(d));
        public DataGroup<ShoesBoneResult> ShoesLiftBoneDatas = new DataGroup<ShoesBoneResult>(d => Key(d));
        public DataGroup<BpartReletiveBWInfo> BpartReletiveBWinfos = new DataGroup<BpartReletiveBWInfo>(d => Key(d));
        public DataGroup<BpartReletiveSkeletonInfo> BpartReletiveSkeletonInfos = new DataGroup<BpartReletiveSkeletonInfo>(d => Key(d));
        public SkeletonResult SkeletonRes;
    }

    /// <summary>Which resource (id) a GUID a role refers to stands for.</summary>
    public class ResReferenceComponent
    {
        readonly Dictionary<string, ResId> m_References = new Dictionary<string, ResId>();

        public void AddGUIDResReference(string guid, ResId id)
        {
            m_References[guid ?? ""] = id;
        }

        public ResId? GetGUIDResReference(string guid)
        {
            ResId id;
            if (guid != null && m_References.TryGetValue(guid, out id))
                return id;
            return null;
        }
    }

    /// <summary>Counts the uses of each loaded asset bundle of a role; a bundle no part uses any more is unloaded.</summary>
    public class AssbPacketTotal
    {
        readonly Dictionary<AssetBundle, HashSet<string>> m_Refs = new Dictionary<AssetBundle, HashSet<string>>();

        public void AddAssetBundleRef(AssetBundle bundle, string resName)
        {
            if (bundle == null)
                return;
            HashSet<string> names;
            if (!m_Refs.TryGetValue(bundle, out names))
                m_Refs[bundle] = names = new HashSet<string>();
            names.Add(resName);
        }

        public void ReleaseAssetBundleRef(AssetBundle bundle, string resName)
        {
            if (bundle == null)
                return;
            HashSet<string> names;
            if (m_Refs.TryGetValue(bundle, out names))
            {
                names.Remove(resName);
                if (names.Count > 0)
                    return;
                m_Refs.Remove(bundle);
            }
            bundle.Unload(false);
        }
    }
}
