using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace HDAvatarEditer
{
    /// <summary>The apply steps of a role (CharacterBase.GetApplyInst keeps the last of each).</summary>
    public enum ApplyType
    {
        Skeleton,
        BodyPart,
        SkinColor,
    }

    /// <summary>How a bone range of a displacement map moves its bone.</summary>
    public enum Ajust_Type
    {
        Position,
        Rotation,
        Scale,
    }

    /// <summary>How an adjust-bone data moves its bone (the values of Ajust_Type).</summary>
    public enum MODIFYBONETYPE
    {
        Position,
        Rotation,
        Scale,
    }

    public enum MODIFYDECALTYPE
    {
        Max,
    }

    /// <summary>One apply step of a role.</summary>
    public interface IApply
    {
        ApplyType Type { get; }
        void Apply(Action callback);
        void RemoveApply();
    }

    /// <summary>Base of the apply steps (skeleton, body parts, skin colour) of a role.</summary>
    public abstract class ApplyBase : IApply
    {
        public CharacterBase Owner;

        public ApplyBase(CharacterBase C)
        {
            Owner = C;
        }

        public abstract ApplyType Type { get; }
        public abstract void Apply(Action callback);
        public abstract void RemoveApply();
    }

    /// <summary>A cached asset that knows the loader worker that fetches it.</summary>
    public interface IResCacheInfo
    {
    }

    /// <summary>A bone of a role: its pose, its matrices for skinning and its offsets from the standard skeleton.</summary>
    public struct BoneInfo
    {
        public string BoneName;
        public Vector3 LocalTranslate;
        public Quaternion LocalRotation;
        public Vector3 LocalScale;
        public Vector3 OriginTranslation;
        public Quaternion OriginRotation;
        public Vector3 OriginScale;
        /// <summary>The bone's world matrix: its parent's, times its local pose.</summary>
        public Matrix4x4 BoneMatrixToWorld { get { return BoneParentMatrixToWorld * Matrix4x4.TRS(LocalTranslate, LocalRotation, LocalScale); } }
        public Matrix4x4 BoneParentMatrixToWorld;
        public Matrix4x4 OrginParentMatrixToWorld;
        public Matrix4x4 BindPoseForShapeMatrix;
        public Matrix4x4 BindPoseForAnimMatrix;
        public Matrix4x4 BPoseForShapeWithoutModelBone;
    }

    /// <summary>A bone's offset a shoe makes.</summary>
    public struct ChangeBoneInfo
    {
        public string boneName;
        public Vector3 Position;
        public Quaternion Rotation;
        public Vector3 Scale;
    }

    /// <summary>The bone offsets a shoe's heel makes (a shoe's lift file).</summary>
    public class LiftShoeBoneInfo
    {
        public List<ChangeBoneInfo> DeltaBoneInfos = new List<ChangeBoneInfo>();
    }

    /// <summary>Reads a data from an XML file (XmlSerializer).</summary>
    public static class Serialize<T>
    {
        public static void DeserializeDataToxml(string path, out T data)
        {
            var serializer = new XmlSerializer(typeof(T));
            using (var stream = File.OpenRead(path))
                data = (T)serializer.Deserialize(stream);
        }
    }

    /// <summary>A blend shape of a subpart (its deltas, from the subpart's bytes file ByteName).</summary>
    public struct SubpartBSInfo
    {
        public string ByteName;
        public Vector3[] DeltaVertices;
        public Vector3[] DeltaNormals;
        public Vector3[] DeltaTagents;
    }

    /// <summary>A blend shape's deltas.</summary>
    public struct BSInfo
    {
        public string name;
        public Vector3[] deltaVertices;
        public Vector3[] deltaNormals;
        public Vector3[] deltaTagents;
    }

    /// <summary>A morph's deltas.</summary>
    public struct MorphBSInfo
    {
        public Vector3[] deltVerts;
        public Vector3[] deltNormals;
        public Vector3[] deltTangents;
    }

    /// <summary>A morph loaded for a part, at its weight.</summary>
    public struct LoadedMorphData
    {
        public string Name;
        public string PartName;
        public float MorphValue;
        public MorphBSInfo BSInfo;

        public float Weight { get { return MorphValue; } set { MorphValue = value; } }
        public Vector3[] deltVerts { get { return BSInfo.deltVerts; } }
        public Vector3[] deltNormals { get { return BSInfo.deltNormals; } }
        public Vector3[] deltTangents { get { return BSInfo.deltTangents; } }
    }

    /// <summary>A morph of the role at a weight (kept in the description).</summary>
    public struct ModifierDataMorph : IModifierData
    {
        public string MorphName;
        public float ChannelValue;

        public MODIFIER_TYPE Type { get { return MODIFIER_TYPE.Morph; } }
        public string Name { get { return MorphName; } }

        public void Serialize(XmlNode parentnode)
        {
            XmlNode node = parentnode.OwnerDocument.CreateElement("ModifierData_Morph");
            parentnode.AppendChild(node);
            SerializeHelper.SerializeXML(this, node);
        }

        public void Deserialize(XmlNode node)
        {
            SerializeHelper.DeserializeXML(ref this, node);
        }

        public bool isSingleValue() { return true; }
        public float GetValue() { return ChannelValue; }
    }

    /// <summary>A bone a displacement map moves, turns or scales (modifyType is a MODIFYBONETYPE) between its bounds.</summary>
    public struct ModifierDataAdjustBone
    {
        public string BoneName;
        public int modifyType;
        public Vector3 modifyParam;
        public Vector3 maxValue;
        public Vector3 minValue;
        public bool isChangeBindPos;
    }

    /// <summary>A bone range of a displacement map (an element of its BoneEdit file: boneName, type, min and max).</summary>
    public struct RangeValue
    {
        public string boneName;
        public Ajust_Type type;
        public Vector3 minValue;
        public Vector3 maxValue;

        public RangeValue(XmlElement element)
        {
            boneName = "";
            type = Ajust_Type.Position;
            minValue = Vector3.zero;
            maxValue = Vector3.zero;
            if (element == null)
                return;
            boneName = element.GetAttribute("boneName");
            if (!string.IsNullOrEmpty(element.GetAttribute("type")))
                type = (Ajust_Type)Enum.Parse(typeof(Ajust_Type), element.GetAttribute("type"));
            minValue = ParseVector(element.GetAttribute("minValue"));
            maxValue = ParseVector(element.GetAttribute("maxValue"));
        }

        static Vector3 ParseVector(string text)
        {
            if (string.IsNullOrEmpty(text))
                return Vector3.zero;
            var n = Array.ConvertAll(text.Split(','), s => float.Parse(s.Trim(), CultureInfo.InvariantCulture));
            return new Vector3(n[0], n[1], n[2]);
        }
    }

    /// <summary>The files of a displacement map: the index of its vertex file, of its normal file, and whether it fattens.</summary>
    public struct DMapTexInfo
    {
        public int index;
        public int normalIndex;
        public bool fattyDmap;
    }

    /// <summary>A displacement map's vertex and normal deltas for a body part.</summary>
    public struct DmapVerticesInfo
    {
        public string BodyName;
        public string BodypartCate;
        public Vector3[] vertices;
        public Vector3[] normals;
    }

    /// <summary>A displacement file a body part bundle holds (NAME.bytes).</summary>
    public struct DmapByteInfo
    {
        public string DmapFileName;
        public byte[] Bytes;
    }

    /// <summary>The bone weights a body part takes from its relative part.</summary>
    public struct ReletiveModifierInfo
    {
        public string ReletivePartName;
        public List<BoneWeight> BWeights;
    }

    /// <summary>Which textures (res names) a material's shader properties take.</summary>
    public struct MatRelativeTex
    {
        public string Matname;
        public Dictionary<string, string> PropertiesToTex;
    }

    /// <summary>A skin colour template texture of a body part (Head or Body).</summary>
    public struct SkinTemplateInfo
    {
        public string BodypartCate;
        public Texture2D SkinTemplate;
    }

    /// <summary>A subpart material's colour and gloss, and which of them its shader has.</summary>
    public struct SubPartMatInfo
    {
        public Color DiffuseColor;
        public Color Specolor;
        public float GlossMapScale;
        public bool HasDiffuseProperty;
        public bool HasSpecularProperty;
        public bool HasGlossMapScaleProperty;
    }

    /// <summary>Where a subpart plug-in hangs: its parent bone and its place.</summary>
    public class PluginInfo
    {
        public string Type;
        public string Parent;
        public Vector3 Position;
        public Vector3 Rotation;
        public Vector3 Scale = Vector3.one;

        public void DeserializeFromXmlNode(XmlNode node)
        {
            object self = this;
            ReadFields(self, node);
        }

        internal static void ReadFields(object target, XmlNode node)
        {
            foreach (var field in target.GetType().GetFields())
            {
                var child = node[field.Name];
                string text = child != null ? child.InnerText : (node.Attributes != null && node.Attributes[field.Name] != null ? node.Attributes[field.Name].Value : null);
                if (text == null)
                    continue;
                if (field.FieldType == typeof(string))
                    field.SetValue(target, text);
                else if (field.FieldType == typeof(Vector3))
                {
                    var n = Array.ConvertAll(text.Split(','), s => float.Parse(s.Trim(), CultureInfo.InvariantCulture));
                    field.SetValue(target, new Vector3(n[0], n[1], n[2]));
                }
                else if (field.FieldType.IsPrimitive)
                    field.SetValue(target, Convert.ChangeType(text, field.FieldType, CultureInfo.InvariantCulture));
            }
        }
    }

    /// <summary>A spring bone chain of a plug-in (root bone, damping, elasticity...).</summary>
    public class DynamicBoneConfig
    {
        public string Root;
        public float Damping = 0.1f;
        public float Elasticity = 0.1f;
        public float Stiffness = 0.1f;
        public float Inert;
        public float Radius;

        public void DeserializeFromXmlNode(XmlNode node)
        {
            PluginInfo.ReadFields(this, node);
        }
    }

    /// <summary>A collider of a plug-in's spring bones.</summary>
    public class DynamicBoneColliderConfig
    {
        public string Bone;
        public Vector3 Center;
        public float Radius = 0.5f;
        public float Height;

        public void DeserializeFromXmlNode(XmlNode node)
        {
            PluginInfo.ReadFields(this, node);
        }
    }

    /// <summary>One area of a colour mask: its id and the mask colour that marks it.</summary>
    public struct AreaMaskItem
    {
        public int ID;
        public Color mShieldColor;
    }

    /// <summary>The areas of a colour mask texture.</summary>
    public struct AreaMaskInfo
    {
        public int MaskAreaCount;
        public List<AreaMaskItem> MaskInfolist;
    }

    /// <summary>One material of a cloth with its colour mask: the untinted texture, the mask and its areas.</summary>
    public class ColorRangeInfo
    {
        public int MatIndex;
        public Texture2D mainTex;
        public Texture2D colorMask;
        public AreaMaskInfo maskInfo;
        public string realColorMaskId;

        public ColorRangeInfo(int matIndex, Texture2D main, Texture2D mask, AreaMaskInfo info, ResId maskId)
        {
            MatIndex = matIndex;
            mainTex = main;
            colorMask = mask;
            maskInfo = info;
            realColorMaskId = maskId.GetLocalOrNetGuid();
        }
    }

    /// <summary>The colour areas (their global ids) of a part.</summary>
    public class PartColorMaskInfo
    {
        public string PartName;
        public List<int> maskIds;
    }

    /// <summary>Whether a part's resource is held locally, and where.</summary>
    public struct ResDownloadInfo
    {
        public ResId resGuid;
        public bool isDownLoad;
        public string downloadPath;
    }

    /// <summary>The bone offsets of a skeleton modifier file of a shoe.</summary>
    public struct SkeletonModifyInfo
    {
        public ResId resName;
        public List<BoneInfo> BoneModifyInfo;

        public SkeletonModifyInfo(ResId id, List<BoneInfo> infos)
        {
            resName = id;
            BoneModifyInfo = infos;
        }
    }

    /// <summary>A vertex of a self-adapting subpart: the body bones and weights it follows.</summary>
    public struct VirtualVertexInfo_Bone
    {
        public int VertexIndex;
        public List<string> BoneNames;
        public List<double> Weights;
    }

    /// <summary>A loaded skeleton of a role.</summary>
    public struct LoadSkeletonResult
    {
        public GameObject Skeleton;
    }

    /// <summary>A cached material resource.</summary>
    public struct MatResultInfo : IResCache
    {
        public ResId Resid { get; set; }
        public MatInstInfo Matinfo;

        public ResToLoaderInfo GetLoaderInfo()
        {
            return new ResToLoaderInfo { resid = Resid, LoaderName = typeof(MatLoaderWorker).FullName };
        }
    }

    /// <summary>A cached bone-weight file of a part's relative part.</summary>
    public struct BpartReletiveBWInfo : IResCache
    {
        public ResId Resid { get; set; }
        public BoneWeight[] BoneWeights;

        public ResToLoaderInfo GetLoaderInfo()
        {
            return new ResToLoaderInfo { resid = Resid, LoaderName = typeof(LoaderBpartRealtiveBWinfo).FullName };
        }
    }

    /// <summary>A cached skeleton modifier file (a shoe's bone offsets).</summary>
    public struct BpartReletiveSkeletonInfo : IResCache
    {
        public ResId Resid { get; set; }
        public List<BoneInfo> SkeletonInfos;

        public ResToLoaderInfo GetLoaderInfo()
        {
            return new ResToLoaderInfo { resid = Resid, LoaderName = typeof(LoaderModifierSkeletonInfo).FullName };
        }
    }
}
