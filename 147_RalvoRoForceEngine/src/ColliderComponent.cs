using System;

namespace RalvoRo.ForceEngine
{
    /// <summary>
    /// Collider settings addressed by a path string. The docs root the path at
    /// forceObject.transform, so the same path may resolve differently on different owners.
    /// </summary>
    public abstract class ColliderComponent : BasePhysicsComponent
    {
        /// <summary>
        /// Set friction material type of collider
        /// </summary>
        /// <param name="colliderPath">Collider path (root path: forceObject.transform)</param>
        /// <param name="materialType">Material type</param>
        /// <returns></returns>
        public abstract bool SetFrictionMaterialType(string colliderPath, FrictionMaterialType materialType);
        /// <summary>
        /// Set bounce material type of collider
        /// </summary>
        /// <param name="colliderPath">Collider path (root path: forceObject.transform)</param>
        /// <param name="materialType">Material type</param>
        /// <returns></returns>
        public abstract bool SetBounceMaterialType(string colliderPath, BounceMaterialType materialType);

        /// <summary>
        /// Set IsTrigger value of collider
        /// </summary>
        /// <param name="colliderPath">Collider path</param>
        /// <param name="isTrigger">Is trigger</param>
        /// <returns></returns>
        public abstract bool SetColliderIsTrigger(string colliderPath, bool isTrigger);

        /// <summary>
        /// Set collider enable or not, and it's able to set collider enable recursively.
        /// </summary>
        /// <param name="colliderPath">Collider path</param>
        /// <param name="enable">Enable</param>
        /// <param name="recursive">Whether to recursively setting collider enable</param>
        /// <returns></returns>
        public abstract bool SetColliderEnable(string colliderPath, bool enable, bool recursive = false);

        /// <summary>
        /// Set collider Bounciness
        /// </summary>
        /// <param name="colliderPath">Collider path</param>
        /// <param name="bounciness">Bounciness</param>
        /// <returns></returns>
        public abstract bool SetColliderBounciness(string colliderPath, float bounciness);

        /// <summary>
        /// Set collider friction value
        /// </summary>
        /// <param name="colliderPath">Collider path</param>
        /// <param name="dynamic_friction">Dynamic friction value</param>
        /// <param name="static_friction">Static friction value</param>
        /// <param name="materialType">Friction material type</param>
        /// <returns></returns>
        public abstract bool SetColliderFriction(string colliderPath, float dynamic_friction, float static_friction, FrictionMaterialType materialType);

        /// <summary>
        /// Use unity physic material or VLab physic material
        /// </summary>
        public abstract bool UseUnityPhysicMaterial
        {
            get;
            set;
        }

        /// <summary>
        /// Works per collider path, while UseUnityPhysicMaterial above is a single switch for the
        /// whole component.
        /// </summary>
        public abstract void EnableUnityFriction(string colliderPath, bool isEnableUnityFriction);

        /// <summary>
        /// The callback receives an int and a Vector3. The implementation decides when it is
        /// raised.
        /// </summary>
        public abstract void RegisterFrictionCallBack(Action<int, UnityEngine.Vector3> callback);
    }
}
