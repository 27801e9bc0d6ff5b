/*
 * On init, and only if the owner has a Unity object, builds a collision event and hands it to the
 * UnityPhysicHelper on that object, which this code expects to be present. It also stores an
 * integer bounce material. Subclasses can supply a different event through MakeCollisionEvent.
 */
using UnityEngine;
using RenlaVia.LinkedFrames;

namespace RenlaVia
{

    public class ForceCollider : MechanicComponent
    {
        /// <summary>
        /// 材料的弹性系数
        /// </summary>
        internal int bounceMaterial;
        internal override void OnInit()
        {
            if (Owner.UnityObject == null)
            {
                return;
            }
            InitUnityPhysic(Owner.UnityObject);
        }

        internal void InitUnityPhysic(GameObject gameObject)
        {
            ICollisionEvent collisionEvent = MakeCollisionEvent();
            UnityPhysicHelper unityPhysicHelper = gameObject.GetComponent<UnityPhysicHelper>();
            unityPhysicHelper.CollisionEvent = collisionEvent;
        }

        internal virtual ICollisionEvent MakeCollisionEvent()
        {
            return new ForceColliderCollisionEvent(Owner);
        }

        internal int GetBounceMaterial()
        {
            return bounceMaterial;
        }

        public void SetBounceMaterial(int bounceMaterial)
        {
            this.bounceMaterial = bounceMaterial;
        }
    }
}
