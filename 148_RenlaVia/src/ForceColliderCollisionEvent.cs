using System;
using UnityEngine;
using RenlaVia.Utils;

namespace RenlaVia
{
    /// <summary>
    /// Turns Unity collision callbacks into engine contacts for an owner that moves under
    /// ForceMotion. On enter it filters out self hits and cases where nothing is moving, averages
    /// the contact normals, registers the contact with the engine, and tells a HaiMian on the other
    /// object. On exit it unlinks both objects from each other and takes the owner off that
    /// HaiMian's list.
    /// </summary>
    internal class ForceColliderCollisionEvent : ICollisionEvent
    {
        private MechanicObject Owner;
        private ForceMotion _forceMotion;

        internal ForceColliderCollisionEvent(MechanicObject owner)
        {
            Owner = owner;
            // ForceMotion is looked up once, at construction. An owner that gains ForceMotion
            // later still has its enter events ignored.
            _forceMotion = Owner.GetComponent<ForceMotion>();
        }

        public void OnCollisionEnter(MechanicObject colForceObject, UnityEngine.Collision collision)
        {
            if (_forceMotion == null)
            {
                return;
            }
            // 忽略与自身的碰撞
            if (Owner == colForceObject)
            {
                return;
            }

            bool isColObjStatic = colForceObject.IsStatic();

            // 双方都未连接定滑轮、碰撞对象不是静止的且自身没有速度时不做处理
            if (!LinkObjectHelper.IsLinkPulley(colForceObject) && !LinkObjectHelper.IsLinkPulley(Owner))
            {
                // Without a pulley on either side, a motionless owner skips contact with a
                // non-static object. For example, when a moving ball hits a resting box, only the
                // ball's event registers the contact.
                if (!isColObjStatic && _forceMotion.GetVelocity() == Vector3.zero)
                {
                    return;
                }
            }

            // The other object must also carry a ForceCollider for a contact to be registered.
            if(colForceObject.GetComponent<ForceCollider>() == null)
            {
                return;
            }
            AddCollision(colForceObject, collision);

            // 记录一下当前下碰撞对象
            HaiMian duiXiang = colForceObject.GetComponent<HaiMian>();
            if (duiXiang != null)
            {
                duiXiang.AddObjectCollision(Owner, collision);
            }
        }

        private bool AddCollision(MechanicObject colForceObject, UnityEngine.Collision collision)
        {
            Vector3 normal = Vector3.zero;
            // The normals are summed and then normalized. With no contacts, or normals that cancel
            // out, Unity's Normalize leaves a zero vector.
            for (int i = 0; i < collision.contacts.Length; i++)
            {
                normal += collision.contacts[i].normal;
            }
            normal.Normalize();
            return MechanicEngine.GetInstance().AddCollision(Owner, colForceObject, normal);
        }

        /// <summary>
        /// 碰撞退出事件
        /// </summary>
        /// <param name="colForceObject"></param>
        /// <param name="collision"></param>
        public void OnCollisionExit(MechanicObject colForceObject, UnityEngine.Collision collision)
        {

            if (Owner == colForceObject)
            {
                return;
            }
            if (colForceObject != null)
            {
                // Exit does not check ForceMotion; links are removed in both directions for any
                // other object.
                Owner.RemoveLink(colForceObject);
                colForceObject.RemoveLink(Owner);
                //把自己移除海面碰撞名单
                HaiMian duiXiang = colForceObject.GetComponent<HaiMian>();
                if (duiXiang != null)
                {
                    // The key is checked first so that only an owner previously recorded on enter
                    // is deleted.
                    if (duiXiang.otherCollider.ContainsKey(Owner))
                    {
                        duiXiang.DeletObjectCollision(Owner);
                    }
                }
            }
        }
    }
}
