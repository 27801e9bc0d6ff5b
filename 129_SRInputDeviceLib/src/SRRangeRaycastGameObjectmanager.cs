/*
 * Shared registry of the scene objects that the range and collider raycast methods read. Each
 * collection guards against null and duplicates. The bounds dictionary is paired with a list kept
 * in insertion order, and Add and Remove keep the two in step. As a singleton, its contents
 * persist across users until init clears all five.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SRInputDeviceLib
{
    /// <summary>
    /// The objects the range and collider raycasts look at: objects that became visible, objects with their bounds,
    /// and the colliders inside each controller's trigger (index 1 left, 2 right).
    /// </summary>
    [Autofac.Register(Singleton = true)]
    public class SRRangeRaycastGameObjectmanager : ISRRangeRaycastGameObjectmanager
    {
        /// <summary>
        /// Kept free of duplicates by AddBecameObject.
        /// </summary>
        public List<GameObject> BecameObject { get; } = new List<GameObject>();
        public List<Collider> ListLeftTriggleObject { get; } = new List<Collider>();
        public List<Collider> ListRightTriggleObject { get; } = new List<Collider>();
        public Dictionary<GameObject, Bounds> DicBoundObject { get; } = new Dictionary<GameObject, Bounds>();
        public List<GameObject> ListBoundObject { get; } = new List<GameObject>();

        public void init()
        {
            BecameObject.Clear();
            ListLeftTriggleObject.Clear();
            ListRightTriggleObject.Clear();
            DicBoundObject.Clear();
            ListBoundObject.Clear();
        }

        /// <summary>A renderer's object is kept with the renderer's bounds.</summary>
        public void AddRendererObject(Renderer renderer)
        {
            if (renderer != null)
                AddBoundObject(renderer.gameObject, renderer.bounds);
        }

        /// <summary>
        /// Returns false when the renderer is null or its object was never added.
        /// </summary>
        public bool RemoveRendererObj(Renderer renderer)
        {
            if (renderer == null || !DicBoundObject.ContainsKey(renderer.gameObject))
                return false;
            RemoveBoundObject(renderer.gameObject);
            return true;
        }

        public void AddBecameObject(GameObject obj)
        {
            if (obj != null && !BecameObject.Contains(obj))
                BecameObject.Add(obj);
        }

        /// <summary>
        /// A null or absent object is simply not found by List.Remove, so nothing changes.
        /// </summary>
        public void RemoveBecameObject(GameObject obj)
        {
            BecameObject.Remove(obj);
        }

        /// <summary>
        /// Any index other than SRHandleIndex.Left or Right is ignored.
        /// </summary>
        public void AddTriggleObject(int index, Collider obj)
        {
            var list = TriggleList(index);
            if (list != null && obj != null && !list.Contains(obj))
                list.Add(obj);
        }

        public void RemoveTriggleObject(int index, Collider obj)
        {
            TriggleList(index)?.Remove(obj);
        }

        /// <summary>
        /// Adding a known object replaces its bounds but keeps its first place in ListBoundObject.
        /// </summary>
        public void AddBoundObject(GameObject obj, Bounds bound)
        {
            if (obj == null)
                return;
            if (!DicBoundObject.ContainsKey(obj))
                ListBoundObject.Add(obj);
            DicBoundObject[obj] = bound;
        }

        public void RemoveBoundObject(GameObject obj)
        {
            // The list entry is removed only when the dictionary removal succeeded, so both stay
            // matched.
            if (obj != null && DicBoundObject.Remove(obj))
                ListBoundObject.Remove(obj);
        }

        /// <summary>
        /// Null for any other index, which the callers here treat as nothing to do.
        /// </summary>
        private List<Collider> TriggleList(int index)
        {
            return index == SRHandleIndex.Left ? ListLeftTriggleObject : index == SRHandleIndex.Right ? ListRightTriggleObject : null;
        }
    }
}
