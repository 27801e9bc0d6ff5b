using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;

namespace HDAvatarEditer
{
    /// <summary>The body types of roles (the last three letters of a part model's name say whose body it fits).</summary>
    public enum PHYSIQUE_TYPE
    {
        Man,
        Woman,
        Boy,
        Girl,
        OldMan,
        OldWoman,
        Max,
    }

    /// <summary>One colour of an area of a cloth's colour mask.</summary>
    public struct AreaIDColorInfo
    {
        public int ID;
        public Color AreaColor;
        public Color MaskColor;

        public AreaIDColorInfo(int id, Color areaColor, Color maskColor)
        {
            ID = id;
            AreaColor = areaColor;
            MaskColor = maskColor;
        }
    }

    /// <summary>The colour mask of one material of a part and the colours of its areas.</summary>
    public struct RoleMatColorInfo
    {
        public int MatIndex;
        public string ColorMaskName;
        public List<AreaIDColorInfo> AreaColors;
    }

    /// <summary>One part of a role (its type, e.g. Body or Shoe, the model resource, the layer) and the area colours of its materials.</summary>
    public struct RolePartInfo
    {
        public string type;
        public string RolepartPath;
        public int layer;
        public string RoleType;
        public string PartName;
        public string Guid;
        public string SubPartName;
        public List<RoleMatColorInfo> MatColorInfos;

        public RolePartInfo(string inType, string inPath, int inLayer, string inRoleType, string inPartName, string inGuid,
            List<RoleMatColorInfo> inColors, string inSubPartName)
        {
            type = inType;
            RolepartPath = inPath;
            layer = inLayer;
            RoleType = inRoleType;
            PartName = inPartName;
            Guid = inGuid;
            MatColorInfos = inColors;
            SubPartName = inSubPartName;
        }

        /// <summary>The area colours of each material (by its index).</summary>
        public Dictionary<int, List<AreaIDColorInfo>> ModifyColorDatas
        {
            get
            {
                var result = new Dictionary<int, List<AreaIDColorInfo>>();
                if (MatColorInfos != null)
                    foreach (var m in MatColorInfos)
                        result[m.MatIndex] = m.AreaColors ?? new List<AreaIDColorInfo>();
                return result;
            }
        }

        public string GetPartName()
        {
            return string.IsNullOrEmpty(SubPartName) ? type : SubPartName;
        }

        public List<AreaIDColorInfo> GetRoleAreaInfo(int matIndex)
        {
            if (MatColorInfos == null)
                return null;
            var info = MatColorInfos.FirstOrDefault(m => m.MatIndex == matIndex);
            return MatColorInfos.Exists(m => m.MatIndex == matIndex) ? info.AreaColors : null;
        }

        public void SetRoleMatColorInfos(int matIndex, List<AreaIDColorInfo> colors)
        {
            if (MatColorInfos == null)
                MatColorInfos = new List<RoleMatColorInfo>();
            int index = MatColorInfos.FindIndex(m => m.MatIndex == matIndex);
            var info = index >= 0 ? MatColorInfos[index] : new RoleMatColorInfo { MatIndex = matIndex };
            info.AreaColors = colors;
            if (index >= 0)
                MatColorInfos[index] = info;
            else
                MatColorInfos.Add(info);
        }

        public void ClearColorData()
        {
            MatColorInfos = new List<RoleMatColorInfo>();
        }

        public static bool operator ==(RolePartInfo a, RolePartInfo b)
        {
            return a.type == b.type && a.RolepartPath == b.RolepartPath && a.layer == b.layer && a.SubPartName == b.SubPartName;
        }

        public static bool operator !=(RolePartInfo a, RolePartInfo b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is RolePartInfo && this == (RolePartInfo)obj;
        }

        public override int GetHashCode()
        {
            return (type ?? "").GetHashCode() ^ (RolepartPath ?? "").GetHashCode() ^ layer;
        }

        /// <summary>Drops the colour entries that hold no area colour.</summary>
        public void SyncColorData()
        {
            if (MatColorInfos != null)
                MatColorInfos.RemoveAll(m => m.AreaColors == null || m.AreaColors.Count == 0);
        }

        /// <summary>The body type a part model's name ends with (e.g. "Body01_Woman"), else Max.</summary>
        public static PHYSIQUE_TYPE GetRolePartSex(string modelName)
        {
            if (string.IsNullOrEmpty(modelName))
                return PHYSIQUE_TYPE.Max;
            var name = modelName.Replace("(Clone)", "");
            var last = name.Split('_').Last();
            return VariableConvert.StringToPhysiqueType(last);
        }
    }

