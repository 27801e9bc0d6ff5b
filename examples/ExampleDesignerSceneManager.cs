/*
 * Keeps a map from GUID strings to GameObjects that acts as the scene-node registry behind
 * ISceneManager. Nodes enter through Add, either directly or through CreateSceneNode after
 * Control.Create. They leave through RemoveSceneNode, which destroys the object and then raises
 * SceneNodeDeleteEvent with its GUID. SetHierarchy reparents and raises HierarchyChangedEvent, as
 * HierarchyChanged does alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Common;
using Common._3dpControl;
using UnityEngine;

namespace Examples
{
    /// <summary>
    /// The designer shell's scene nodes, which containers (025, 105, 134) record and link their children by: each control
    /// the shell mounts (or makes through CreateSceneNode, buildParam its factory key) gets a GUID; parenting goes through SetHierarchy.
    /// </summary>
    [Register(Singleton = true)]
    internal class DesignerSceneManager : ISceneManager
    {
        /// <summary>
        /// Lookups by GUID are direct; lookups by object scan every entry.
        /// </summary>
        private readonly Dictionary<string, GameObject> _nodes = new Dictionary<string, GameObject>();

        public event SceneNodeDeletedEventHandle SceneNodeDeleteEvent;

        public event HierarchyChangedEventHandle HierarchyChangedEvent;

        public Camera EditorCamera { get; set; }

        public string CreateSceneNode(string buildParam, Action<GameObject, string> createFinished)
        {
            var go = Control.Create(buildParam).gameObject;
            var guid = Add(go);
            createFinished?.Invoke(go, guid);
            return guid;
        }

        /// <summary>Makes the object a scene node: a new GUID for it.</summary>
        internal string Add(GameObject gameObject)
        {
            var guid = Guid.NewGuid().ToString();
            _nodes[guid] = gameObject;
            return guid;
        }

        public GameObject FindSceneNode(GameObject parent, string childGuid)
        {
            GameObject go;
            // A null GUID, an unknown GUID or a destroyed object all give null, since Unity's ==
            // treats destroyed objects as null.
            return childGuid != null && _nodes.TryGetValue(childGuid, out go) && go != null ? go : null;
        }

        public string GetGuid(GameObject gameObject)
        {
            // This is a linear scan. An object registered under several GUIDs returns whichever
            // entry the enumeration meets first, and an unknown object gives null.
            return _nodes.Where(n => n.Value == gameObject).Select(n => n.Key).FirstOrDefault();
        }

        public void SetGameObjectOrder(GameObject go, int index)
        {
            go.transform.SetSiblingIndex(index);
        }

        public Camera FindCamera(string guid)
        {
            var go = FindSceneNode(null, guid);
            return go != null ? go.GetComponent<Camera>() : null;
        }

        public void RemoveSceneNode(GameObject gameObject)
        {
            var guid = GetGuid(gameObject);
            // Objects that were never registered are left alone, with no destroy and no event.
            if (guid == null) return;
            _nodes.Remove(guid);
            UnityEngine.Object.Destroy(gameObject);
            SceneNodeDeleteEvent?.Invoke(guid);
        }

        public bool IsBelongToNested3dp(GameObject gameObject)
        {
            // The search starts at the parent, so the object's own Control does not count.
            // Inactive ancestors are included.
            return gameObject.transform.parent != null && gameObject.transform.parent.GetComponentsInParent<Control>(true).Any(c => c.Is3dpControl);
        }

        public void SetHierarchy(GameObject parent, GameObject child, bool worldPositionStays = true)
        {
            child.transform.SetParent(parent != null ? parent.transform : null, worldPositionStays);
            HierarchyChanged(parent, child);
        }

        public void HierarchyChanged(GameObject parent, GameObject child)
        {
            // The event takes the child first and the parent second, the reverse of this method's
            // arguments.
            HierarchyChangedEvent?.Invoke(child, parent);
        }
    }
}
