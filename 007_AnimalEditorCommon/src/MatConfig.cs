/*
 * Holds material property settings that load from XML and merge with other definitions of the same
 * property. MatProperty gives each kind a Name, written as the Property attribute, and Combine and
 * CombineSelf methods that return its own type. The adjustable kinds add Reset, which copies
 * Default back into the current value. MatTextureData picks its active texture from Options by
 * Index and merges options through the AppendWith and CombineSame extensions, while float and
 * color data keep the first definition.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

namespace AnimalEditor.Common
{
    /// <summary>
    /// T is the deriving class itself, so Combine and CombineSelf take and return the concrete
    /// property type.
    /// </summary>
    public abstract class MatProperty<T> : IName, IAppendable,ICombineableConfig<T> where T : MatProperty<T>
    {
        [XmlIgnore]
        public bool IsAppended { get; set; }

        [XmlAttribute(AttributeName = "Property")]
        public string Name { get; set; }

        public abstract T Combine(T other);
        public abstract T CombineSelf();
    }
    public abstract class MatAdjustableProperty<T> : MatProperty<T> where T : MatProperty<T>
    {
        public abstract void Reset();
    }

    [Serializable]
    public class TextureInfo : IName, IAppendable ,ICombineableConfig<TextureInfo>
    {
        [Guid]
        [XmlText]
        public string Guid;
        /// <summary>
        /// Not serialized, so a freshly loaded TextureInfo holds Assetbundle until code changes it.
        /// </summary>
        [XmlIgnore]
        public TextureType Type = TextureType.Assetbundle;

        [XmlAttribute(AttributeName = "Name")]
        public string Name { get; set; }

        [XmlIgnore]
        public bool IsAppended { get; set; }

        /// <summary>
        /// Two textures are equal when both Name and Guid match. Any object that is not a
        /// TextureInfo is unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is TextureInfo)
            {
                var item = obj as TextureInfo;
                return this.Name == item.Name && this.Guid == item.Guid;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Keeps this Name but takes Type and Guid from other, so a later definition of a texture
        /// name replaces its source.
        /// </summary>
        public TextureInfo Combine(TextureInfo other)
        {
            return new TextureInfo
            {
                Name = this.Name,
                Type = other.Type,
                Guid = other.Guid
            };
        }

        public TextureInfo CombineSelf()
        {
            return this;
        }
    }

    [XmlRoot("MatTextureData")]
    public class MatTextureData : MatAdjustableProperty<MatTextureData>
    {
        [XmlAttribute(AttributeName = "Type")]
        public TextureType Type;

        [XmlAttribute(AttributeName = "Index")]
        public int Index;

        [XmlIgnore]
        public string Guid
        {
            get
            {
                // Returns null when there are no options or Index is past the end. With three
                // options, Index 3 gives null and Index 1 gives the second option's Guid. Index
                // must not be negative, because only the upper bound is tested.
                if (Options == null || Options.Length <= Index)
                {
                    return null;
                }
                return Options[Index].Guid;
            }
        }

        [XmlArray(ElementName = "Options"), XmlArrayItem(ElementName = "Texture")]
        public TextureInfo[] Options;

        [XmlAttribute(AttributeName = "Default")]
        public int Default;

        public override void Reset()
        {
            this.Index = this.Default;
        }

        /// <summary>
        /// Keeps this side's Name, Default and current Index, takes other's Type, and appends
        /// other's options before merging duplicates.
        /// </summary>
        public override MatTextureData Combine(MatTextureData other)
        {
            return new MatTextureData
            {
                Name = this.Name,
                Default = this.Default,
                Index = this.Index,
                Type = other.Type,
                Options = this.Options.AppendWith(other.Options).CombineSame().ToArray()
            };
        }

        public override MatTextureData CombineSelf()
        {
            return this;
        }

    }

    [Serializable]
    public class MatFloatData : MatAdjustableProperty<MatFloatData>
    {
        [XmlAttribute(AttributeName = "Value")]
        public float Value;

        [XmlAttribute(AttributeName = "Default")]
        public float Default;

        [XmlAttribute(AttributeName = "Min")]
        public float Min;

        [XmlAttribute(AttributeName = "Max")]
        public float Max;

        public override void Reset()
        {
            this.Value = Default;
        }

        public override MatFloatData Combine(MatFloatData other)
        {
            // Ignores other, so the first definition's value, default and range stay as they were.
            return this.CombineSelf();
        }

        public override MatFloatData CombineSelf()
        {
            return this;
        }
    }

    [Serializable]
    public class MatColorData : MatAdjustableProperty<MatColorData>
    {
        [XmlElement(ElementName = "Color")]
        public Color Color;

        [XmlElement(ElementName = "Default")]
        public Color Default;

        public override MatColorData Combine(MatColorData other)
        {
            // As with MatFloatData, other is ignored and this instance is returned.
            return this.CombineSelf();
        }

        public override MatColorData CombineSelf()
        {
            return this;
        }

        public override void Reset()
        {
            this.Color = this.Default;
        }
    }
}
