/*
 * Extends the node descriptor for a scene's root. It lists and looks up the scene's nodes through
 * the root node, and relays node-level events as scene-level events that carry descriptors. When
 * the root reports a node created, this descriptor hooks that node's load, progress and child
 * events. When the root reports a deletion, it unhooks them and announces the deletion three
 * times: by guid, by descriptor, and through SceneManager. Each query resolves the root through
 * the base class's weak reference and falls back to an empty result when no node is returned.
 */
using System.Collections.Generic;

namespace GUISceneManager
{
    public class SceneDescriptor : SceneNodeDescriptor
    {
        /// <summary>
        /// Builds a new list on every read, so edits to it do not reach the scene. The list is
        /// empty when the root cannot be resolved.
        /// </summary>
        public List<SceneNodeDescriptor> SceneNodes
        {
            get
            {
                List<SceneNodeDescriptor> ret = new List<SceneNodeDescriptor>();
                SceneNode node = SceneUtil.GetSceneNode(sceneNode);
                if (node != null)
                {
                    List<SceneNode> sceneNodes = (node as RootNode).SceneNodes;
                    for (int i = 0; i < sceneNodes.Count; i++)
                    {
                        ret.Add(SceneUtil.SceneNode2Descriptor(sceneNodes[i]));
                    }
                }
                return ret;
            }
        }

