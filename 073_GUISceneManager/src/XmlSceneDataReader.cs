/*
 * Reads a scene XML document into a RootNode: the first child element gives a scene root its guid,
 * its obj descendants are counted into TotalNodesCount, its info and sequence children become node
 * infos, and XmlSceneNodeDataReader then reads the node tree. Copies get no guid and no infos.
 */
using System.Xml;

namespace GUISceneManager
{
    internal abstract class XmlSceneDataReader
    {
        private RootNode Node;
        public XmlSceneDataReader(RootNode scene)
        {
            Node = scene;
        }
        protected void Read(XmlDocument xmlDoc)
        {
            XmlElement element = xmlDoc.FirstChild as XmlElement;
            XmlSceneNodeDataReader reader;
            if (Node.IsSceneRoot)
            {
                // A copy, or a root element without a guid attribute, gets an empty Guid.
                string guid = "";
                if (element.HasAttribute("guid") && Node.Type != SceneNodeType.Copy3DP)   //不是拷贝
                {
                    guid = element.GetAttribute("guid");
                }
                Node.Guid = guid;
            }
            reader = new XmlSceneNodeDataReader(element, Node, true);
            // The total is counted before the node reader runs.
            Node.TotalNodesCount = GetAllSceneNodeCount(element);
            if (Node.Type != SceneNodeType.Copy3DP)
            {
                ReadInfos(element);
            }
            reader.Read();
        }

        private void ReadInfos(XmlElement xmlElement)
        {
            XmlNodeList csList = xmlElement.ChildNodes;
            foreach (XmlNode item in csList)
            {
                XmlElement cs = item as XmlElement;
                // Both "info" and "sequence" elements are stored the same way as key/content
                // pairs.
                if (cs != null && (cs.Name == "info" || cs.Name == "sequence"))
                {
                    string key = cs.GetAttribute("key");
                    string content = cs.GetAttribute("content");
                    Node.SetInfo(key, content);
                }
            }
        }

        /// <summary>
        /// Counts obj elements at every depth: an obj with two obj children adds 3.
        /// </summary>
        private int GetAllSceneNodeCount(XmlElement xmlElement)
        {
            int count = 0;
            if (xmlElement != null)
            {
                XmlNodeList xmlNodeList = xmlElement.ChildNodes;
                foreach (XmlElement item in xmlNodeList)
                {
                    if (item.Name == "obj")
                    {
                        count++;
                        count += GetAllSceneNodeCount(item);
                    }

                }
            }
            return count;
        }
    }

}
