/*
 * Writes the whole scene, as a root, into a caller-given XmlDocument; a null document writes
 * nothing.
 */
using System.Xml;

namespace SceneMgr
{
    internal class XmlMemoryWriter: XmlSceneDataWriter
    {
        public XmlMemoryWriter(SceneNode scene, XmlDocument xmlDoc):base(scene)
        {
            if (xmlDoc != null)
            {
                Write(xmlDoc, true);
            }
        }
    }
}
