/*
 * Builds an XML document from a scene node through the base writer, as a root or as a subtree per
 * IsRoot, and saves it to fileName during construction.
 */
using System.Xml;
using UnityEngine;
using ActionSystemShell;
using CustomTypeInterface;
using AgentSystem;

namespace SceneMgr
{
    internal class XmlFileWriter: XmlSceneDataWriter
    {
        public XmlFileWriter(SceneNode scene, string fileName, bool IsRoot = true) : base(scene)
        {
            XmlDocument xmlDoc = new XmlDocument();
            Write(xmlDoc, IsRoot);
            xmlDoc.Save(fileName);
        }
    }
}
