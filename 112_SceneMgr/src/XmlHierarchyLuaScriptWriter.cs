/*
 * Stores a hierarchy's Lua script bindings in XML: every item at any depth whose GameObject has an
 * AgentScriptBinder gets a hierarchyitem element with its guid and script path.
 */
using System.Collections.Generic;
using System.Xml;
using CustomTypeInterface;
using AgentSystem;
using UnityEngine;
using ActionSystemShell;

namespace SceneMgr
{
    internal class XmlHierarchyLuaScriptWriter
    {
        public XmlHierarchyLuaScriptWriter(IHierarchy hierarchyRoot, XmlDocument doc, XmlElement parent)
        {
            SaveData(hierarchyRoot.Children, doc, parent);
        }


        /// <summary>
        /// Descendants are appended to the same parent element, not nested, giving a flat
        /// depth-first list; children of items without a binder are still visited.
        /// </summary>
        private void SaveData(List<IHierarchyItem> items, XmlDocument doc, XmlElement parent)
        {
            foreach (var item in items)
            {
                AgentScriptBinder scriptCpt = item.RealObject.GetComponent<AgentScriptBinder>();
                if (scriptCpt != null)
                {
                    XmlElement hierarchyItemElement = doc.CreateElement(CharactersStatement.HIERARCHYITEM);
                    hierarchyItemElement.SetAttribute(CharactersStatement.HIERARCHYITEMID, item.Guid);
                    hierarchyItemElement.SetAttribute(CharactersStatement.SRC, scriptCpt.luaScript);
                    parent.AppendChild(hierarchyItemElement);  
                }

                // 递归调用
                if (item.Children != null)
                {
                    SaveData(item.Children, doc, parent);
                }
            }
        }
    }
}
