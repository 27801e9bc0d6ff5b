using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace HDAvatarEditer
{
    /// <summary>The kinds of a style's common config files (the word a file's name holds).</summary>
    public enum CONFIGTYPE
    {
        RoleDescriptor,
        HumanBoneMapping,
        ShaderConfig,
        SqliteData,
    }

    /// <summary>The resource environments a style's common resources are listed for.</summary>
    public enum NDREnv
    {
        Release,
        Debug,
    }

    /// <summary>The displacement maps of a body type (a style's role config).</summary>
    public class DEFORMATIONCONFIG
    {
        public List<DmapInfo> AllDmapConfig = new List<DmapInfo>();
    }

    /// <summary>The skin materials one body type uses on a part.</summary>
    public struct SkinMatInfo
    {
        public string SkinMat;
        public string ShaderName;
        public string TexCombineName;
    }

    public struct RoleMatsInfo
    {
        public string RoleType;
        public SkinMatInfo[] Skinmats;

        public SkinMatInfo? QuerySkinMatInfo(Func<SkinMatInfo, bool> match)
        {
            if (Skinmats == null)
                return null;
            foreach (var m in Skinmats)
                if (match(m))
                    return m;
            return null;
        }
    }

    /// <summary>The part a body type wears when it names none.</summary>
    public struct DefaultPartInfo
    {
        public string RoleType;
        public string DefaultpartName;
    }

    /// <summary>A subpart slot of a part (e.g. the platter of a shoe).</summary>
    public struct SubPartInfo
    {
        public string SubPartCategory;
        public string SubPartName;
    }

    /// <summary>The part whose bone weights a part takes (its file of bone weights).</summary>
    public struct RelativePartInfo
    {
        public string RealtivePartName;
        public string RealtivePartInfoFilePath;
    }

    /// <summary>What a style says about one part (Body, Head, Shoe...): what it accepts, its skin materials, defaults and subparts.</summary>
    public struct RolePartDescriptor
    {
        public string PartName;
        public string CategoryName;
        public bool isAcceptDMap;
        public bool isAcceptMorph;
        public bool isAcceptSkinMat;
        public bool isAcceptLipSync;
        public RoleMatsInfo[] SkinMaterialNames;
        public DefaultPartInfo[] DefaultParts;
        public SubPartInfo[] SubPartInfos;
        public RelativePartInfo[] RPartInfos;
        /// <summary>The subparts combined into this part's mesh.</summary>
        public string[] SubPartsForCombine;
        /// <summary>The skeleton modifier file and the heel-lift bone file a shoe of this part brings.</summary>
        public string InfoToModifierSkeleton;
        public string InfoToLiftShoeBone;

        public RoleMatsInfo? QuerySkinMatInfo(Func<RoleMatsInfo, bool> match)
        {
            if (SkinMaterialNames == null)
                return null;
            foreach (var m in SkinMaterialNames)
                if (match(m))
                    return m;
            return null;
        }

        public DefaultPartInfo? QueryDefaultPart(Func<DefaultPartInfo, bool> match)
        {
            if (DefaultParts == null)
                return null;
            foreach (var d in DefaultParts)
                if (match(d))
                    return d;
            return null;
        }

        public bool IsExitSubpartInfo(string name)
        {
            return SubPartInfos != null && SubPartInfos.Any(s => s.SubPartName == name || s.SubPartCategory == name);
        }
    }

    /// <summary>The style's parts and its skin shader.</summary>
    public struct RoleStyleDescriptor
    {
        public string StyleName;
        public string ShaderName;
        public RolePartDescriptor[] Parts;

        public RolePartDescriptor[] QueryParts(Func<RolePartDescriptor, bool> match)
        {
            return (Parts ?? new RolePartDescriptor[0]).Where(match).ToArray();
        }
    }

    /// <summary>Which bones are the humanoid skeleton's (the rest are helper bones of parts).</summary>
    public struct HumanBoneMapping
    {
        public string[] HumanBones;

        public bool IsHumanBone(string boneName)
        {
            return HumanBones != null && HumanBones.Contains(boneName);
        }
    }

    /// <summary>A shader and the texture properties of it that a role's textures go into.</summary>
    public struct ShaderInfo
    {
        public string Category;
        public string ShaderName;
        public string[] Properties;
    }

    /// <summary>
    /// A style's config: its part descriptors (the RoleDescriptor file), the humanoid bone mapping (HumanBoneMapping)
    /// and the shaders (ShaderConfig), each read from its XML file, the fields of each entry as child elements:
    /// <code>&lt;RoleStyle&gt;&lt;StyleName/&gt;&lt;ShaderName/&gt;&lt;Parts&gt;&lt;Item&gt;(a RolePartDescriptor)&lt;/Item&gt;...&lt;/Parts&gt;&lt;/RoleStyle&gt;</code>,
    /// <code>&lt;HumanBoneMapping&gt;&lt;HumanBones&gt;&lt;Item&gt;Hips&lt;/Item&gt;...&lt;/HumanBones&gt;&lt;/HumanBoneMapping&gt;</code>,
    /// <code>&lt;ShaderConfig&gt;&lt;Shaders&gt;&lt;Item&gt;(a ShaderInfo)&lt;/Item&gt;...&lt;/Shaders&gt;&lt;/ShaderConfig&gt;</code>.
    /// </summary>
    public class RoleStyleConfig
    {
        public string StyleName;
        public RoleStyleDescriptor? Style;
        public HumanBoneMapping? BoneMappingHumanBone;
        public List<ShaderInfo> Shaders = new List<ShaderInfo>();

        public RolePartDescriptor[] AllPartDescriptor
        {
            get { return Style.HasValue && Style.Value.Parts != null ? Style.Value.Parts : new RolePartDescriptor[0]; }
        }

        public RolePartDescriptor? QueryPartDescriptor(string partName)
        {
            foreach (var p in AllPartDescriptor)
                if (p.PartName == partName)
                    return p;
            return null;
        }

        public List<SubPartInfo> QuerySubPartInfos(string partName)
        {
            var part = QueryPartDescriptor(partName);
            return part.HasValue && part.Value.SubPartInfos != null ? part.Value.SubPartInfos.ToList() : new List<SubPartInfo>();
        }

        public void LoadDescriptorFromXML(XmlDocument doc)
        {
            var style = new RoleStyleDescriptor();
            SerializeHelper.DeserializeXML(ref style, doc.DocumentElement);
            Style = style;
        }

        public void LoadHumanBoneMappingConfig(XmlDocument doc)
        {
            var mapping = new HumanBoneMapping();
            SerializeHelper.DeserializeXML(ref mapping, doc.DocumentElement);
            BoneMappingHumanBone = mapping;
        }

        public void LoadShaderInfoFromXML(XmlDocument doc)
        {
            var shaders = new ShaderList();
            SerializeHelper.DeserializeXML(ref shaders, doc.DocumentElement);
            Shaders = shaders.Shaders ?? new List<ShaderInfo>();
        }

        struct ShaderList
        {
            public List<ShaderInfo> Shaders;
        }
    }
}
