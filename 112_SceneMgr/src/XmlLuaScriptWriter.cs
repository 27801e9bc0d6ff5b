/*
 * Writes a Lua script binder as a comp element of type lua, storing the binder's luaScript value
 * as src, which the reader takes back from src.
 */
using System.Xml;

namespace SceneMgr
{
    /// <summary>
    /// Lua脚本数据写入
    /// </summary>
    class XmlLuaScriptWriter : XmlComponentDataWriter
    {
        /// <summary>
        /// 实例化
        /// </summary>
        /// <param name="luaScript">场景对象lua脚本组件</param>
        /// <param name="doc">xml文档</param>
        public XmlLuaScriptWriter(ActionSystemShell.AgentScriptBinder luaScript, XmlDocument doc)
            : base(luaScript, doc)
        {
            element.SetAttribute("type", "lua");
            element.SetAttribute("src", luaScript.luaScript);
        }
    }
}
