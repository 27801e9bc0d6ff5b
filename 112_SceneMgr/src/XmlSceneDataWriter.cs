/*
 * Base for writing a scene node tree into an XmlDocument. Write builds the stored node's obj
 * element through XmlSceneNodeDataWriter, which recurses into the children, and appends it as the
 * document element. For a root write it first adds one info element per RootNode info entry, the
 * key and content pairs that SceneFactory.ReadInfos reads back.
 */
using System.Xml;

namespace SceneMgr
{
    /// <summary>
    /// 场景数据写入
    /// </summary>
    abstract class XmlSceneDataWriter
    {
        private SceneNode Node; //场景节点

        /// <summary>
        /// 实例化
        /// </summary>
        /// <param name="scene">场景</param>
        public XmlSceneDataWriter(SceneNode scene)
        {
            Node = scene;
        }

        /// <summary>
        /// 节点数据写入
        /// </summary>
        /// <param name="doc">XML文件</param>
        protected void Write(XmlDocument doc, bool IsRoot = true)
        {
            //场景节点数据写入
            XmlSceneNodeDataWriter child = new XmlSceneNodeDataWriter(Node, doc, true);
            if (IsRoot)
            {
                SaveInfo(Node, doc, child.element);
            }
            // An XmlDocument accepts only one document element, so Write suits a single call per
            // document.
            doc.AppendChild(child.element);
        }

        /// <summary>
        /// 保存信息块
        /// </summary>
        /// <param name="Node"></param>
        /// <param name="doc"></param>
        /// <param name="element"></param>
        private void SaveInfo(SceneNode Node, XmlDocument doc, XmlElement element)
        {
            var infos = (Node as RootNode).Infos;
            foreach (var info in infos)
            {
                XmlElement infoElement = doc.CreateElement("info");
                infoElement.SetAttribute("key", info.Key);
                infoElement.SetAttribute("content", info.Value);
                element.AppendChild(infoElement);
            }
        }
    }
}
