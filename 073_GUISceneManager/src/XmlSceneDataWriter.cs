/*
 * Writes a whole scene into an XmlDocument. The root node goes through XmlSceneNodeDataWriter as a
 * root, its Infos are appended as info elements, and the result becomes the document element.
 */
using System.Xml;

namespace GUISceneManager
{
    abstract class XmlSceneDataWriter
    {
        private RootNode Node;
        public XmlSceneDataWriter(RootNode scene)
        {
            Node = scene;
        }

        protected void Write(XmlDocument doc)
        {
            //场景是一种特殊的SceneNode
            XmlSceneNodeDataWriter sceneNodeWriter = new XmlSceneNodeDataWriter(Node, doc, true);
            SaveInfo(Node, doc, sceneNodeWriter.element);
            // A document holds one root element, so appending a second one to the same doc throws.
            doc.AppendChild(sceneNodeWriter.element);
        }

        private void SaveInfo(RootNode node, XmlDocument doc, XmlElement element)
        {
            foreach (var pair in node.Infos)
            {
                XmlElement infoElement = doc.CreateElement("info");
                infoElement.SetAttribute("key", pair.Key);
                infoElement.SetAttribute("content", pair.Value);
                element.AppendChild(infoElement);
            }
        }
    }
}
