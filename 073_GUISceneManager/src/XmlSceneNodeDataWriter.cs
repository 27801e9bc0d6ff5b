/*
 * Serializes a SceneNode and, recursively, its children into nested obj elements. Each element
 * holds the guid and build parameter, a type string from SceneUtil, the name, the active flag, a
 * hang flag, one transform comp and an optional lua comp. XmlSceneNodeDataReader reads back each
 * of these.
 */
using System.Xml;
using UnityEngine;
using ActionSystemShell;
using GUIScene;

namespace GUISceneManager
{
    class XmlSceneNodeDataWriter
    {
        public XmlElement element;

        public XmlSceneNodeDataWriter(SceneNode sceneNode, XmlDocument doc, bool isRoot = false)
        {
            element = doc.CreateElement("obj");
            element.SetAttribute("guid", sceneNode.Guid);
            // For a CustomTypeNode this getter re-derives the parameter from the live object.
            element.SetAttribute("buildParam", sceneNode.BuildParam);
            element.SetAttribute("type", SceneUtil.SceneNodeType2String(sceneNode.Type));
            element.SetAttribute("name", sceneNode.RealObject.name);
            // bool.ToString() gives "True" or "False", the exact text the reader compares against.
            element.SetAttribute("isActive", sceneNode.RealObject.activeSelf.ToString());
            // hang is true only when the direct parent is itself tagged as a scene node; when hang
            // is false, the reader places the object under the scene root first.
            if (sceneNode.RealObject.transform.parent != null && sceneNode.RealObject.transform.parent.GetComponent<SceneNodeTagComponent>() != null)
            {
                element.SetAttribute("hang", "true");
            }
            else
            {
                element.SetAttribute("hang", "false");
            }

            GameObject target = sceneNode.RealObject;
            // RectTransform derives from Transform, so it is tested first, and the else keeps a UI
            // object from getting a second comp.
            if (target.GetComponent<RectTransform>() != null)
            {
                XmlRectTranformWriter rectWriter = new XmlRectTranformWriter(target.GetComponent<RectTransform>(), doc);
                element.AppendChild(rectWriter.element);
            }
            else if (target.GetComponent<Transform>() != null)
            {
                XmlTransformWriter transWriter = new XmlTransformWriter(target.GetComponent<Transform>(), doc);
                element.AppendChild(transWriter.element);
            }

            if (target.GetComponent<AgentScriptBinder>() != null)
            {
                // A Link3DP node's lua binding is written only when that node is the root being
                // saved.
                if (sceneNode.Type != SceneNodeType.Link3DP||isRoot)
                {
                    XmlLuaScriptWriter luaScriptWriter = new XmlLuaScriptWriter(target.GetComponent<AgentScriptBinder>(), doc);
                    element.AppendChild(luaScriptWriter.element);
                }
            }

            // 将子SceneNode的数据组织到xml中
            // 因为有可能存在物体脱离了场景树，但是还挂载着LinkRootComponent
            // 这个逻辑中保存后，reload的时候物体会变回场景树中
            foreach (SceneNode child in sceneNode.Children)
            {
                if (sceneNode.RootSceneNode.IsContainSceneNode(child.Guid))
                {
                    XmlSceneNodeDataWriter sceneNodeWriter = new XmlSceneNodeDataWriter(child, doc);
                    element.AppendChild(sceneNodeWriter.element);
                }
            }
        }
    }
}
