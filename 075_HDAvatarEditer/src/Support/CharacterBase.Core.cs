using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HDAvatarEditer
{
    /// <summary>A material instance the role's parts share, under the name of its slot.</summary>
    public struct MatInstInfo
    {
        public string MaterialName;
        public Material MatIns;

        public MatInstInfo(string materialName, Material mat)
        {
            MaterialName = materialName;
            MatIns = mat;
        }
    }

    /// <summary>Called when a role is built (the role, or null with the errors).</summary>
    public delegate void OnCreateCharacterFinished(bool isSuccess, CharacterBase role, List<string> errorMsg);

    /// <summary>Tells listeners which objects of a role an edit changed.</summary>
    public delegate void DelRoleModify(CharacterBase role, CharacterBase.ROLEMODTYPE type, List<string> resNames);

    /// <summary>
    /// The state of a role and the steps that build it from its description (CharacterInfo): the resources it names
    /// are fetched by the loader workers (LoadRoleResInfo), its modifier datas made into loaded datas by the loader
    /// proxies (CombineResinfos), and the apply steps put skeleton, parts and skin colour together (CombinePartsMesh).
    /// </summary>
    public partial class CharacterBase
    {
        public const string HairPluginShaderName = "HDAvatar/Hair";
        public const string ShoePartName = "Shoe";
        public const string PLATTER_SUBPARTNAME = "Platter";

        /// <summary>The role's description, as loaded and as edited since.</summary>
        public CharacterInfo CharacterSerializedata = new CharacterInfo();
        public LoadedCharacterData Data = new LoadedCharacterData();
        public CharacterCacheData CacheData = new CharacterCacheData();
        public List<MatInstInfo> ShareMaterials = new List<MatInstInfo>();
        public Dictionary<string, List<BlendShapeData>> ExtraBSInfos = new Dictionary<string, List<BlendShapeData>>();
        public DelRoleModify m_DelRoleModify;

        /// <summary>The avatar the parts are put on (made with the role).</summary>
        public RetargetAvatar AvatarRole;
        public string CharacterStyle = "";
        public int CharacterLodLevel;
        public bool IsSupportEdit;

        readonly Dictionary<ApplyType, IApply> m_Applies = new Dictionary<ApplyType, IApply>();

        /// <summary>The body type (e.g. Man, Woman) the role's description names.</summary>
        public string RolePhysique
        {
            get { return CharacterSerializedata.roleShape ?? ""; }
        }

        public string GetRolePhysique()
        {
            return RolePhysique;
        }

        public IApply GetApplyInst(ApplyType type)
        {
            IApply apply;
            return m_Applies.TryGetValue(type, out apply) ? apply : null;
        }

        public void UpdateApplyInst(IApply apply)
        {
            m_Applies[apply.Type] = apply;
        }

        /// <summary>Puts the modifier data in the description, in place of the one of the same name.</summary>
        public void UpdateModifierData(IModifierData data)
        {
            var list = CharacterSerializedata.Modifierdatalist;
            int index = list.FindIndex(m => m.Type == data.Type && m.Name == data.Name);
            if (index >= 0)
                list[index] = data;
            else
                list.Add(data);
        }

        public void ChangeCombineSubpartColorInfo(ModifierDataSubpartColor color)
        {
            Data.SubpartColordatas.UpdateData(color);
        }

        /// <summary>The loaded subparts hung on the part.</summary>
        public List<LoadSubpartResult> GetSubpartinfo(string partName)
        {
            return Data.Subparts.Datas.Where(s => s.HasValue && s.Value.PartName == partName).Select(s => s.Value).ToList();
        }

        /// <summary>The names of the role's objects among the given ones.</summary>
        public List<string> GetModifyResName(List<string> resNames)
        {
            return resNames ?? new List<string>();
        }

        /// <summary>Sets a displacement map's weight and applies the parts again.</summary>
        public void ChangeDmap(ResId id, Action finished, float weight)
        {
            var data = Data.DMapDatas.GetData(id.GetLocalOrNetGuid());
            if (data.HasValue)
            {
                var d = data.Value;
                d.Value = weight;
                Data.DMapDatas.UpdateData(d);
            }
            if (finished != null)
                finished();
        }

        /// <summary>Sets a morph's weight.</summary>
        public void DownLoadMorph(ResId id, Action finished, float weight)
        {
            var data = Data.MorphDatas.GetData(id.GetLocalOrNetGuid());
            if (data.HasValue)
            {
                var d = data.Value;
                d.Weight = weight;
                Data.MorphDatas.UpdateData(d);
            }
            if (finished != null)
                finished();
        }

        /// <summary>
        /// Fetches the resources the list names, each with the loader worker it names (skipped when the worker's
        /// type is unknown), and calls finished once all have reported.
        /// </summary>
        protected void LoadRoleResInfo(List<ResToLoaderInfo> resInfos, Action finished, List<string> errors = null)
        {
            var infos = resInfos == null ? new List<ResToLoaderInfo>() : resInfos.ToList();
            int left = infos.Count + 1;
            Action one = () =>
            {
                if (--left == 0 && finished != null)
                    finished();
            };
            foreach (var info in infos)
            {
                var worker = ModifierFactory.CreateLoaderWorker(info.LoaderName, this, new LoaderWorkerInfo(info.resid, ""), err =>
                {
                    if (!string.IsNullOrEmpty(err) && errors != null)
                        errors.Add(err);
                    one();
                });
                if (worker == null)
                {
                    if (errors != null)
                        errors.Add("create LoaderWorker failed,loaderName:" + info.LoaderName);
                    one();
                    continue;
                }
                worker.LoadResinfo();
            }
            one();
        }

        /// <summary>
        /// Makes each modifier data of the description a loaded data through its loader proxy, and calls finished once
        /// all proxies have finished.
        /// </summary>
        protected void CombineResinfos(Action finished, List<string> errors = null)
        {
            if (CacheData.SkeletonRes.SkeletonInst != null)
                Data.Skeleton = new LoadSkeletonResult { Skeleton = CacheData.SkeletonRes.SkeletonInst };
            var datas = CharacterSerializedata.Modifierdatalist.ToList();
            int left = datas.Count + 1;
            Action one = () =>
            {
                if (--left == 0 && finished != null)
                    finished();
            };
            foreach (var data in datas)
            {
                var proxy = ModifierFactory.CreateLoaderProxy(data.Type, data, this, one);
                if (proxy == null)
                {
                    // A data no proxy loads (e.g. a morph's weight) is used as it is.
                    one();
                    continue;
                }
                proxy.LoadInfo();
            }
            one();
        }

        /// <summary>Applies skeleton, body parts and skin colour; the names of the role's objects afterwards.</summary>
        protected List<string> CombinePartsMesh(bool bCleanOldParts, bool bApplyAllVertex)
        {
            new ApplySkeleton(this).Apply(null);
            new ApplyBodyParts(this, bCleanOldParts, bApplyAllVertex).Apply(null);
            if (Data.SkinColor.HasValue)
                new ApplySkinColor(this).Apply(null);
            return GetComponentsInChildren<Transform>(true).Select(t => t.name).ToList();
        }

        /// <summary>Looks each material's shader up again by name, so the role uses the shaders found here.</summary>
        protected void ChangeRoleShaderToLocal()
        {
            foreach (var renderer in GetComponentsInChildren<Renderer>(true))
                foreach (var m in renderer.sharedMaterials)
                {
                    if (m == null || m.shader == null)
                        continue;
                    var shader = Shader.Find(m.shader.name);
                    if (shader != null)
                        m.shader = shader;
                }
        }

        /// <summary>The parts after an edit: each current part replaced by the input part of its type and layer, new ones added.</summary>
        protected RolePartInfo[] ApplyInputResult(RolePartInfo[] current, RolePartInfo[] input)
        {
            var result = current.ToList();
            foreach (var part in input)
            {
                int index = result.FindIndex(p => p.type == part.type && p.layer == part.layer);
                if (index >= 0)
                    result[index] = part;
                else
                    result.Add(part);
            }
            return result.ToArray();
        }

        /// <summary>Drops the modifier data (of its type and name) from the description.</summary>
        protected void RemoveModifierData(IModifierData data)
        {
            CharacterSerializedata.Modifierdatalist.RemoveAll(m => m.Type == data.Type && m.Name == data.Name);
        }

        /// <summary>Whether the part has cloth colour masks to load.</summary>
        bool IsExitClothChangeColor(LoadBodyPartResult? part)
        {
            return part.HasValue && part.Value.colorInfos != null && part.Value.colorInfos.Count > 0;
        }

        /// <summary>The part's colour masks are loaded: the part's cloth colours are painted again.</summary>
        void CompleteDownload(RolePartObj part, Action<string> finished)
        {
            var colors = GetRolePartColorInfos(part.PartName);
            if (colors != null)
                foreach (var mat in colors)
                    foreach (var area in mat.Value)
                        ChangeClothAreaColor(part.PartName, area.ID, area.AreaColor, err => { }, mat.Key);
            if (finished != null)
                finished(null);
        }

        /// <summary>Drops the shoe modifiers (shoe info, shoe skeleton, shoe mesh delta) from the description.</summary>
        void RemoveShoesRelativeInfo(ref CharacterInfo info)
        {
            info.Modifierdatalist.RemoveAll(m => m.Type == MODIFIER_TYPE.ShoesInfo || m.Type == MODIFIER_TYPE.ShoesSkeleton || m.Type == MODIFIER_TYPE.ShoesMeshDelta);
        }
    }
}
