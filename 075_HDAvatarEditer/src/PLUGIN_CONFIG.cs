/*
 * Parses a plugin configuration document into one PluginInfo and into lists of dynamic-bone and
 * dynamic-bone-collider settings. LoadXml walks the direct children of the root element and
 * dispatches each one by element name to an existing or new config object. It ignores any element
 * it does not recognise.
 */
using LitJson;
using MultiLoadHelper;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace HDAvatarEditer
{
    public class PLUGIN_CONFIG
    {
        //PluginConfig
        // PluginInfo
        // DynamicBoneConfig
        // DynamicBoneColliderConfig
        public PluginInfo pluginInfo = new PluginInfo();
        public List<DynamicBoneConfig> dynamicBoneConfigs = new List<DynamicBoneConfig>();
        public List<DynamicBoneColliderConfig> dynamicBoneColliderConfigs = new List<DynamicBoneColliderConfig>();
        /// <summary>
        /// The document's first child must be named PluginConfig; otherwise the method logs and
        /// returns, leaving every field unchanged. The lists are appended to, not cleared, so a
        /// second call on the same instance adds the entries again.
        /// </summary>
        public void LoadXml(XmlDocument xmlDoc)
        {
            if (xmlDoc == null || !xmlDoc.HasChildNodes || xmlDoc.FirstChild.Name != "PluginConfig")
            {
                Debug.Log("[ModifierInfoPlugin  Xml is null!!!===]");
                return;
            }

           // Entries are read from the children of PluginConfig itself.
           XmlNode pluginConfig = xmlDoc.FirstChild;
           foreach (XmlNode node in pluginConfig.ChildNodes)
            {
                switch (node.Name)
                {
                    // Every PluginInfo node is applied to the same pluginInfo object in document
                    // order, while each bone or collider node gets its own new instance.
                    case "PluginInfo":
                        pluginInfo.DeserializeFromXmlNode(node);
                        break;
                    case "DynamicBoneConfig":
                        var dynamicbone = new DynamicBoneConfig();
                        dynamicbone.DeserializeFromXmlNode(node);
                        dynamicBoneConfigs.Add(dynamicbone);
                        break;
                    case "DynamicBoneColliderConfig":
                        var boneCollider = new DynamicBoneColliderConfig();
                        boneCollider.DeserializeFromXmlNode(node);
                        dynamicBoneColliderConfigs.Add(boneCollider);
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
