/*
 * Keeps a cache of actor GameObjects keyed by build parameter and hands out fresh clones of them,
 * plus a static helper that builds and loads a scene node as an actor. ActorPool holds one
 * ActorRef per key: IncreaseActorRef records the first GameObject seen, GetActor clones it, and
 * ReduceActorRef drops the key once no tracked objects remain. ActorRef snapshots the source
 * object's transform and component types and restores that state on every clone.
 */
using System;
using System.Collections.Generic;
using Tomato;
using TransferFramework;
using UnityEngine;

namespace GUISceneManager
{
    /// <summary>
    /// Actor对象池
    /// </summary>
    internal class ActorPool
    {
        private Dictionary<string, ActorRef> dicActorRef = new Dictionary<string, ActorRef>();
        private ActorPool()
        {
        }
        static volatile ActorPool instance = null;
        static readonly object locker = new object();
        /// <summary>
        /// 外部获取
        /// </summary>
        public static ActorPool Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (locker)
                    {
                        if (instance == null)
                        {
                            instance = new ActorPool();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// A miss and a failed clone both return null. A failed clone, which happens when the first
        /// tracked object has been destroyed, also drops the key so later calls miss directly. Each
        /// successful clone is added to the tracked list.
        /// </summary>
        public GameObject GetActor(string buildParam)
        {
            if (ContainActorRef(buildParam))
            {
                var go = dicActorRef[buildParam].GetRefGameOjbect();
                if (go == null)
                {
                    dicActorRef.Remove(buildParam);
                }
                else
                {
                    return go;
                }
            }
            return null;
        }

        public bool ContainActorRef(string key)
        {
            if (key == null)
                return false;

            return dicActorRef.ContainsKey(key);
        }

        /// <summary>
        /// The key is removed when the tracked count reaches zero. For example, after
        /// IncreaseActorRef and two GetActor calls, three objects are tracked, so the third
        /// ReduceActorRef with a tracked object removes the key. An untracked go leaves the count
        /// unchanged.
        /// </summary>
        public void ReduceActorRef(string buildParam, UnityEngine.GameObject go)
        {
            if (buildParam != null)
            {
                if (dicActorRef.ContainsKey(buildParam))
                {
                    var count = dicActorRef[buildParam].RemoveRefGameObject(go);
                    if (count <= 0)
                    {
                        dicActorRef.Remove(buildParam);
                    }
                }
            }
        }

        public void IncreaseActorRef(string buildParam, UnityEngine.GameObject go)
        {
            // Later calls for a key that is already present leave its ActorRef as is, so only the
            // first GameObject becomes the clone source.
            if (!dicActorRef.ContainsKey(buildParam))
            {
                var aRef = new ActorRef(go);
                dicActorRef.Add(buildParam, aRef);
            }
        }
    }

    internal class ActorRef
    {
        /// <summary>
        /// Snapshot of world position, world rotation, local scale and component type names, taken
        /// once from the object the ActorRef was built with.
        /// </summary>
        private struct OriginalProperty
        {
            public Vector3 Position;
            public Quaternion Rotation;
            public Vector3 Scale;
            public List<String> ComponentsName;
        }
        private OriginalProperty originalProperty;
        private List<UnityEngine.GameObject> refGameOjbectRef = new List<UnityEngine.GameObject>();

        public ActorRef(UnityEngine.GameObject go)
        {
            SetProPertyData(go);
            AddRefGameObject(go);
        }

        public GameObject GetRefGameOjbect()
        {
            var obj = RecoverAndCreateGameObject();
            AddRefGameObject(obj);
            return obj;
        }

        public int RemoveRefGameObject(UnityEngine.GameObject go) 
        { 
            if (go != null && refGameOjbectRef.Contains(go))
            {
                refGameOjbectRef.Remove(go);
            }
            return refGameOjbectRef.Count; 
        }

        private int AddRefGameObject(UnityEngine.GameObject go)
        { 
            if (go != null)
            {
                refGameOjbectRef.Add(go);
            }
            return refGameOjbectRef.Count; 
        }

        private void SetProPertyData(UnityEngine.GameObject go)
        {
            originalProperty.Position = go.transform.position;
            originalProperty.Rotation = go.transform.rotation;
            originalProperty.Scale = go.transform.localScale;
            originalProperty.ComponentsName = new List<string>();
            for (int i = 0; i < go.GetComponents<UnityEngine.Component>().Length; i++)
            {
                // The full type name from GetType().ToString() is what RemoveOtherComponents later
                // compares against.
                String componentName = go.GetComponents<UnityEngine.Component>()[i].GetType().ToString();
                originalProperty.ComponentsName.Add(componentName);
            }
        }

        private UnityEngine.GameObject RecoverAndCreateGameObject()
        {
            // Clones always come from index 0, the first tracked object. Unity's == null is true
            // for a destroyed object, which then gives null.
            if (refGameOjbectRef.Count > 0)
            {
                var go = refGameOjbectRef[0];
                if (go == null)
                    return null;
                var obj = UnityEngine.GameObject.Instantiate(go);
                // Clones are reset to the snapshot transform, not to the source object's current
                // one.
                obj.transform.position = originalProperty.Position;
                obj.transform.rotation = originalProperty.Rotation;
                obj.transform.localScale = originalProperty.Scale;
                RemoveOtherComponents(obj);
                return obj;
            }
            else
            {
                Logger.Log("The RefGameObject is null");
                return null;
            }
        }

        /// <summary>
        /// Removes components whose type name was not on the source when the snapshot was taken.
        /// They are collected first and destroyed after the scan, so the component list does not
        /// change while it is being read. A type that was present originally is kept in every copy.
        /// </summary>
        private void RemoveOtherComponents(GameObject go)
        {
            List<UnityEngine.Component> removeComponent = new List<UnityEngine.Component>();
            for (int i = 0; i < go.GetComponents<UnityEngine.Component>().Length; i++)
            {
                String componentName = go.GetComponents<UnityEngine.Component>()[i].GetType().ToString();
                if (originalProperty.ComponentsName.Contains(componentName))
                {
                    continue;
                }
                removeComponent.Add(go.GetComponents<UnityEngine.Component>()[i]);
            }
            foreach (var component in removeComponent)
            {
                UnityEngine.Object.DestroyImmediate(component);
            }
        }
    }

    /// <summary>
    /// 对外提供独立裸体下载管理类，不与此链路中的其他模块耦合
    /// </summary>
    public static class ActorCreator
    {
        public static void DownloadAsset(string buildParam, SceneNodeType type, DownloadAssetFinished downloadFinished = null, DownloadAssetProgressUpdated progressUpdated = null)
        {
        }

        /// <summary>
        /// 创建场景节点并加载Actor
        /// </summary>
        public static void CreateActor(string buildParam, SceneNodeType type, ActorCreated actorCreated, ActorCreateProgress progressUpdated)
        {

            SceneNode ActorNode = SceneNodeFactory.CreateSceneNode(type);

            ActorNode.Load(buildParam, LoadMode.Default, (SceneNode self, bool isSuccess) =>
            {
                actorCreated?.Invoke(self.RealObject, isSuccess);
            }, (SceneNode self) =>
            {
                progressUpdated?.Invoke(self.Progress);
            }, null);
        }
    }
}
