/*
 * Defines the XML-serialized slot model: slot definitions tied to a bone with initial, minimum and
 * maximum points and a scale range, slot items with their materials, and per-part adjustment
 * settings. The item, item-config and part-setting types each provide Combine, which merges two
 * instances into a new one, and CombineSelf. SlotDefintion can be read out of a larger XML text by
 * cutting out its element first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using UnityEngine;

namespace AnimalEditor.Common
{
    public class SlotPoint
    {
        public SlotVector3 Position;
        public SlotVector3 Rotation;
        /// <summary>
        /// Scale is excluded from serialization, so it is never read from or written to XML, yet
        /// ToString still prints it.
        /// </summary>
        [XmlIgnore] public SlotVector3 Scale;

        public XmlSchema GetSchema()
        {
            return null;
        }

        public override string ToString()
        {
            return $"{Position}{Rotation}{Scale}";
        }
    }

    public class SlotItem : NameableConfig<SlotItem>, ICombineableConfig<SlotItem>
    {
        [XmlAttribute]
        public string Slot;

        [XmlAttribute]
        public string Guid;

        [XmlAttribute]
        public override string Name { get; set; } = "默认";

        [XmlElement("Material")]
        public List<ArcMaterialInfo> Materials = new List<ArcMaterialInfo>();

        /// <summary>
        /// The result takes its name from this item and its slot from the other; the guids are
        /// joined and the material lists are merged.
        /// </summary>
        public SlotItem Combine(SlotItem other)
        {
            var result = new SlotItem();
            result.Name = Name;
            result.Slot = other.Slot;
            result.Guid = Guid.AppendWithSeparator(other.Guid);
            // 合并两个重复的素材
            result.Materials = Materials.CombineSame(other.Materials).ToList();

            return result;
        }

        /// <summary>
        /// Returns the same instance rather than a copy, so changes to the result affect this item.
        /// </summary>
        public SlotItem CombineSelf()
        {
            return this;
        }
    }

    public class SlotItemConfig : NameableConfig<SlotItemConfig>, ICombineableConfig<SlotItemConfig>
    {
        [XmlAttribute("Version")]
        public string Version = Format.VersionStr;

        public override string Name { get; set; } = "默认";

        [XmlArrayItem("Item")]
        public List<SlotItem> ItemList = new List<SlotItem>();

        [XmlArrayItem("Material")]
        public List<ArcMaterialInfo> MaterialList = new List<ArcMaterialInfo>();

        public string ToXml()
        {
            // Vector3 is passed as an extra known type for the serializer.
            var serializer = new XmlSerializer(typeof(SlotItemConfig), new[] {typeof(Vector3)});

            using (var writer = new StringWriter())
            {
                serializer.Serialize(writer, this);
                return writer.ToString();
            }
        }

        public static SlotItemConfig Load(string xmlFile)
        {
            return LoadFromXml(File.ReadAllText(xmlFile));
        }

        /// <summary>
        /// Any deserialization failure is rethrown as an XmlException whose message includes the
        /// full input XML text.
        /// </summary>
        public static SlotItemConfig LoadFromXml(string xml)
        {
            try
            {
                var serializer = new XmlSerializer(typeof(SlotItemConfig));
                using (var reader = new StringReader(xml))
                {
                    return serializer.Deserialize(reader) as SlotItemConfig;
                }
            }
            catch (Exception ex)
            {
                throw new XmlException($"插槽模板解析失败: {xml}\n错误: {ex.Message}", ex.InnerException);
            }
        }

        /// <summary>
        /// Version and name come from this config; item lists and material lists are each merged
        /// with the other config's lists.
        /// </summary>
        public SlotItemConfig Combine(SlotItemConfig other)
        {
            var result = new SlotItemConfig();
            result.Version = Version;
            result.Name = Name;
            result.ItemList = ItemList.CombineSame(other.ItemList).ToList();
            // 合并两个重复的Meterial
            result.MaterialList = MaterialList.CombineSame(other.MaterialList);

            return result;
        }

        /// <summary>
        /// Builds a new config with its own items merged among themselves, while MaterialList is
        /// the same list object as in this config.
        /// </summary>
        public SlotItemConfig CombineSelf()
        {
            var result = new SlotItemConfig();
            result.Version = Version;
            result.Name = Name;
            result.ItemList = ItemList.CombineSame().ToList();
            result.MaterialList = MaterialList;

            return result;
        }
    }

    public class SlotDefintion
    {
        [XmlElement("Slot")]
        public SlotDefintionItem[] Defintions;

        /// <summary>
        /// Cuts out the first opening tag through the first closing tag, so the element can sit
        /// inside a larger document. It returns null if either tag is absent. The opening tag must
        /// match exactly, with no attributes. If the closing tag comes before the opening one, the
        /// length goes negative and Substring throws.
        /// </summary>
        public static SlotDefintion LoadFromXml(string xml)
        {
            var startIndex = xml.IndexOf("<SlotDefintion>");
            var endIndex = xml.IndexOf("</SlotDefintion>");

            if (startIndex == -1 || endIndex == -1)
            {
                return null;
            }

            // The closing tag's 16 characters are added so the cut includes it. Example: an
            // opening tag at 6 and a closing tag at 40 give a length of 40 - 6 + 16 = 50.
            var definitionXml = xml.Substring(startIndex, endIndex - startIndex + "</SlotDefintion>".Length);

            var serializer = new XmlSerializer(typeof(SlotDefintion), new[] {typeof(Vector3)});

            using (var reader = new StringReader(definitionXml))
            {
                return serializer.Deserialize(reader) as SlotDefintion;
            }
        }

        /// <summary>
        /// Serializes into a StringBuilder-backed writer and returns its text; ToString uses the
        /// same path.
        /// </summary>
        public string ToXml()
        {
            var serializer = new XmlSerializer(typeof(SlotDefintion), new[] {typeof(Vector3)});

            var sb = new StringBuilder();
            using (var writer = new StringWriter(sb))
            {
                serializer.Serialize(writer, this);
                return sb.ToString();
            }
        }

        public override string ToString()
        {
            return ToXml();
        }
    }

    public class SlotDefintionItem
    {
        [XmlAttribute]
        public string Name;

        [XmlAttribute]
        public string Bone;

        /// <summary>
        /// Each point and the scale range start as new objects, so they are non-null after
        /// construction even when the XML omits them.
        /// </summary>
        public SlotPoint InitPoint = new SlotPoint();
        public SlotPoint MinPoint = new SlotPoint();
        public SlotPoint MaxPoint = new SlotPoint();

        public ScaleParam Scale = new ScaleParam();
    }

    public class SlotAdjustSetting
    {
        [XmlAttribute]
        public string Slot;
        [XmlAttribute]
        [Guid]
        public string Guid;
        public float RotationValue;
        /// <summary>
        /// The serializer keeps these initial values when the XML has no element for them.
        /// </summary>
        public float PositionValue = 0.5f;
        public float ScaleRatio = 1.0f;
    }

    public class SlotPartSetting : NameableConfig<SlotPartSetting>, ICombineableConfig<SlotPartSetting>
    {
        /// <summary>
        /// Serialized as the Part attribute instead of a Name element.
        /// </summary>
        [XmlAttribute("Part")]
        public override string Name { get; set; }

        [XmlArrayItem("Adjust")]
        public List<SlotAdjustSetting> Adjusts = new List<SlotAdjustSetting>();

        [XmlElement("MaterialItem")] 
        public AnimalSkinMaterial MaterialItem;

        /// <summary>
        /// Adjusts is taken from this setting by reference, not copied; the material is combined
        /// through AnimalSkinMaterial.Combine, so a null MaterialItem on this setting throws.
        /// </summary>
        public SlotPartSetting Combine(SlotPartSetting other)
        {
            var result = new SlotPartSetting();
            result.Name = Name;
            result.Adjusts = Adjusts;
            result.MaterialItem = MaterialItem.Combine(other.MaterialItem);
            
            return result;
        }

        public SlotPartSetting CombineSelf()
        {
            // Returns this instance itself, not a copy.
            return this;
        }
    }

    public class SlotMaterialData
    {
        [XmlAttribute]
        public string SlotItemPart;

        [XmlElement("MaterialItem")]
        public AnimalSkinMaterial MaterialItem;
    }
}
