/*
 * Groups an item's texture IDs for XML. Name is written as the name attribute, and the rest are
 * written as elements named after their fields.
 */
using System;
using System.Xml.Serialization;

namespace AnimalEditor.Common
{
    [Serializable]
    public class TextureItem
    {
        public string ItemHighlightTextureID;
        public string ItemNormalTextureID;
        public string ItemShadowTextureID;
        public string ItemSkinTextureID;
        public string ItemSpecularTextureID;
        public string ItemTextureID;
        [XmlAttribute(AttributeName = "name")] public string Name;
    }
}
