using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

namespace AnimalEditor.Common
{
    /// <summary>How a material option is held: a material config resource of its own, or a combination
    /// kept by its guid.</summary>
    public enum MaterialType
    {
        Resource = 0,
        Combine,
    }

    /// <summary>One material option of a species' skin or slot: its config's guid and kind.</summary>
    public class ArcMaterialInfo : NameableConfig<ArcMaterialInfo>, ICombineableConfig<ArcMaterialInfo>
    {
        [XmlAttribute] public override string Name { get; set; }
        [XmlAttribute] public string Guid;
        [XmlAttribute] public MaterialType Type;

        /// <summary>Two options of one name: the guids are joined.</summary>
        public ArcMaterialInfo Combine(ArcMaterialInfo other)
        {
            return new ArcMaterialInfo { Name = Name, Type = Type, Guid = Guid.AppendWithSeparator(other.Guid) };
        }

        public ArcMaterialInfo CombineSelf()
        {
            return this;
        }
    }

    /// <summary>A material slot of a species' skin: its name, the option chosen by default and the options.</summary>
    public class ArcSkinMaterial : NameableConfig<ArcSkinMaterial>, ICombineableConfig<ArcSkinMaterial>
    {
        [XmlAttribute] public override string Name { get; set; }
        [XmlAttribute] public int Index;
        [XmlArrayItem("Material")] public ArcMaterialInfo[] Options;

        /// <summary>The option at Index, or null.</summary>
        [XmlIgnore]
        public ArcMaterialInfo Current { get { return Options == null || Index < 0 || Index >= Options.Length ? null : Options[Index]; } }

        public ArcSkinMaterial Combine(ArcSkinMaterial other)
        {
            return new ArcSkinMaterial
            {
                Name = Name,
                Index = Index,
                Options = (Options ?? new ArcMaterialInfo[0]).CombineSame(other.Options).ToArray()
            };
        }

        public ArcSkinMaterial CombineSelf()
        {
            return new ArcSkinMaterial { Name = Name, Index = Index, Options = (Options ?? new ArcMaterialInfo[0]).CombineSame().ToArray() };
        }
    }

    /// <summary>A vector written as x/y/z attributes.</summary>
    public class SlotVector3
    {
        [XmlAttribute] public float x;
        [XmlAttribute] public float y;
        [XmlAttribute] public float z;

        public static implicit operator Vector3(SlotVector3 v) => v == null ? Vector3.zero : new Vector3(v.x, v.y, v.z);
        public static implicit operator SlotVector3(Vector3 v) => new SlotVector3 { x = v.x, y = v.y, z = v.z };

        public override string ToString()
        {
            return string.Format("({0}, {1}, {2})", x, y, z);
        }
    }

    /// <summary>A vector of an IK setting, written as x/y/z attributes.</summary>
    public class Vertex3Config
    {
        [XmlAttribute] public float x;
        [XmlAttribute] public float y;
        [XmlAttribute] public float z;

        public static implicit operator Vector3(Vertex3Config v) => v == null ? Vector3.zero : new Vector3(v.x, v.y, v.z);
        public static implicit operator Vertex3Config(Vector3 v) => new Vertex3Config { x = v.x, y = v.y, z = v.z };
    }
}
