/*
 * Holds the shoe skeleton guid that selects which skeleton adjustment data to load. It is saved
 * and read as XML under a ModifierData_ShoesSkeleton element through SerializeHelper. It collects
 * no resources, and CheckExist returns false.
 */
using System;
using System.Xml;
using UnityEngine;
using System.Collections.Generic;

namespace HDAvatarEditer
{
    //更换鞋子
    public struct ModifierDataShoesSkeleton : IModifierData
    {
        public string ShoeSkeletonGuid;

        public bool isSingleValue()
        {
            return false;
        }

        public float GetValue()
        {
            return float.Epsilon;
        }

        public MODIFIER_TYPE Type { get {  return  MODIFIER_TYPE.ShoesSkeleton; } }

        /// <summary>
        /// The name is the type's enum name, so every instance has the same name whatever its guid.
        /// </summary>
        public string Name { get { return Type.ToString(); } }

        public void Serialize(XmlNode parentnode)
        {
            XmlDocument doc = parentnode.OwnerDocument;
            XmlNode node = doc.CreateElement("ModifierData_ShoesSkeleton");
            parentnode.AppendChild(node);
            SerializeHelper.SerializeXML<ModifierDataShoesSkeleton>(this, node);
        }

        public void Deserialize(XmlNode node)
        {
            SerializeHelper.DeserializeXML<ModifierDataShoesSkeleton>(ref this, node);
        }

        public List<ResId> CollectResources(string styleName, CharacterInfo info)
        {
            return null;
        }

        public bool CheckExist(CharacterBase C)
        {
            return false;
        }
    }
}
