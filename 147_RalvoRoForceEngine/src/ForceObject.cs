/*
 * Wraps a Unity GameObject as an engine object keyed by ObjectId. It holds a list of physics
 * components that it creates, enables, steps and destroys. Init has to run first: it records the
 * hierarchy path, adds a rigidbody component with the given mass and static flag, caches every
 * child collider, and attaches a ForceObjectHelper so Unity-side destruction reaches the manager.
 * Equality and hashing both use ObjectId alone, so two instances with the same id match in sets
 * and dictionaries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace RalvoRo.ForceEngine
{
    public class ForceObject
    {
        /// <summary>
        /// Gathered with inactive children included, so users must filter by enabled or active
        /// state themselves, as the magnet helper does.
        /// </summary>
        internal Collider[] colliders_on_model;

        internal ForceObjectHelper unityObjectHelper = null;
        private readonly List<BasePhysicsComponent> _listComponent = new List<BasePhysicsComponent>();

        internal ForceObject()
        {
        }

        //暂时保留
        public GameObject UnityObject { get; private set; }
        //暂时保留
        public GameObject EntityGO { get; private set; }
        internal UnityRigidbodyComponent rigidbody { get; private set; }

        public string ObjectId { get; private set; }

        public bool IsEnabled { get; private set; }

        public string Name
        {
            get
            {
                // Unity's overloaded comparison also treats a destroyed GameObject as null, so
                // Name returns "InvalidObject" after destruction too.
                if (UnityObject != null) return UnityObject.name;
                return "InvalidObject";
            }
        }

        public ulong EntityID { get; set; }

        public string Path { get; set; }


        /// <summary>
        /// From the child's transform, get its absolute path
        /// </summary>
        /// <param name="transform"></param>
        /// <returns></returns>
        private string GetGameObjectPath(Transform transform)
        {
            // Example: Wheel under Car under Root gives "Root/Car/Wheel". A root-level object
            // gives just its own name, with no leading slash.
            var path = transform.name;
            while (transform.parent != null)
            {
                transform = transform.parent;
                path = transform.name + "/" + path;
            }
            return path;
        }

        internal void Init(string objId, GameObject unityObject, bool isStatic, float mass, GameObject entityGO)
        {
            UnityObject = unityObject;
            EntityGO = entityGO;

            Path = GetGameObjectPath(unityObject.transform);

            ObjectId = objId;

            // AddComponent returns an existing instance if one is present. Mass and IsStatic are
            // set only after its OnInit has run.
            rigidbody = AddComponent<UnityRigidbodyComponent>();

            rigidbody.Mass = mass;
            rigidbody.IsStatic = isStatic;

            colliders_on_model = UnityObject.GetComponentsInChildren<Collider>(true);

            unityObjectHelper = unityObject.AddComponent<ForceObjectHelper>();//added a helper
            unityObjectHelper.Init(this);
        }
        /// <summary>
        /// Calls OnEnable or OnDisable on every component even when the flag is unchanged.
        /// IsEnabled starts false, so OnFixedUpdate does nothing until SetEnable(true).
        /// </summary>
        public void SetEnable(bool enable)
        {
            IsEnabled = enable;
            foreach (var com in _listComponent)
            {
                if (IsEnabled)
                {
                    com.OnEnable();
                }
                else
                {
                    com.OnDisable();
                }
            }
        }
        /// <summary>
        /// At most one component per type T is kept. OnInit runs before the component joins the
        /// list.
        /// </summary>
        public T AddComponent<T>() where T : BasePhysicsComponent, new()
        {
            var com = GetComponent<T>();
            if (com == null)
            {
                com = new T();
                com.OnInit(this);
                _listComponent.Add(com);
            }
            return com;
        }


        /// <summary>
        /// Returns the first match in insertion order; a subclass instance satisfies a request for
        /// its base type. Returns null if nothing matches.
        /// </summary>
        public T GetComponent<T>() where T : BasePhysicsComponent
        {
            T result = null;
            foreach (var com in _listComponent)
            {
                var temp = com as T;
                if (temp != null)
                {
                    result = temp;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Removes only the helper MonoBehaviour, leaving the GameObject itself in place.
        /// </summary>
        public void OnDestroy()
        {
            foreach (var com in _listComponent)
            {
                com.OnDestroy();
            }
            _listComponent.Clear();

            if (unityObjectHelper != null)
            {
                GameObject.Destroy(unityObjectHelper);
            }
        }

        /// <summary>
        /// Matches by reference. The break right after Remove is required, because continuing a
        /// foreach over a modified List throws. A component not in the list is ignored.
        /// </summary>
        public void RemoveComponent(BasePhysicsComponent com)
        {
            foreach (var compon in _listComponent)
            {
                if (compon == com)
                {
                    compon.OnDestroy();
                    _listComponent.Remove(compon);
                    break;
                }
            }
        }

        public void WakeUp()
        {
            foreach (var com in _listComponent)
            {
                com.WakeUp();
            }
        }
        public override int GetHashCode()
        {
            return ObjectId.GetHashCode();
        }
        public override bool Equals(System.Object obj)
        {
            if (obj == null)
            {
                return false;
            }

            var p = obj as ForceObject;
            // Casting to object forces a plain reference null check, bypassing any overloaded
            // equality.
            if ((object)p == null)
            {
                return false;
            }
            return (ObjectId == p.ObjectId);
        }

        /// <summary>
        /// Components are stepped in the order they were added, each receiving the same dt.
        /// </summary>
        internal void OnFixedUpdate(float dt)
        {
            if (!IsEnabled)
            {
                return;
            }

            foreach (var com in _listComponent)
            {
                com.OnFixedUpdate(dt);
            }
        }
        



        /// <summary>
        /// The path is relative to this object, such as "Arm/Hand"; null comes back when no such
        /// child exists.
        /// </summary>
        internal GameObject GetChildUnityObjectByPath(string child_path)
        {
            Transform child_transform = UnityObject.transform.Find(child_path);
            if (child_transform != null) return child_transform.gameObject;
            return null;
        }

    }
}
