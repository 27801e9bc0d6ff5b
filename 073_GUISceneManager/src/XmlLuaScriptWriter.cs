/*
 * Writes a comp element of type lua whose src holds the binder's luaScript; XmlLuaScriptReader
 * reads it back.
 */
using System.Xml;
using ActionSystemShell;
using UnityEngine;

namespace GUISceneManager
{
    class XmlLuaScriptWriter : XmlComponentDataWriter
    {
        public XmlLuaScriptWriter(AgentScriptBinder luaScript, XmlDocument doc) : base(luaScript,doc)
        {
            element.SetAttribute("type", "lua");
            element.SetAttribute("src", luaScript.luaScript);
        }
    }
}