        /// <summary>
        /// Returns an empty string rather than null when the root cannot be resolved.
        /// </summary>
        public string GetInfo(string key)
        {
            SceneNode scene = SceneUtil.GetSceneNode(sceneNode);
            if (scene != null)
            {
                return (scene as RootNode).GetInfo(key);
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Null when the root cannot be resolved; otherwise the descriptor SceneNode2Descriptor
        /// makes of the root's lookup result.
        /// </summary>
        public SceneNodeDescriptor GetSceneNode(string guid)
        {
            SceneNode scene = SceneUtil.GetSceneNode(sceneNode);
            if (scene != null)
            {
                RootNode scRoot = scene as RootNode;
                return SceneUtil.SceneNode2Descriptor(scRoot.GetSceneNode(guid));
            }
            return null;
        }

        /// <summary>
        /// Always returns a list, empty when the root cannot be resolved. Each read builds a new
        /// list.
        /// </summary>
        public List<SceneNodeDescriptor> GetSceneNodeByType(SceneNodeType type)
        {
            SceneNode scene = SceneUtil.GetSceneNode(sceneNode);
            List<SceneNodeDescriptor> ret = new List<SceneNodeDescriptor>();
            if (scene != null)
            {
                RootNode scRoot = scene as RootNode;
                List<SceneNode> nodes = scRoot.GetSceneNodeByType(type);
                for (int i = 0; i < nodes.Count; i++)
                {
                    ret.Add(SceneUtil.SceneNode2Descriptor(nodes[i]));
                }
            }
            return ret;
        }

        private SceneNodeCreateEvent SceneNodeCreateHandler;
        public event SceneNodeCreateEvent SceneNodeCreateEvent
        {
            add { SceneNodeCreateHandler += value; }
            remove { SceneNodeCreateHandler -= value; }
        }

        private SceneNodeDeleteEvent SceneNodeDeleteHandler;
        [System.Obsolete("此事件已更新为SceneNodeBeginDeleteEvent，触发时机为删除前")]
        public event SceneNodeDeleteEvent SceneNodeDeleteEvent
        {
            add { SceneNodeDeleteHandler += value; }
            remove { SceneNodeDeleteHandler -= value; }
        }

        private SceneNodeBeginDeleteEvent SceneNodeBeginDeleteHandler;
        public event SceneNodeBeginDeleteEvent SceneNodeBeginDeleteEvent
        {
            add { SceneNodeBeginDeleteHandler += value; }
            remove { SceneNodeBeginDeleteHandler -= value; }
        }

        private SceneNodeLoadSaveEvent SceneNodeLoadFinishedHandler;
        public event SceneNodeLoadSaveEvent SceneNodeLoadFinishedEvent
        {
            add { SceneNodeLoadFinishedHandler += value; }
            remove { SceneNodeLoadFinishedHandler -= value; }
        }

        private SceneNodeProgressEvent SceneNodeProgressUpdatedHandler;
        public event SceneNodeProgressEvent SceneNodeProgressUpdatedEvent
        {
            add { SceneNodeProgressUpdatedHandler += value; }
            remove { SceneNodeProgressUpdatedHandler -= value; }
        }

        private ChildEvent ChildMountedHandler;
        public event ChildEvent ChildMountedEvent
        {
            add { ChildMountedHandler += value; }
            remove { ChildMountedHandler -= value; }
        }

        private ChildEvent ChildRemovedHandler;
        public event ChildEvent ChildRemovedEvent
        {
            add { ChildRemovedHandler += value; }
            remove { ChildRemovedHandler -= value; }
        }

        internal SceneDescriptor(RootNode sceneNode) : base(sceneNode)
        {
            // The only place IsScene is set to true. Subscribing to the root's events makes the
            // root hold a reference to this descriptor through the delegates.
            IsScene = true;
            sceneNode.SceneNodeCreateEvent += OnCreateSceneNode;
            sceneNode.SceneNodeDeleteEvent += OnDeleteSceneNode;
        }

        /// <summary>
        /// The node's events are hooked before SceneNodeCreateEvent fires, so anything the node
        /// raises from then on reaches this descriptor's subscribers.
        /// </summary>
        private void OnCreateSceneNode(SceneNode sceneNode)
        {
            sceneNode.InternalLoadFinished += OnSceneNodeLoadFinished;
            sceneNode.ProgressUpdated += OnSceneNodeProgressUpdated;
            sceneNode.ChildMountedEvent += OnSceneNodeChildMounted;
            sceneNode.ChildRemovedEvent += OnSceneNodeChildRemoved;
            if (SceneNodeCreateHandler != null)
            {
                SceneNodeCreateHandler(SceneUtil.SceneNode2Descriptor(sceneNode));
            }
        }

        /// <summary>
        /// The node's handlers are detached first. Then the obsolete guid-only event fires, then
        /// SceneNodeBeginDeleteEvent with a descriptor, and last
        /// SceneManager.Instance.SendDeleteSceneNodeEvent with that same descriptor.
        /// </summary>
        private void OnDeleteSceneNode(SceneNode sceneNode)
        {
            sceneNode.InternalLoadFinished -= OnSceneNodeLoadFinished;
            sceneNode.ProgressUpdated -= OnSceneNodeProgressUpdated;
            sceneNode.ChildMountedEvent -= OnSceneNodeChildMounted;
            sceneNode.ChildRemovedEvent -= OnSceneNodeChildRemoved;
            if (SceneNodeDeleteHandler != null)
            {
                SceneNodeDeleteHandler(sceneNode.Guid);
            }
            SceneNodeDescriptor sceneNodeDes = SceneUtil.SceneNode2Descriptor(sceneNode);
            if (SceneNodeBeginDeleteHandler != null)
            {
                SceneNodeBeginDeleteHandler(sceneNodeDes);
            }
            SceneManager.Instance.SendDeleteSceneNodeEvent(sceneNodeDes);
        }

        /// <summary>
        /// The four forwarders differ only in signature. Each converts nodes to descriptors and
        /// does nothing when there are no subscribers.
        /// </summary>
        private void OnSceneNodeLoadFinished(SceneNode sceneNode, bool isSuccess)
        {
            if (SceneNodeLoadFinishedHandler != null)
            {
                SceneNodeLoadFinishedHandler(SceneUtil.SceneNode2Descriptor(sceneNode), isSuccess);
            }
        }

        private void OnSceneNodeProgressUpdated(SceneNode sceneNode)
        {
            if (SceneNodeProgressUpdatedHandler != null)
            {
                SceneNodeProgressUpdatedHandler(SceneUtil.SceneNode2Descriptor(sceneNode));
            }
        }

        private void OnSceneNodeChildMounted(SceneNode parent, SceneNode child)
        {
            if (ChildMountedHandler != null)
            {
                ChildMountedHandler(SceneUtil.SceneNode2Descriptor(parent), SceneUtil.SceneNode2Descriptor(child));
            }
        }

        private void OnSceneNodeChildRemoved(SceneNode parent, SceneNode child)
        {
            if (ChildRemovedHandler != null)
            {
                ChildRemovedHandler(SceneUtil.SceneNode2Descriptor(parent), SceneUtil.SceneNode2Descriptor(child));
            }
        }
    }
}
