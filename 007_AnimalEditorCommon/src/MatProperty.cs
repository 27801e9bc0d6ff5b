/*
 * Holds XML-serializable material property entries and MaterialData, which groups typed arrays of
 * them under a shader name, looks up values by property name, resets them to defaults and merges
 * two materials. LoadFromXml deserializes a material and then records each color, vector, float
 * and texture entry's current value as its Default, so a later Reset puts those entries back to
 * their loaded state. Keyword and fixed-float entries have no Default and are left alone by Reset.
 * Combine builds a new MaterialData that prefers the other material's non-null or non-zero header
 * fields and merges each array with CombineSame.
 */
using System.Text;
using System.Xml.Serialization;
using System.IO;
using System;
using UnityEngine;
using System.Linq;

namespace AnimalEditor.Common
{
    /// <summary>
    /// Vector entry with a Default that Reset copies back into Vector.
    /// </summary>
    [Serializable]
    public class MatVectorData : MatAdjustableProperty<MatVectorData>
    {
        [XmlElement(ElementName = "Vector")]
        public Vector3 Vector;
        [XmlElement(ElementName = "Default")]
        public Vector3 Default;

        /// <summary>
        /// Ignores other and returns this same instance, so whichever entry Combine is called on is
        /// kept unchanged.
        /// </summary>
        public override MatVectorData Combine(MatVectorData other)
        {
            return CombineSelf();
        }
        public override MatVectorData CombineSelf()
        {
            return this;
        }

        /// <summary>
        /// Default is filled by MaterialData.LoadFromXml with the loaded Vector, so this restores
        /// the value as it was read from XML.
        /// </summary>
        public override void Reset()
        {
            Vector = Default;
        }
    }

    //bool值类型
    [Serializable]
    public class MatKeywordData : MatProperty<MatKeywordData>
    {
        /// <summary>
        /// Serialized as the "Value" attribute rather than a child element.
        /// </summary>
        [XmlAttribute(AttributeName = "Value")]
        public bool Value;

        public override MatKeywordData Combine(MatKeywordData other)
        {
            return CombineSelf();
        }
        public override MatKeywordData CombineSelf()
        {
            return this;
        }

    }

    //fixedfloat类型
    [Serializable]
    public class MatFixedFloatData : MatProperty<MatFixedFloatData>
    {
        [XmlAttribute(AttributeName = "Value")]
        public float Value;

        public override MatFixedFloatData Combine(MatFixedFloatData other)
        {
            return CombineSelf();
        }
        public override MatFixedFloatData CombineSelf()
        {
            return this;
        }
    }

    [Serializable]
    public class MaterialData : NameableConfig<MaterialData>, ICombineableConfig<MaterialData>
    {
        /// <summary>
        /// XmlIgnore keeps the Guid out of the XML, so it is only set in code and carried forward
        /// by Combine.
        /// </summary>
        [XmlIgnore]
        public string Guid { get; set; }
        [XmlAttribute(AttributeName = "Version")]
        public string Version = Format.VersionStr;
        [XmlAttribute(AttributeName = "Shader")]
        public string Shader = "AnimalSkin";

        /// <summary>
        /// Combine treats 0 as unset: with this at 2000, another material's 0 keeps 2000, while
        /// another material's 3000 replaces it.
        /// </summary>
        [XmlAttribute(AttributeName = "RenderQueue")]
        public int RenderQueue = 0;

        /// <summary>
        /// Arrays start empty, so Reset on a freshly built instance loops over nothing.
        /// </summary>
        [XmlArray(ElementName = "TextureList")]
        public MatTextureData[] TextureList = new MatTextureData[0];//贴图

        [XmlArray(ElementName = "FloatList")]
        public MatFloatData[] FloatList = new MatFloatData[0];//float类型

        [XmlArray(ElementName = "ColorList")]
        public MatColorData[] ColorList = new MatColorData[0];//color类型

        [XmlArray(ElementName = "VectorList")]
        public MatVectorData[] VectorList = new MatVectorData[0];

        [XmlArray(ElementName = "KeywordList")]
        public MatKeywordData[] KeywordList = new MatKeywordData[0];//bool值类型

        [XmlArray(ElementName = "FixedFloatList")]
        public MatFixedFloatData[] FixedFloatList = new MatFixedFloatData[0];//fixedfloat类型

