using System;
using System.Collections.Generic;
using UnityEngine;
using RenlaVia.LinkedFrames;

namespace RenlaVia
{
    /// <summary>
    /// Computes friction from the owner's contact links and a given resultant force. For each
    /// contact it splits the force into its component along the surface, takes the normal reaction
    /// from the link's force, and looks up static and kinetic coefficients for the material pair.
    /// It then returns kinetic friction opposing the tangential force, or static friction
    /// cancelling it, and sums the results over all contacts.
    /// </summary>
    public class ForceFriction : MechanicComponent
    {
        /// <summary>
        /// 材质
        /// </summary>
        private int _surfaceMaterial;

        private Vector3 forceFriction;

        public void SetSurfaceMaterial(int surfaceMaterial)
        {
            this._surfaceMaterial = surfaceMaterial;
        }

        public int GetSurfaceMaterial()
        {
            return _surfaceMaterial;
        }

        /// <summary>
        /// 计算摩擦力
        /// </summary>
        /// <param name="finalForce"></param>
        internal Vector3 GetForceFriction(Vector3 finalForce)
        {
            // The field accumulates over the loop, so it is reset on every call.
            forceFriction = Vector3.zero;
            ICollection<LinkData> linkDatas = Owner.GetLinkData();
            ForceMotion kongZhiObjectMotion = Owner.GetComponent<ForceMotion>();

            Vector3 vDir = Vector3.zero;
            // Without ForceMotion the velocity direction stays zero, which the static-friction
            // test treats as at rest.
            if (kongZhiObjectMotion != null)
            {
                vDir = kongZhiObjectMotion.GetVelocity();
                vDir.Normalize();
            }

            foreach (var link in linkDatas)
            {
                if (link.linkType == LinkType.Contact)
                {
                    forceFriction += CalculateFriction(finalForce, link, vDir);
                }
            }

            return forceFriction;
        }

        private Vector3 CalculateFriction(Vector3 finalForce, LinkData linkData, Vector3 vDir)
        {
            Vector3 friction = Vector3.zero;
            Vector3 linkDirect = linkData.GetLinkDirection();

            //目标对象对运动对象的反作用力
            var lthisThanNotstr = Vector3.Project(-linkData.linkForceFromLinkObject, linkDirect);
            // 合力沿接触面方向的分量
            var lotherOnThis = finalForce - Vector3.Project(finalForce, linkDirect);

            //计算摩擦力应该使用的摩擦系数
            int contactObjMaterial = linkData.linkObject.GetComponent<ForceFriction>().GetSurfaceMaterial();
            // The contact object is assumed to carry ForceFriction as well; its material and this
            // one select the coefficient pair.
            int thisMaterial = GetSurfaceMaterial();

            var chaZhaoMoCaXiShu = getMoCaXiShu(contactObjMaterial, thisMaterial);
            // An unconfigured material pair yields no friction from this contact.
            if (chaZhaoMoCaXiShu == null)
            {
                return friction;
            }

            var moCaJinSishu = chaZhaoMoCaXiShu.JingMoCaXiShu; //静摩擦系数
            var moCaDongSishu = chaZhaoMoCaXiShu.DongMoCaXiShu;//动摩擦系数

            // This is true only when the velocity is exactly parallel or antiparallel to the link
            // direction, since the float equality is strict.
            var dangQianSuDuXiangLiangLuoDaoMoCaXiangLiangSiXian = Mathf.Abs(Vector3.Dot(vDir.normalized, linkDirect.normalized)) == 1;
            //检查静摩擦力是否存在
            if (lthisThanNotstr.magnitude * moCaJinSishu < lotherOnThis.magnitude || (!dangQianSuDuXiangLiangLuoDaoMoCaXiangLiangSiXian && Vector3.zero != vDir))//静摩擦力不存在
            {
                // Kinetic friction has magnitude normal·μk and points against the tangential
                // force, not the velocity. A zero tangential force gives zero here, because
                // normalized returns zero.
                friction = lthisThanNotstr.magnitude * moCaDongSishu * -lotherOnThis.normalized;//计算动摩擦力
            }
            else//静摩擦力存在
            {
                friction = -lotherOnThis;
            }
            return friction;
        }

        /// <summary>
        /// 计算摩擦力的方向
        /// </summary>
        /// <param name="linkDirect"></param>
        /// <returns></returns>
        private Vector3 FrictionDirect(Vector3 linkDirect)
        {
            return -Vector3.Cross(Vector3.up, linkDirect);
        }

        /// <summary>
        /// 压力，垂直于接触面的恒力
        /// </summary>
        /// <param name="finalForce"></param>
        /// <returns></returns>
        private Vector3 YaLi(Vector3 finalForce)
        {
            // Only the first contact link found is used; the result is the resultant force
            // projected on that link's negated direction.
            Vector3 ya = Vector3.zero;
            foreach (var item in Owner.GetLinkData())
            {
                //计算可以接触到的对象
                if (item.linkType == LinkType.Contact)
                {
                    ya = Vector3.Project(finalForce, -item.GetLinkDirection());
                    break;
                }
            }
            return ya;
        }

        public FrictionMaterial getMoCaXiShu(int contactObjMaterial, int thisMaterial)
        {
            // Tried as (thisMaterial, contactObjMaterial) first, then reversed; null when neither
            // ordering is configured.
            return MechanicEngineData.GetInstance().frictionConfig.GetFriction(thisMaterial, contactObjMaterial);
        }
    }
}
