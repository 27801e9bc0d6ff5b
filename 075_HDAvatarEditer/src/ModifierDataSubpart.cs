/*
 * Describes one subpart modifier by plugin type, resource path, plugin name and a uniqueness flag,
 * and serializes it as XML through SerializeHelper. CollectResources turns the path into the one
 * resource id to load. Name returns the plugin type, not the path.
 */
using System;
using System.Xml;
using UnityEngine;
using System.Collections.Generic;

namespace HDAvatarEditer
{
    /// <summary>
    /// 挂件
    /// </summary>
    public struct ModifierDataSubpart : IModifierData
    {
        public string PluginType; //插件名称 - 不同于部件名
        public string Path; //资源路径
        public string pluginName;
        public bool Unique; //是否是唯一的

        public static string SubpartShader
        {
            get
            {
                return "Unlit/CustomTransparent";
            }
        }

        /// <summary>
        /// Every parameter is optional: by default the strings are empty and Unique is true.
        /// </summary>
        public ModifierDataSubpart(string InpluginType = "", string InassetPath = "", string pInluginName = "", bool InisUnique = true)
        {
            PluginType = InpluginType;
            Path = InassetPath;
            pluginName = pInluginName;
            Unique = InisUnique;
        }

        public MODIFIER_TYPE Type
        {
            get
            {
                return MODIFIER_TYPE.Subpart;
            }
        }

        public string Name
        {
            get
            {
                return PluginType;
            }
        }

        public void Serialize(XmlNode parentnode)
        {
            XmlDocument doc = parentnode.OwnerDocument;
            // The element name comes from the enum, giving "ModifierData_Subpart".
            XmlNode node = doc.CreateElement(string.Format("ModifierData_{0}", MODIFIER_TYPE.Subpart.ToString()));
            parentnode.AppendChild(node);
            SerializeHelper.SerializeXML<ModifierDataSubpart>(this, node);
        }

        public void Deserialize(XmlNode node)
        {
            SerializeHelper.DeserializeXML<ModifierDataSubpart>(ref this, node);
        }

        public List<ResId> CollectResources(string styleName, CharacterInfo info)
        {
            List<ResId> ids = new List<ResId>();
            string eyeobjname = Path;
            // The id comes from the character info when a role resource has this path as local
            // name. Otherwise a new assetbundle id is built with an empty network guid. The list
            // always holds exactly one id.
            var eyebbase =  info.QueryRoleId(lid => lid.LocalResName == eyeobjname);
             if(eyebbase != null)
            {
                ids.Add(eyebbase.Value); 
             }
            else{
                ids.Add(new ResId("",eyeobjname, "assetbundle"));
             }
            return ids;
        }

        public void SaveToCharacterData(CharacterBase C)
        {
        }

        public bool CheckExist(CharacterBase C)
        {
            return true;
        }

        public bool isSingleValue()
        {
            return false;
        }

        public float GetValue()
        {
            return float.Epsilon;
        }
    }
}
