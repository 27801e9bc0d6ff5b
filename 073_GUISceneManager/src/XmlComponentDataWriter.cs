/*
 * Base for component writers: it creates the empty comp element that each subclass fills with
 * attributes.
 */
using System.Xml;
using UnityEngine;

namespace GUISceneManager
{
    abstract class XmlComponentDataWriter
    {
        public XmlElement element;

        public XmlComponentDataWriter(Component obj, XmlDocument doc)
        {
            element = doc.CreateElement("comp");
        }
    }
}