    /// <summary>The resources of a role's description (Find gives the first matching one, or null).</summary>
    public class ResInfoCollection : List<ResToLoaderInfo>
    {
        public new ResToLoaderInfo? Find(Predicate<ResToLoaderInfo> match)
        {
            int index = FindIndex(match);
            return index < 0 ? (ResToLoaderInfo?)null : this[index];
        }
    }

    /// <summary>
    /// A role's description, as a role XML file holds it:
    /// <code>
    /// &lt;CharacterInfo&gt;
    ///   &lt;RoleName&gt;, &lt;Roleguid&gt;, &lt;RoleStyle&gt; (the style), &lt;roleShape&gt; (the body type), &lt;SkeltonGuid&gt;
    ///   &lt;RoleParts&gt; one &lt;RolePartInfo&gt; a part (its fields as child elements) &lt;/RoleParts&gt;
    ///   &lt;ResInfoList&gt; one &lt;Res Loader="..." Netguid="..." LocalResName="..." ResType="..."/&gt; a resource to fetch &lt;/ResInfoList&gt;
    ///   &lt;Modifierdatalist&gt; one &lt;ModifierData_TYPE&gt; a modifier data (as its Serialize writes it) &lt;/Modifierdatalist&gt;
    /// &lt;/CharacterInfo&gt;
    /// </code>
    /// A Res's Loader is a loader worker's class name (e.g. SkeletonLoaderWorker, BodyPartLoaderWorker).
    /// </summary>
    public class CharacterInfo
    {
        public string RoleName = "";
        public string Roleguid = "";
        public string RoleStyle = "";
        public string roleShape = "";
        public string SkeltonGuid = "";
        public List<RolePartInfo> RoleParts = new List<RolePartInfo>();
        public List<ResToLoaderInfo> ResInfoList = new List<ResToLoaderInfo>();
        public List<IModifierData> Modifierdatalist = new List<IModifierData>();
        public List<MatRelativeTex?> SkinMatRelatives = new List<MatRelativeTex?>();
        public List<MatRelativeTex?> ClothMatRelatives = new List<MatRelativeTex?>();
        public List<MatRelativeTex?> SlotsMatRelatives = new List<MatRelativeTex?>();

        /// <summary>The resources of the description (a copy), or null when it has none.</summary>
        public ResInfoCollection GetResInfoList()
        {
            if (ResInfoList == null)
                return null;
            var result = new ResInfoCollection();
            result.AddRange(ResInfoList);
            return result;
        }

        /// <summary>The first resource of the role the condition holds for.</summary>
        public ResId? QueryRoleId(Predicate<ResId> match)
        {
            if (ResInfoList == null)
                return null;
            foreach (var info in ResInfoList)
                if (match(info.resid))
                    return info.resid;
            return null;
        }

        /// <summary>The model resource of the part of that type.</summary>
        public string GetRolePartName(string partName)
        {
            int index = RoleParts.FindIndex(p => p.type == partName || p.PartName == partName);
            return index < 0 ? null : System.IO.Path.GetFileNameWithoutExtension(RoleParts[index].RolepartPath);
        }

        /// <summary>The colour masks of the part's materials.</summary>
        public List<RoleMatColorInfo> GetRoleMatColorInfos(string style, string partName)
        {
            var part = RoleParts.FindIndex(p => string.Equals(p.type, partName, StringComparison.OrdinalIgnoreCase) || p.PartName == partName);
            return part < 0 ? null : RoleParts[part].MatColorInfos;
        }

        /// <summary>Name of the texture a skin material's shader property takes: BODYTYPE_COMBINENAME_PROPERTY.</summary>
        public static string GetSkinTexResNameByShaderProperty(string physique, string combineName, string property)
        {
            return string.Format("{0}_{1}{2}", physique, combineName, property);
        }

        /// <summary>Name of the texture a cloth material's shader property takes: MODEL_MATINDEX_PROPERTY.</summary>
        public static string GetClothTexResNameByShaderProperty(string modelName, int matIndex, string property)
        {
            return string.Format("{0}_{1}{2}", modelName, matIndex, property);
        }

