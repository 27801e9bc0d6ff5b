/*
 * Holds one animal's edit settings (scalar body values, ID lists, owned items and adjust entries)
 * and moves them to and from an XML file with XmlSerializer. Save writes the current object, and
 * Load builds a new one from a path. Both catch every exception, log only its message through
 * Unity's Debug.LogError, and report failure by returning false or null instead of throwing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

namespace AnimalEditor.Common
{
    /// <summary>
    /// One entry of the OwnItem list. Each field is read and written under the element name given
    /// here, so changing an ElementName stops existing files from filling that field.
    /// </summary>
    [Serializable]
    public class OwnItem
    {
        [XmlElement(ElementName = "ColorIndex")]
        public int ColorIndex;

        [XmlElement(ElementName = "ItemColorID")]
        public int ItemColorID;

        [XmlElement(ElementName = "ItemHighlightTextureID")]
        public string ItemHighlightTextureID;

        [XmlElement(ElementName = "ItemModelID")]
        public string ItemModelID;

        [XmlElement(ElementName = "ItemNormalTextureID")]
        public string ItemNormalTextureID;

        [XmlElement(ElementName = "ItemShadowTextureID")]
        public string ItemShadowTextureID;

        [XmlElement(ElementName = "ItemSkinTextureID")]
        public string ItemSkinTextureID;

        [XmlElement(ElementName = "ItemSpecularTextureID")]
        public string ItemSpecularTextureID;

        [XmlElement(ElementName = "ItemTextureID")]
        public string ItemTextureID;

        [XmlElement(ElementName = "ItemType")]
        public int ItemType;

        [XmlElement(ElementName = "SkeletonSlotName")]
        public string SkeletonSlotName;
    }

    [Serializable]
    public class AnimalPersonalizedData
    {

        [XmlElement(ElementName = "ActionID")]
        public string ActionID;

        [XmlElement(ElementName = "AgeAdjust")]
        public float AgeAdjust;

        [XmlElement(ElementName = "AnimFSMConfigGuid")]
        public string AnimFSMConfigGuid;

        /// <summary>
        /// Because the list is marked XmlElement, each value is written as its own repeated
        /// BelongTypeIndex element, with no wrapping element around them.
        /// </summary>
        [XmlElement(ElementName = "BelongTypeIndex")]
        public List<int> BelongTypeIndex;

        [XmlElement(ElementName = "BodyHighRate")]
        public float BodyHighRate;

        /// <summary>
        /// Unlike the neighbouring rates this is an int, so a decimal value in the file makes
        /// deserialization throw and Load return null.
        /// </summary>
        [XmlElement(ElementName = "BodySizeRate")]
        public int BodySizeRate;

        [XmlElement(ElementName = "BodyWeightRate")]
        public float BodyWeightRate;

        [XmlElement(ElementName = "Guid")]
        public string Guid;

        [XmlElement(ElementName = "MuscleValue")]
        public float MuscleValue;

        [XmlElement(ElementName = "Name")]
        public string Name;

        [XmlElement(ElementName = "OwnBodyColorID")]
        public List<int> OwnBodyColorID;

        [XmlElement(ElementName = "OwnItem")]
        public List<OwnItem> OwnItem;

        [XmlElement(ElementName = "SeniorEditInfo")]
        public List<AdjustData> SeniorEditInfo;

        [XmlElement(ElementName = "SkeltonGuid")]
        public string SkeltonGuid;

        /// <summary>
        /// Returns true only after the whole object is serialized. XmlWriter.Create replaces any
        /// existing file at xmlPath, and the using block closes the writer before true is returned.
        /// </summary>
        public bool Save(string xmlPath)
        {
            try
            {
                XmlSerializer xml = new XmlSerializer(typeof(AnimalPersonalizedData));
                using (System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(xmlPath))
                {
                    xml.Serialize(writer, this);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                Debug.LogError( ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Returns a new instance, or null when the file is missing, unreadable or does not match
        /// this type's XML shape. Callers must check for null before using the result.
        /// </summary>
        public static AnimalPersonalizedData Load(string xmlPath)
        {
            try
            {
                XmlSerializer xml = new XmlSerializer(typeof(AnimalPersonalizedData));
                using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(xmlPath))
                {
                    return xml.Deserialize(reader) as AnimalPersonalizedData;
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogError(ex.Message);
                return null;
            }
        }
    }
}