        [XmlAttribute(AttributeName = "Name")]
        public override string Name
        {
            get; set;
        }

        /// <summary>
        /// Returns the Guid of the option picked by Index for the first texture entry with a
        /// matching name, or null if no entry matches; Index must lie within that entry's Options.
        /// </summary>
        public string GetTextureGuid(string name)
        {
            foreach (var tex in TextureList)
            {
                if (tex.Name == name)
                    return tex.Options[tex.Index].Guid;
            }
            return null;
        }

        /// <summary>
        /// Only the first match counts, and a missing name returns 0, which looks the same as a
        /// stored 0.
        /// </summary>
        public float GetFloat(string name)
        {
            foreach (var item in FloatList)
            {
                if (item.Name == name)
                    return item.Value;
            }
            return 0;
        }

        /// <summary>
        /// A missing name gives default(Color), all four channels 0.
        /// </summary>
        public Color GetColor(string name)
        {
            foreach (var item in ColorList)
            {
                if (item.Name == name)
                    return item.Color;
            }
            return default(Color);
        }

        /// <summary>
        /// Only colors, vectors, floats and textures are reset; keyword and fixed-float entries
        /// keep their current values.
        /// </summary>
        public void Reset()
        {
            foreach (var color in ColorList)
                color.Reset();

            foreach (var vector in VectorList)
                vector.Reset();

            foreach (var floatV in FloatList)
                floatV.Reset();

            foreach (var texture in TextureList)
                texture.Reset();
        }

        /// <summary>
        /// Serializes the whole object into a StringBuilder through a StringWriter and returns the
        /// resulting XML text.
        /// </summary>
        public string ToXml()
        {
            var serializer = new XmlSerializer(typeof(MaterialData));
            var sb = new StringBuilder();
            serializer.Serialize(new StringWriter(sb), this);
            return sb.ToString();
        }

        public override string ToString()
        {
            return ToXml();
        }

        /// <summary>
        /// Any failure while parsing or filling defaults is rethrown as an XmlException whose
        /// message holds the full XML input and the original message; the inner exception passed on
        /// is ex.InnerException.
        /// </summary>
        public static MaterialData LoadFromXml(string xml)
        {
            try
            {
                var serializer = new XmlSerializer(typeof(MaterialData));
                var m = serializer.Deserialize(new StringReader(xml)) as MaterialData;
                // Each list is null-checked before its Defaults are captured, so Reset later
                // returns entries to these loaded values.
                if (m.ColorList != null)
                {
                    foreach (var color in m.ColorList)
                        color.Default = color.Color;
                }
                if (m.VectorList != null)
                {
                    foreach (var vector in m.VectorList)
                        vector.Default = vector.Vector;
                }
                if (m.FloatList != null)
                {
                    foreach (var floatV in m.FloatList)
                        floatV.Default = floatV.Value;
                }
                if (m.TextureList != null)
                {
                    foreach (var texture in m.TextureList)
                        texture.Default = texture.Index;
                }
                return m;
            }
            catch (Exception ex)
            {
                throw new System.Xml.XmlException(string.Format("材质模板解析错误: {0}\n 错误: {1}", xml, ex.Message), ex.InnerException);
            }
        }


        /// <summary>
        /// Returns a new material and leaves both inputs' header fields untouched; other must not
        /// be null, since its fields are read directly.
        /// </summary>
        public MaterialData Combine(MaterialData other)
        {
            return new MaterialData()
            {
                Guid = other.Guid ?? Guid,
                Name = other.Name ?? Name,
                Shader = other.Shader ?? Shader,
                Version = other.Version ?? Version,
                RenderQueue = other.RenderQueue == 0 ? RenderQueue : other.RenderQueue,
                ColorList = ColorList.CombineSame(other.ColorList).ToArray(),
                VectorList = VectorList.CombineSame(other.VectorList).ToArray(),
                FloatList = FloatList.CombineSame(other.FloatList).ToArray(),
                FixedFloatList = FixedFloatList.CombineSame(other.FixedFloatList).ToArray(),
                TextureList = TextureList.CombineSame(other.TextureList).ToArray(),
                KeywordList = KeywordList.CombineSame(other.KeywordList).ToArray()
            };
        }

        /// <summary>
        /// Returns this instance itself, not a copy.
        /// </summary>
        public MaterialData CombineSelf()
        {
            return this;
        }
    }
}
