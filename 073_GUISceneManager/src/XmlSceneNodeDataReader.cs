/*
 * Rebuilds a scene subtree from the obj elements written by XmlSceneNodeDataWriter. The
 * constructor creates the node, or reuses the scene for the root, and Read loads it.
 * onSelfLoadFinished then applies the node's active flag and comp elements and recurses into its
 * child obj elements; each child reader is placed in the hierarchy before it is read. GUI and
 * Link3DP nodes wait for XmlReadFinished before that step, other types run it right after Load,
 * and Copy3DP nodes are not loaded at all.
 */
using GUIScene;
using System.Xml;
using UnityEngine;

namespace GUISceneManager
{
    class XmlSceneNodeDataReader
    {
        private XmlElement element;
        private RootNode scene;
        private bool isRoot = false;
        private Vector3 position;
        private Quaternion rotation;
        private Vector3 scale;

        /// <summary>
        /// The node this element describes; it is the scene itself when isRoot is true.
        /// </summary>
        public SceneNode Node;

        public XmlSceneNodeDataReader(XmlElement element, RootNode scene, bool isRoot = false)
        {
            this.element = element;
            this.scene = scene;
            this.isRoot = isRoot;
            SceneNodeType type = SceneNodeType.Unknown;
            if (this.element.HasAttribute("type"))
            {
                type = SceneUtil.String2SceneNodeType(this.element.GetAttribute("type"));
            }
            if (this.isRoot)
            {
                Node = this.scene;
            }
            else
            {
                string guid = "";
                // In a Copy3DP scene the saved guid is not passed, and CreateSceneNode gets an
                // empty string.
                if(this.element.HasAttribute("guid")&&scene.Type!=SceneNodeType.Copy3DP)
                {
                    guid = this.element.GetAttribute("guid");
                }
                Node = this.scene.CreateSceneNode(type, guid);
            }
        }

        public void Read()
        {
            if (isRoot)
            {
                // The root is already built, so its elements are applied at once.
                onSelfLoadFinished(Node, true);
            }
            else
            {
                string buildParam = "";
                if (element.HasAttribute("buildParam"))
                {
                    buildParam = element.GetAttribute("buildParam");
                }
                if (Node.Type != SceneNodeType.GUI && Node.Type != SceneNodeType.Link3DP && Node.Type != SceneNodeType.Copy3DP)//对于GUI、_3DPPT类型来讲会生成RootSceneNode，并有自己的保存方式
                {
                    // These types are applied right after Load returns, and onSelfLoadFinished
                    // proceeds only if RealObject is set by then.
                    Node.Load(buildParam, scene.mode);
                    onSelfLoadFinished(Node, true);
                }
                else if (Node.Type != SceneNodeType.Copy3DP)
                {
                    // Subscribing before Load catches a finish event raised during Load itself.
                    Node.XmlReadFinished += onSelfLoadFinished;
                    Node.Load(buildParam, scene.mode);
                }
                else
                {
                    // A Copy3DP node only keeps its build parameter and is not loaded here.
                    Node.BuildParam = buildParam;
                    onSelfLoadFinished(Node, true);
                    Node.IsSuccess = true;
                }
            }
        }

        private void onSelfLoadFinished(SceneNode self, bool isSuccess)
        {
            // Removing a handler that was never added does nothing, so this line serves both the
            // event path and the direct calls.
            Node.XmlReadFinished -= onSelfLoadFinished;

            if(Node.RealObject == null)
            { return; }

            if (element.HasAttribute("isActive"))
            {
                // Matches bool.ToString() as the node writer stores it; any other value, "true"
                // included, deactivates the object.
                if (element.GetAttribute("isActive") == "True")
                {
                    Node.RealObject.SetActive(true);
                }
                else
                {
                    Node.RealObject.SetActive(false);
                }
            }

            foreach (XmlElement child in element.ChildNodes)
            {
                if (child.Name == "comp")
                {
                    // The scene root is moved to the origin while a comp is read. The world values
                    // in the comp are thus applied as if the scene sat at the origin, and
                    // restoring the root then carries the objects under it along.
                    position = scene.RealObject.transform.position;
                    rotation = scene.RealObject.transform.rotation;
                    scene.RealObject.transform.position = Vector3.zero;
                    scene.RealObject.transform.rotation = Quaternion.identity;
                    switch (child.GetAttribute("type"))
                    {
                        case "transform":
                            // The root's own transform is left as it is.
                            if (!isRoot)
                                new XmlTransformReader(child, self.RealObject);
                            break;
                        case "lua":
                            // Lua bindings are not restored inside a Copy3DP scene.
                            if (scene.Type != SceneNodeType.Copy3DP)
                                new XmlLuaScriptReader(child, self.RealObject);
                            break;
                        case "recttransform":
                            new XmlRectTransformReader(child, self.RealObject);
                            break;
                        default:
                            break;
                    }
                    scene.RealObject.transform.position = position;
                    scene.RealObject.transform.rotation = rotation;
                }
                else if(child.Name =="obj")
                {
                    XmlSceneNodeDataReader reader = new XmlSceneNodeDataReader(child, scene, false);
                    string hang = "";
                    if (child.HasAttribute("hang"))
                    {
                        hang = child.GetAttribute("hang");
                    }
                    SceneNodeType type = SceneNodeType.Unknown;
                    if(child.HasAttribute("type"))
                    {
                        type = SceneUtil.String2SceneNodeType(child.GetAttribute("type"));
                        if(type==SceneNodeType.Link3DP)
                        {
                            // A Link3DP child's transform is applied here, before the child is
                            // placed and read.
                            foreach (XmlElement grandChild in child.ChildNodes)
                            {
                                if (grandChild.Name == "comp")
                                {
                                    switch (grandChild.GetAttribute("type"))
                                    {
                                        case "transform":
                                            new XmlTransformReader(grandChild, reader.Node.RealObject);
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            }
                        }
                    }

                    // A missing or "true" hang puts the child under this node. Any other value
                    // first puts it under the scene root, then passes this node's object in a
                    // second call with a trailing false.
                    if (hang == "true"||string.IsNullOrEmpty(hang))
                    {
                        scene.SetHierarchy(Node.RealObject, reader.Node, true);
                    }
                    else
                    {
                        scene.SetHierarchy(scene.RealObject, reader.Node, true);
                        scene.SetHierarchy(Node.RealObject,reader.Node,true,false);
                    }

                    // The child is read only after it is placed, so its own comps and descendants
                    // act on an object already in the hierarchy.
                    reader.Read();
                }
            }
        }
    }
}
