/*
 * Gives callers a handle to a scene node that holds it only through a WeakReference, so the handle
 * itself does not keep the node alive. Every property resolves the node again through
 * SceneUtil.GetSceneNode. When that returns null, the property gives a fixed fallback: null, an
 * empty string, LoadMode.Default, false, 0 or SceneNodeType.Unknown. Finding the owning Scene
 * means walking up RootSceneNode links and then searching SceneManager's packages. Equality and
 * hashing both follow the resolved node.
 */
using System;
using UnityEngine;
using ResTransfer;

namespace GUISceneManager
{
    public class SceneNodeDescriptor
    {
        public string Guid { get {
                SceneNode node = SceneUtil.GetSceneNode(sceneNode);
                if (node != null)
                {
                    return node.Guid;
                }
                return null;
            } }

        public string BuildParam {
            get
            {
                SceneNode node = SceneUtil.GetSceneNode(sceneNode);
                if (node != null)
                {
                    return node.BuildParam;
                }
                else
                {
                    return "";
                }
            }
        }

        public LoadMode Mode {
            get {
                SceneNode node = SceneUtil.GetSceneNode(sceneNode);
                if (node != null)
                {
                    return SceneUtil.GetSceneNode(sceneNode).mode;
                }
                else
                {
                    return LoadMode.Default;
                }
            }
        }

        public GameObject RealObject {
            get
            {
                SceneNode node = SceneUtil.GetSceneNode(sceneNode);
                if (node != null)
                {
                    return SceneUtil.GetSceneNode(sceneNode).RealObject;
                }
                else
                {
                    return null;
                }
            }
        }

       
        public bool IsLoading {
            get
            {
                SceneNode node = SceneUtil.GetSceneNode(sceneNode);
                if (node != null)
                {
                    return SceneUtil.GetSceneNode(sceneNode).IsLoading;
                }
                else
                {
                    return false;
                }
            }
        }

        public float Progress
        {
            get
            {
                SceneNode node = SceneUtil.GetSceneNode(sceneNode);
                if (node != null)
                {
                    return SceneUtil.GetSceneNode(sceneNode).Progress;
                }
                else
                {
                    return 0.0f;
                }
            }
        }

        public SceneNodeType Type { get {
                SceneNode node = SceneUtil.GetSceneNode(sceneNode);
                if (node != null)
                {
                    return node.Type;
                }
                else
                {
                    return SceneNodeType.Unknown;
                }
            } }

        /// <summary>
        /// Set to true only by the SceneDescriptor constructor; plain node descriptors leave it
        /// false.
        /// </summary>
        public bool IsScene { get; protected set; }

        /// <summary>
        /// Requires a parent, so the scene root's own descriptor returns null here. For other nodes
        /// it returns the descriptor of node.RootSceneNode, which may itself be a root without
        /// IsSceneRoot set, as the loop in Scene shows.
        /// </summary>
        public SceneDescriptor SceneRoot {
            get
            {
                SceneNode node = SceneUtil.GetSceneNode(sceneNode);
                if (node != null && node.Parent != null)
                {
                    return SceneUtil.SceneNode2Descriptor(node.RootSceneNode) as SceneDescriptor;
                }
                return null;
            }
        }

        /// <summary>
        /// Climbs RootSceneNode links until it reaches one with IsSceneRoot set, then scans every
        /// package's Scenes for the Scene whose RootSceneNode is that node. Each read of
        /// ScenePackage.Scenes copies the dictionary values, so one lookup costs a list copy per
        /// package plus a linear scan. Returns null for parentless nodes or when no package holds
        /// the scene.
        /// </summary>
        public Scene Scene
        {
            get
            {
                SceneNode node = SceneUtil.GetSceneNode(sceneNode);
                if (node != null && node.Parent != null)
                {
                    RootNode rootNode = node.RootSceneNode;
                    while (!rootNode.IsSceneRoot)
                    {
                        rootNode = rootNode.RootSceneNode;
                    }

                    var packages = SceneManager.Instance.PackageInsts;
                    for (int j = 0; j < packages.Count; j++)
                    {
                        var scenes = packages[j].Scenes;
                        for (int i = 0; i < scenes.Count; i++)
                        {
                            if (scenes[i].RootSceneNode == rootNode)
                            {
                                return scenes[i];
                            }
                        }
                    }
                }
                return null;
            }
        }

        public SceneNodeDescriptor Parent
        {
            get
            {
                SceneNode node = SceneUtil.GetSceneNode(sceneNode);
                if (node != null && node.Parent != null)
                    return SceneUtil.SceneNode2Descriptor(node.Parent);
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns null rather than an empty list when the node cannot be resolved, unlike the list
        /// queries in SceneDescriptor.
        /// </summary>
        public System.Collections.Generic.List<SceneNodeDescriptor> Children
        {
            get
            {
                SceneNode node = SceneUtil.GetSceneNode(sceneNode);
                if (node != null)
                {
                    System.Collections.Generic.List<SceneNodeDescriptor> ret = new System.Collections.Generic.List<SceneNodeDescriptor>();
                    System.Collections.Generic.List<SceneNode> nodes = node.Children;
                    for (int i = 0; i < nodes.Count; i++)
                    {
                        ret.Add(SceneUtil.SceneNode2Descriptor(nodes[i]));
                    }
                    return ret;
                }
                else
                {
                    return null;
                }
            }
        }

        internal SceneNode SceneNode { get { return SceneUtil.GetSceneNode(sceneNode); } }

        /// <summary>
        /// Compares the resolved nodes by reference, so two descriptors created separately for one
        /// node are equal. Two descriptors that both resolve to null are also equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is SceneNodeDescriptor)
            {
                SceneNodeDescriptor nodeDesc = obj as SceneNodeDescriptor;
                if (SceneUtil.GetSceneNode(nodeDesc.sceneNode)
                    == SceneUtil.GetSceneNode(sceneNode))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Consistent with Equals: equal descriptors resolve to the same node and therefore the
        /// same Guid.
        /// </summary>
        public override int GetHashCode()
        {
            // Hashes the Guid, which is null once the node is collected; such descriptors then
            // hash to zero.
            string guid = Guid;
            return guid != null ? guid.GetHashCode() : 0;
        }

        /// <summary>
        /// Protected so that SceneDescriptor can resolve its root through SceneUtil.GetSceneNode in
        /// the same way.
        /// </summary>
        protected WeakReference sceneNode = null;
        internal SceneNodeDescriptor(SceneNode sceneNode)
        {
            this.sceneNode = new WeakReference(sceneNode);
        }
    }
}
