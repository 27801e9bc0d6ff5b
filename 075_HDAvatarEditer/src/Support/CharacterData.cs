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
        public CharactorDataGroup<LoadBodyPartResult> BodyPartDatas = new CharactorDataGroup<LoadBodyPartResult>(d => d.Name);
        public CharactorDataGroup<CacheMeshInfo> CombineBodyPartDatas = new CharactorDataGroup<CacheMeshInfo>(d => d.Name);
        public CharactorDataGroup<LoadSubpartResult> Subparts = new CharactorDataGroup<LoadSubpartResult>(d => d.Name);
        public CharactorDataGroup<DMapLoadResult> DMapDatas = new CharactorDataGroup<DMapLoadResult>(d => d.Name);
        public CharactorDataGroup<DMapLoadResult> CombineDmapDatas = new CharactorDataGroup<DMapLoadResult>(d => d.Name);
        public CharactorDataGroup<LoadedMorphData> MorphDatas = new CharactorDataGroup<LoadedMorphData>(d => d.Name);
        public CharactorDataGroup<LoadedMorphData> CombineMorphdatas = new CharactorDataGroup<LoadedMorphData>(d => d.Name);
        public CharactorDataGroup<ShoesBoneLoadResult> ShoesBoneDatas = new CharactorDataGroup<ShoesBoneLoadResult>(d => d.Name);
        public CharactorDataGroup<ModifierDataSubpartColor> SubpartColordatas = new CharactorDataGroup<ModifierDataSubpartColor>(d => d.Name);
        public CharactorDataGroup<LoadPluginResult> PluginDatas = new CharactorDataGroup<LoadPluginResult>(d => d.Name);
        public CharactorDataGroup<ModifierDataAdjustBone> AdjustBones = new CharactorDataGroup<ModifierDataAdjustBone>(d => d.BoneName);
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

        /// <summary>Forgets the loaded datas of a modifier type (all of them when name is empty, else the one of that name).</summary>
        public void ClearGroupData(MODIFIER_TYPE type, string name)
        {
            switch (type)
            {
                case MODIFIER_TYPE.BodyPart: Clear(BodyPartDatas, name); break;
                case MODIFIER_TYPE.Subpart: case MODIFIER_TYPE.Hair: Clear(Subparts, name); break;
                case MODIFIER_TYPE.Dmap: Clear(DMapDatas, name); break;
                case MODIFIER_TYPE.Morph: Clear(MorphDatas, name); break;
                case MODIFIER_TYPE.ShoesInfo: case MODIFIER_TYPE.ShoesMeshDelta: Clear(ShoesBoneDatas, name); break;
                case MODIFIER_TYPE.ShoesSkeleton: ShoeSkeleton = null; break;
                case MODIFIER_TYPE.SkinColor: SkinColor = null; break;
                case MODIFIER_TYPE.SubpartColor: Clear(SubpartColordatas, name); break;
                case MODIFIER_TYPE.Plugin: Clear(PluginDatas, name); break;
            }
        }

        static void Clear<T>(CharactorDataGroup<T> group, string name) where T : struct
        {
            if (string.IsNullOrEmpty(name))
                group.Clear();
            else
                group.RemoveData(name);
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

        public CharactorDataGroup<BodyPartResult> PartModelReses = new CharactorDataGroup<BodyPartResult>(d => Key(d));
        public CharactorDataGroup<SubpartResult> SubpartReses = new CharactorDataGroup<SubpartResult>(d => Key(d));
        public CharactorDataGroup<TexLoadResult> TexReses = new CharactorDataGroup<TexLoadResult>(d => Key(d));
        public CharactorDataGroup<TexMaskLoadResult> TexMaskReses = new CharactorDataGroup<TexMaskLoadResult>(d => Key(d));
        public CharactorDataGroup<MatResultInfo> MatsReses = new CharactorDataGroup<MatResultInfo>(d => Key(d));
        public CharactorDataGroup<SkinColorResult> SkinColorInfos = new CharactorDataGroup<SkinColorResult>(d => Key(d));
        public CharactorDataGroup<ShoesBoneResult> ShoesLiftBoneDatas = new CharactorDataGroup<ShoesBoneResult>(d => Key(d));
        public CharactorDataGroup<BpartReletiveBWInfo> BpartReletiveBWinfos = new CharactorDataGroup<BpartReletiveBWInfo>(d => Key(d));
        public CharactorDataGroup<BpartReletiveSkeletonInfo> BpartReletiveSkeletonInfos = new CharactorDataGroup<BpartReletiveSkeletonInfo>(d => Key(d));
        public SkeletonResult SkeletonRes;
    }

    /// <summary>A resource a role refers to by GUID, and from where (the referring folder); it stands for its id.</summary>
    public class ResReference
    {
        public ResId Id;

        public string Referer { get { return Id.Referer; } set { Id.Referer = value; } }
        public bool InExport { get { return Id.InExport; } set { Id.InExport = value; } }

        public static implicit operator ResId(ResReference reference)
        {
            return reference.Id;
        }
    }

    /// <summary>Which resource (id) a GUID a role refers to stands for.</summary>
    public class ResReferenceComponent
    {
        readonly Dictionary<string, ResId> m_References = new Dictionary<string, ResId>();

        public void AddGUIDResReference(string guid, ResId id)
        {
            m_References[guid ?? ""] = id;
        }

        public ResReference GetGUIDResReference(string guid)
        {
            ResId id;
            if (guid != null && m_References.TryGetValue(guid, out id))
                return new ResReference { Id = id };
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