        /// <summary>Name of the colour mask texture of a part model: MODEL_ColorMask_REFERER.</summary>
        public static string GetColorMaskTextureName(string modelName, object matIndex)
        {
            return string.Format("{0}_ColorMask_{1}", modelName, matIndex);
        }

        /// <summary>Reads a role XML file into info; the error text, or null.</summary>
        public static string DeserializeCharacterInfo(string path, ref CharacterInfo info)
        {
            if (info == null)
                info = new CharacterInfo();
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(path);
            }
            catch (Exception e)
            {
                return string.Format("cannot read role file {0}: {1}", path, e.Message);
            }
            var root = doc.DocumentElement;
            info.RoleName = Text(root, "RoleName", info.RoleName);
            info.Roleguid = Text(root, "Roleguid", info.Roleguid);
            info.RoleStyle = Text(root, "RoleStyle", info.RoleStyle);
            info.roleShape = Text(root, "roleShape", info.roleShape);
            info.SkeltonGuid = Text(root, "SkeltonGuid", info.SkeltonGuid);

            info.RoleParts = new List<RolePartInfo>();
            foreach (XmlNode node in Children(root, "RoleParts"))
            {
                var part = new RolePartInfo();
                SerializeHelper.DeserializeXML(ref part, node);
                info.RoleParts.Add(part);
            }
            info.ResInfoList = new List<ResToLoaderInfo>();
            foreach (XmlElement node in Children(root, "ResInfoList"))
            {
                string loader = node.GetAttribute("Loader");
                if (!string.IsNullOrEmpty(loader) && !loader.Contains("."))
                    loader = "HDAvatarEditer." + loader;
                info.ResInfoList.Add(new ResToLoaderInfo
                {
                    LoaderName = loader,
                    resid = new ResId(node.GetAttribute("Netguid"), node.GetAttribute("LocalResName"), node.GetAttribute("ResType"))
                });
            }
            info.Modifierdatalist = new List<IModifierData>();
            foreach (XmlNode node in Children(root, "Modifierdatalist"))
            {
                var type = ModifierFactory.GetModifierTypeByName(node.Name.Replace("ModifierData_", ""));
                var data = ModifierFactory.CreateImodifierData(type);
                if (data == null)
                    return string.Format("unknown modifier data {0} in {1}", node.Name, path);
                data.Deserialize(node);
                info.Modifierdatalist.Add(data);
            }
            return null;
        }

        /// <summary>Writes the description as a role XML file.</summary>
        public void SerializeCharacterInfo(string path)
        {
            var doc = new XmlDocument();
            var root = doc.CreateElement("CharacterInfo");
            doc.AppendChild(root);
            foreach (var pair in new[] { new[] { "RoleName", RoleName }, new[] { "Roleguid", Roleguid }, new[] { "RoleStyle", RoleStyle }, new[] { "roleShape", roleShape }, new[] { "SkeltonGuid", SkeltonGuid } })
            {
                var e = doc.CreateElement(pair[0]);
                e.InnerText = pair[1] ?? "";
                root.AppendChild(e);
            }
            var parts = doc.CreateElement("RoleParts");
            root.AppendChild(parts);
            foreach (var part in RoleParts)
            {
                var e = doc.CreateElement("RolePartInfo");
                parts.AppendChild(e);
                SerializeHelper.SerializeXML(part, e);
            }
            var res = doc.CreateElement("ResInfoList");
            root.AppendChild(res);
            foreach (var r in ResInfoList)
            {
                var e = doc.CreateElement("Res");
                e.SetAttribute("Loader", r.LoaderName ?? "");
                e.SetAttribute("Netguid", r.resid.Netguid ?? "");
                e.SetAttribute("LocalResName", r.resid.LocalResName ?? "");
                e.SetAttribute("ResType", r.resid.ResType ?? "");
                res.AppendChild(e);
            }
            var mods = doc.CreateElement("Modifierdatalist");
            root.AppendChild(mods);
            foreach (var m in Modifierdatalist)
                m.Serialize(mods);
            doc.Save(path);
        }

        static string Text(XmlElement root, string name, string fallback)
        {
            var e = root[name];
            return e == null ? fallback : e.InnerText;
        }

        static IEnumerable<XmlNode> Children(XmlElement root, string name)
        {
            var e = root[name];
            if (e == null)
                return new XmlNode[0];
            return e.ChildNodes.Cast<XmlNode>().Where(n => n is XmlElement);
        }
    }
}
