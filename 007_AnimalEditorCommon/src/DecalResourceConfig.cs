/*
 * Describes decals and named decal lists that are saved as XML, and merges them.
 * DecalResourceConfig turns a whole list into an XML string and back. Its Combine, Append and
 * CombineSelf pass the decal arrays to the CombineSame extension, which works with DecalInfo's own
 * Combine and CombineSelf. These three list merges build a new config and never assign to either
 * input.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace AnimalEditor.Common
{
    public class DecalInfo : NameableConfig<DecalInfo>, ICombineableConfig<DecalInfo>
    {
        [XmlAttribute(AttributeName = "TextureType")]
        public TextureType textureType;

        [Guid]
        [XmlAttribute(AttributeName = "Guid")]
        public string Guid;

        [XmlElement(ElementName = "Transform")]
        public DecalTransform transfrom;

        [XmlAttribute(AttributeName = "HitType")]
        public DecalHitType hitType;

        [XmlAttribute(AttributeName = "Name")]
        public override string Name { get; set; }

        /// <summary>
        /// The copy needs a non-null transfrom or it throws.
        /// </summary>
        public DecalInfo Copy
        {
            get
            {
                // Builds a new DecalTransform field by field, so editing the copy's transform
                // leaves the source's transform untouched.
                return new DecalInfo
                {
                    Guid = this.Guid,
                    Name = this.Name,
                    hitType = this.hitType,
                    textureType = this.textureType,
                    transfrom = new DecalTransform
                    {
                        x = this.transfrom.x,
                        y = this.transfrom.y,
                        rotate = this.transfrom.rotate,
                        scale = this.transfrom.scale,
                        alpha = this.transfrom.alpha,
                        red = this.transfrom.red,
                        green = this.transfrom.green,
                        blue = this.transfrom.blue
                    }
                };
            }
        }

        /// <summary>
        /// Keeps this decal's Name, joins both Guid strings with AppendWithSeparator, and takes
        /// hitType and the transform from other. The transform object is shared with other, not
        /// copied the way Copy does it.
        /// </summary>
        public DecalInfo Combine(DecalInfo other)
        {
            var decal = new DecalInfo();
            decal.Name = Name;
            decal.Guid = Guid.AppendWithSeparator(other.Guid);
            decal.hitType = other.hitType;
            decal.transfrom = other.transfrom;
            return decal;
        }

        public DecalInfo CombineSelf()
        {
            // Returns this same instance rather than a copy.
            return this;
        }
    }

    public class DecalResourceConfig : NameableConfig<DecalResourceConfig>, ICombineableConfig<DecalResourceConfig>, IAppendableConfig<DecalResourceConfig>
    {
        [XmlArray(ElementName = "DecalList")]
        [XmlArrayItem(ElementName = "Decal")]
        public DecalInfo[] DecalList;

        /// <summary>
        /// Name is written as the DecalName attribute on the root element.
        /// </summary>
        [XmlAttribute(AttributeName = "DecalName")]
        public override string Name { get; set; }

        public string ToXml()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(DecalResourceConfig));
            using (StringWriter reader = new StringWriter())
            {
                // StringWriter reports UTF-16 as its encoding, so the XML declaration in the
                // returned string names utf-16.
                serializer.Serialize(reader, this);
                return reader.ToString();
            }
        }

        public static DecalResourceConfig LoadFromXml(string xml)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(DecalResourceConfig));
            using (StringReader reader = new StringReader(xml))
            {
                // Malformed XML or a different root element makes Deserialize throw an
                // InvalidOperationException rather than return null.
                return serializer.Deserialize(reader) as DecalResourceConfig;
            }
        }

        public DecalResourceConfig Combine(DecalResourceConfig other)
        {
            // A null DecalList is treated as an empty array, while other.DecalList is passed to
            // CombineSame as it is.
            return new DecalResourceConfig
            {
                Name = this.Name,
                DecalList = (DecalList ?? new DecalInfo[0]).CombineSame(other.DecalList).ToArray()
            };
        }

        public DecalResourceConfig Append(DecalResourceConfig other)
        {
            // Append and Combine give the same result for this type.
            return this.Combine(other);
        }

        public DecalResourceConfig CombineSelf()
        {
            // Merges entries within this list only, again treating a null list as empty, and keeps
            // the name.
            return new DecalResourceConfig
            {
                Name = this.Name,
                DecalList = (DecalList ?? new DecalInfo[0]).CombineSame().ToArray()
            };
        }
    }
}
