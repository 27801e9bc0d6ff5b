/*
 * Resolves a collision by setting new velocities from a one-dimensional restitution formula and
 * passing the impact on through contact links. Nothing happens unless the bounce table is loaded,
 * and a collision whose first object is not moving just becomes a contact link.
 * HandleEnergyTransfer looks up the pair's bounce and gives a static or statically backed target
 * the mass MechanicEngineConfig.MAXMASS. It then updates both velocities and recurses into objects
 * touching the target along the travel direction. Finally it links the two objects as in contact
 * once both are at rest or move together.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RenlaVia
{
    internal class CollisionEnergyTransfer
    {
        public static void HandleCollisionEnergyTransfer(MechanicCollision collision)
        {
            if (MechanicEngineData.GetInstance().BounceConfig == null)
            {
                return;
            }

            // Only obj1's velocity decides the direction, and an obj1 without a ForceMotion counts
            // as not moving.
            ForceMotion motion = collision.obj1.GetComponent<ForceMotion>();
            Vector3 colDirection = motion != null ? motion.GetVelocity().normalized : Vector3.zero;

            if (colDirection == Vector3.zero)
            {
                HandleVelocityIsZero(collision);
                return;
            }

            HandleEnergyTransfer(collision.obj1, collision.obj2, collision.collisionNormal);
        }

        private static void HandleVelocityIsZero(MechanicCollision collision)
        {
            MechanicEngine.GetInstance().LinkTwoObject(collision.obj1, collision.obj2, collision.collisionNormal, LinkType.Contact);
        }

        /// <summary>
        /// colObj is the moving object and beColObj is the one it hits; each recursive call shifts
        /// this pair one contact further along.
        /// </summary>
        private static void HandleEnergyTransfer(MechanicObject colObj, MechanicObject beColObj, Vector3 collisionNormal)
        {
            //碰撞时速度
            ForceMotion colObjMotion = colObj.GetComponent<ForceMotion>();
            ForceMotion beColObjMotion = beColObj.GetComponent<ForceMotion>();
            //碰撞时材质
            ForceCollider col = colObj.GetComponent<ForceCollider>();
            ForceCollider beCol = beColObj.GetComponent<ForceCollider>();

            Vector3 colVelocity = colObjMotion != null ? colObjMotion.GetVelocity() : Vector3.zero;
            Vector3 beColVelocity = beColObjMotion != null ? beColObjMotion.GetVelocity() : Vector3.zero;
            float bounce = MechanicEngineData.GetInstance().BounceConfig.GetBounce(col.GetBounceMaterial(), beCol.GetBounceMaterial());
            Vector3 colDirection = colVelocity.normalized;
            // This matters mainly on recursive calls, where the struck object may just have been
            // set to zero velocity and has nothing to pass on.
            if (colDirection == Vector3.zero)
            {
                return;
            }

            float colMass = colObj.GetMass();

            // A target that is static, or that rests through a link chain against a static object
            // along the travel direction, acts like a wall through the large substitute mass.
            bool beColObjIsStatic = (beColObj.IsStatic() || LinkObjectHelper.GetLinkStatic(beColObj, colDirection));
            float beColMass = beColObjIsStatic ? MechanicEngineConfig.MAXMASS : beColObj.GetMass();
            Vector3 targetColVelocity = Vector3.zero;//碰撞物体达到速度
            Vector3 targetbeColVelocity = Vector3.zero;//被碰撞物体达到速度
            //处理碰撞物体的速度
            if (colObjMotion != null)
            {
                targetColVelocity = CalculateColObjectVelocity(colMass, beColMass, colVelocity, beColVelocity, bounce);
                SetVelocity(colObjMotion, targetColVelocity);

                //碰撞物体停止时，同步停止反方向接触的物体
                if (beColObjIsStatic && targetColVelocity == Vector3.zero)
                {
                    // Objects in contact behind the stopped mover, on the side opposite its
                    // travel, are stopped as well.
                    foreach (LinkData TmpData in colObj.GetLinkData())
                    {
                        if (TmpData.GetLinkDirection() == -colDirection && TmpData.linkType == LinkType.Contact)
                        {
                            ForceMotion tmpMotion = TmpData.linkObject.GetComponent<ForceMotion>();
                            if (tmpMotion != null)
                            {
                                SetVelocity(tmpMotion, targetColVelocity);
                            }
                        }
                    }
                }
            }
            //处理被碰撞物体
            if (!beColObjIsStatic)
            {
                if (beColObjMotion != null)
                {
                    targetbeColVelocity = CalculateBeColObjectVelocity(colMass, beColMass, colVelocity, beColVelocity, bounce);
                    SetVelocity(beColObjMotion, targetbeColVelocity);
                }

                //传输碰撞
                List<LinkData> TmpLinkObjectDataList = new List<LinkData>(beColObj.GetLinkData());
                // Iterates over a copy, so link changes made during the recursive calls do not
                // affect this loop.
                foreach (LinkData TmpData in TmpLinkObjectDataList)
                {
                    if (TmpData.GetLinkDirection() == colDirection && TmpData.linkType == LinkType.Contact)
                    {
                        //碰撞的传输关系
                        HandleEnergyTransfer(beColObj, TmpData.linkObject, TmpData.GetLinkDirection());
                    }
                }
            }
            // The target's velocity is read back because the recursion may have changed it.
            targetColVelocity = colObjMotion != null ? colObjMotion.GetVelocity() : Vector3.zero;
            targetbeColVelocity = beColObjMotion != null ? beColObjMotion.GetVelocity() : Vector3.zero;
            // Unity's Vector3 equality is approximate, so nearly equal velocities also count as
            // moving together.
            if ((targetColVelocity == Vector3.zero && targetbeColVelocity == Vector3.zero) ||
                 targetColVelocity == targetbeColVelocity)
            {
                MechanicEngine.GetInstance().LinkTwoObject(colObj, beColObj, collisionNormal, LinkType.Contact);
            }
        }

        private static void SetVelocity(ForceMotion motion, Vector3 velocity)
        {
            motion.SetVelocity(velocity);
        }
        //碰撞后速度
        private static Vector3 CalculateColObjectVelocity(float colMass, float beColMass, Vector3 colVelocity, Vector3 beColVelocity, float bounce)
        {
            // The result is ((m1 - e m2) v1 + (1 + e) m2 v2) / (m1 + m2). With m1 = m2 = 1, v1 = 4
            // and v2 = 0, e = 1 gives 0. e = 0.5 gives 1, which is below the 1.5 cutoff and snaps
            // to 0.
            Vector3 engineA = colVelocity * (colMass - bounce * beColMass);
            Vector3 engineB = (1 + bounce) * beColMass * beColVelocity;
            Vector3 targetColVelocity = (engineA + engineB) / (colMass + beColMass);
            if (!Mathf.Approximately(bounce, 1f) && targetColVelocity.magnitude < 1.5f)
            {
                targetColVelocity = Vector3.zero;
            }
            return targetColVelocity;
        }

        /// <summary>
        /// The result is ((1 + e) m1 v1 + (m2 - e m1) v2) / (m1 + m2). The same example gives 4 for
        /// e = 1 and 3 for e = 0.5. Speeds below 1.5 snap to zero unless e is about 1.
        /// </summary>
        private static Vector3 CalculateBeColObjectVelocity(float colMass, float beColMass, Vector3 colVelocity, Vector3 beColVelocity, float bounce)
        {
            Vector3 targetbeColVelocity = ((1 + bounce) * colMass * colVelocity + (beColMass - bounce * colMass) * beColVelocity) / (colMass + beColMass);
            if (!Mathf.Approximately(bounce, 1f) && targetbeColVelocity.magnitude < 1.5f)
            {
                targetbeColVelocity = Vector3.zero;
            }
            return targetbeColVelocity;
        }
    }
}
