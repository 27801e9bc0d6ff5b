using System.Xml;
using UnityEngine;

namespace SceneMgr
{
    /// <summary>
    /// 构件数据写入
    /// </summary>
    abstract class XmlComponentDataWriter
    {
        /// <summary>
        /// Each subclass adds its "type" and data attributes to this "comp" element; the caller
        /// appends it.
        /// </summary>
        public XmlElement element; //xml元素

        /// <summary>
        /// 实例化
        /// </summary>
        /// <param name="obj">场景对象</param>
        /// <param name="doc">xml文档</param>
        public XmlComponentDataWriter(Component obj, XmlDocument doc)
        {
            //创建构件节点元素
            element = doc.CreateElement("comp");
        }
    }
}
