/*
 * Holds colour adjustments for one subpart type: specular and diffuse colours and a roughness
 * value, each with a flag. It serves both as modifier data, saved as XML under
 * ModifierData_SubpartColor, and as loaded data. As loaded data, it is read from and written to
 * the character's SubpartColordatas under its Name.
 */
using System;
using System.Xml;
using UnityEngine;
using System.Collections.Generic;

namespace HDAvatarEditer
{
    /// <summary>
    /// 挂件颜色调整数据
    /// </summary>
    //挂件颜色
    public struct  ModifierDataSubpartColor : IModifierData,ILoadedData
    {
        public Color SpeculartColor;
        public Color DiffuseColor;
        public float Roughness;
        public string SubpartType;
      
        public bool isSpecC;
        public bool isDiffuseC;
        public bool isRoughness;

        public MODIFIER_TYPE Type
        {
            get
            {
                return MODIFIER_TYPE.SubpartColor;
            }
        }

        public string Name
        {
            get
            {
                // Name joins the type and subpart type, so SubpartType "Hat" gives
                // "SubpartColor_Hat".
                return Type + "_" + SubpartType;
            }
        }
          public  List<ResId> RelativeResIdList { get; set; }
        /// <summary>
        /// The explicit ILoadedData.Name is a separate stored property, not the computed Name
        /// above.
        /// </summary>
        string ILoadedData.Name { get; set; }

        public bool CheckExist(CharacterBase C)
        {
            return false;
        }

        public List<ResId> CollectResources(string styleName, CharacterInfo info)
        {
            return null;
        }

        public void Deserialize(XmlNode node)
        {
            SerializeHelper.DeserializeXML<ModifierDataSubpartColor>(ref this, node);
        }

        public float GetValue()
        {
            return float.Epsilon;
        }

        public bool isSingleValue()
        {
            return false;
        }

        public void LoadFromCharacterData(CharacterBase C)
        {
            // With nothing stored under Name the struct is left as is; otherwise the stored copy
            // replaces it whole.
            var data = C.Data.SubpartColordatas.GetData(Name);
            if (data.HasValue)
                this = data.Value;
        }

        public void SaveToCharacterData(CharacterBase C)
        {
            C.Data.SubpartColordatas.UpdateData(this);
        }

        public void Serialize(XmlNode parentnode)
        {
            XmlDocument doc = parentnode.OwnerDocument;
            XmlNode node = doc.CreateElement("ModifierData_SubpartColor");
            parentnode.AppendChild(node);
            SerializeHelper.SerializeXML<ModifierDataSubpartColor>(this, node);
        }
    }
}
