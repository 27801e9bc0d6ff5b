/*
 * Describes a loaded subpart and builds that description from raw bundle contents. DeserlaizeInfo
 * sorts a bundle's objects into the model, a bone weight JSON text, a plugin XML text and delta
 * vector blobs, parsing each with the static helpers below. LoadFromCharacterData later copies the
 * cached entry for Name out of the character's SubpartReses. It then picks the attach bone and
 * snapshots colour, specular and gloss values from the materials whose names contain the part
 * name. SaveToCharacterData writes the result into the character's Subparts data.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;
using LitJson;

namespace HDAvatarEditer
{
    /// <summary>
    /// 挂件加载结果
    /// </summary>
    public struct LoadSubpartResult : ILoadedData
    {
        public GameObject SubpartModel;
        public List<SubpartBSInfo> bsinfos;
        public List<VirtualVertexInfo_Bone> VertexBoneInfos;
        public PLUGIN_CONFIG PluginConfig;
        public string AttachBoneName;
        public Transform DynamicRootBone;
        public List<SubPartMatInfo> SubPartMatInfoList;

        public string Name { get; set; }

        public string PartName { get; set; }

        public MODIFIER_TYPE Type
        {
            get
            {
                return MODIFIER_TYPE.Subpart;
            }
        }

        public List<ResId> RelativeResIdList { get; set; }

        public bool isSupportSelfAdaption
        {
            get
            {
                return VertexBoneInfos != null && VertexBoneInfos.Count > 0;
            }
        }

        /// <summary>
        /// Nothing is loaded here. Each early return leaves the fields after that point unset, such
        /// as SubPartMatInfoList.
        /// </summary>
        public void LoadFromCharacterData(CharacterBase C)
        {
            var styleConfig = HDAvartarModule.HDModuleHandle.ResMgr.GetRoleStyleConfig(C.CharacterStyle);
            if (styleConfig == null)
            {
                Debug.LogFormat("StyleConfig is null ! :{0}", C.CharacterStyle);
                return;
            }

            string localResid = Name;
            // The cache entry is matched by comparing its Resid with Name, which the proxy sets to
            // the resource path. With no entry, no field is touched.
            var cached = C.CacheData.SubpartReses.FindData(p => p.HasValue && p.Value.Resid.Equal(localResid));
            if (!cached.HasValue)
                return;

            var subpart = cached.Value;
            bsinfos = subpart.bsinfos;
            VertexBoneInfos = subpart.VertexBoneInfos;
            SubpartModel = subpart.SubpartModel;
            PluginConfig = subpart.PluginConfig;
            DynamicRootBone = subpart.DynamicRootBone;
            RelativeResIdList = new List<ResId> { subpart.Resid };

            bool hasParent = subpart.PluginConfig != null && subpart.PluginConfig.pluginInfo != null
                && !string.IsNullOrEmpty(subpart.PluginConfig.pluginInfo.Parent);
            // The plugin XML's Parent is used as the attach bone when present. A missing config,
            // missing plugin info or empty Parent falls back to "Adjust_Head_root".
            AttachBoneName = hasParent ? subpart.PluginConfig.pluginInfo.Parent : "Adjust_Head_root";

            string partName = PartName;
            if (SubpartModel == null)
            {
                Debug.LogWarningFormat(" SubpartModel is null。{0}", PartName);
                return;
            }

            var descriptor = styleConfig.AllPartDescriptor.FirstOrDefault(s => s.IsExitSubpartInfo(partName));
            var skinned = SubpartModel.GetComponentInChildren<SkinnedMeshRenderer>();
            if (skinned == null)
            {
                Debug.LogWarningFormat(" SkinnedMeshRenderer is null。{0}", PartName);
                return;
            }

            Material[] sharedMats = skinned.sharedMaterials;
            if (sharedMats == null || sharedMats.Length == 0)
            {
                Debug.LogWarningFormat("没有找到对应的sharedMaterials: {0} 的部件", PartName);
                return;
            }

            if (descriptor.SubPartsForCombine == null)
                return;

            string SubpartName = descriptor.SubPartsForCombine.FirstOrDefault(s => s == partName);
            // Materials match by case-insensitive substring: for part name "Hat", "hat_01" and
            // "HatBand" match, while "shoe_01" does not.
            var mats = sharedMats.ToList().FindAll(m => m.name.ToLower().Contains(SubpartName.ToLower()));
            if (mats == null || mats.Count == 0)
            {
                Debug.LogWarningFormat("{0} 挂件中的材质信息无法修改", PartName);
                return;
            }

            // A property's value is read only when the material's shader has it, and the Has flags
            // record which values are valid.
            var matInfos = new List<SubPartMatInfo>();
            foreach (var mat in mats)
            {
                var matInfo = new SubPartMatInfo();

                matInfo.HasDiffuseProperty = mat.HasProperty(ShaderIDs._Color);
                if (matInfo.HasDiffuseProperty)
                    matInfo.DiffuseColor = mat.GetColor(ShaderIDs._Color);

                matInfo.HasSpecularProperty = mat.HasProperty(ShaderIDs._SpecColor);
                if (matInfo.HasSpecularProperty)
                    matInfo.Specolor = mat.GetColor(ShaderIDs._SpecColor);

                matInfo.HasGlossMapScaleProperty = mat.HasProperty(ShaderIDs._GlossMapScale);
                if (matInfo.HasGlossMapScaleProperty)
                    matInfo.GlossMapScale = mat.GetFloat(ShaderIDs._GlossMapScale);

                matInfos.Add(matInfo);
            }
            SubPartMatInfoList = matInfos;
        }

        public void SaveToCharacterData(CharacterBase C)
        {
            C.Data.Subparts.UpdateData(this);
        }

        /// <summary>
        /// Equal only when PartName matches and both models exist with the same object name; two
        /// results without models are never equal.
        /// </summary>
        public bool Equal(LoadSubpartResult result)
        {
            if (result.PartName != PartName)
                return false;
            if (result.SubpartModel != null && SubpartModel != null && result.SubpartModel.name == SubpartModel.name)
                return true;
            return false;
        }

        /// <summary>
        /// Returns null when no GameObject is among the objects; otherwise the first GameObject
        /// found becomes the model.
        /// </summary>
        public static SubpartResult? DeserlaizeInfo(object[] objs)
        {
            string bwJson = "";
            string pluginXml = "";
            var vectors = new Dictionary<string, Vector3[]>();
            var result = new SubpartResult();

            foreach (var obj in objs)
            {
                var go = obj as GameObject;
                if (go != null)
                {
                    result.SubpartModel = go;
                    break;
                }
            }

            if (result.SubpartModel == null)
            {
                Debug.Log("没有找到对应的模型资源！！！！！");
                return null;
            }

            string modelName = result.SubpartModel.name;
            // Text assets are sorted by name against the model's name. For a model "Cap", "Cap"
            // holds the bone weight JSON and "Cap_Plugin" holds the plugin XML. Any other text
            // with bytes is read as a Vector3 array keyed by its own name. Arrays that convert to
            // null are skipped, and two such assets with the same name make Dictionary.Add throw.
            foreach (var obj in objs)
            {
                var text = obj as TextAsset;
                if (text == null)
                    continue;

                if (text.name == modelName)
                {
                    bwJson = text.text;
                }
                else if (text.name == modelName + "_Plugin")
                {
                    pluginXml = text.text;
                }
                else if (text.bytes != null)
                {
                    var vecs = RetargetAvatar.BytesToVector3List(text.bytes);
                    if (vecs != null)
                        vectors.Add(text.name, vecs);
                }
            }

            // Absent JSON or XML text leaves VertexBoneInfos and PluginConfig null.
            result.bsinfos = GetSubpartInfo(vectors);
            result.VertexBoneInfos = GetBWInfoByJSON(bwJson);
            result.PluginConfig = GetDynamicBoneInfoByXML(pluginXml);
            result.DynamicRootBone = GetDynamicRootBoneByGB(result.SubpartModel);
            return result;
        }

        /// <summary>
        /// Groups delta arrays into one entry per name prefix, from keys shaped prefix_suffix. For
        /// example, "Sleeve_Vertex", "Sleeve_Normal", "Sleeve_Tangent" and "Collar_Vertex" give a
        /// "Sleeve" entry with three arrays and a "Collar" entry with only DeltaVertices. A null
        /// dictionary gives an empty list.
        /// </summary>
        public static List<SubpartBSInfo> GetSubpartInfo(Dictionary<string, Vector3[]> veclist)
        {
            var infos = new List<SubpartBSInfo>();
            if (veclist == null)
            {
                Debug.Log("GetSubpartInfo 函数 中参数 veclist 为空");
                return infos;
            }

            string currentName = "";
            var current = new SubpartBSInfo();
            int count = 0;
            foreach (var pair in veclist)
            {
                string[] pieces = pair.Key.Split('_');
                string suffix = pieces[pieces.Length - 1];
                string byteName = pair.Key.Replace("_" + suffix, "");

                // A new entry starts whenever the prefix differs from the previous key's, so keys
                // sharing a prefix must come one after another to land in one entry.
                if (currentName == "")
                {
                    currentName = byteName;
                    current = new SubpartBSInfo();
                    current.ByteName = byteName;
                }
                else if (currentName != byteName)
                {
                    infos.Add(current);
                    current = new SubpartBSInfo();
                    current.ByteName = byteName;
                    currentName = byteName;
                }

                // Suffixes containing "Vertex" or "Normal" fill their own arrays; any other suffix
                // is stored as the tangent deltas.
                if (suffix.Contains("Vertex"))
                    current.DeltaVertices = pair.Value;
                else if (suffix.Contains("Normal"))
                    current.DeltaNormals = pair.Value;
                else
                    current.DeltaTagents = pair.Value;

                // The open entry is added after the final key; an empty dictionary never enters
                // the loop and yields no entries.
                count++;
                if (count == veclist.Count)
                    infos.Add(current);
            }
            return infos;
        }

        public static List<VirtualVertexInfo_Bone> GetBWInfoByJSON(string jsonstr)
        {
            if (string.IsNullOrEmpty(jsonstr))
                return null;
            return JsonMapper.ToObject<List<VirtualVertexInfo_Bone>>(jsonstr);
        }

        public static PLUGIN_CONFIG GetDynamicBoneInfoByXML(string xmlstr)
        {
            if (string.IsNullOrEmpty(xmlstr))
                return null;
            var doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xmlstr);
            var config = new PLUGIN_CONFIG();
            config.LoadXml(doc);
            return config;
        }

        public static Transform GetDynamicRootBoneByGB(GameObject subpart)
        {
            var skinned = subpart.GetComponentInChildren<SkinnedMeshRenderer>();
            if (skinned == null)
            {
                Debug.LogWarning(subpart.name + "不存在SkinnedMeshRenderer");
                return null;
            }
            // The dynamic root bone is the root bone of the first SkinnedMeshRenderer under the
            // model; without one the result is null.
            return skinned.rootBone;
        }

        /// <summary>
        /// Returns null when there is no delta list or no ByteName matches; with several matches
        /// the first wins.
        /// </summary>
        public SubpartBSInfo? GetBsinfoByName(string deltameshId)
        {
            if (bsinfos == null)
                return null;
            int index = bsinfos.FindIndex(info => info.ByteName == deltameshId);
            if (index == -1)
                return null;
            return bsinfos[index];
        }
    }
}
