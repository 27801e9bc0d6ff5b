/*
 * Each physics step, once the engine has started, applies magnetic attraction in two passes. In
 * the first, static magnets pull the iron entities from GetIronEntityIds. In the second, magnets
 * from GetMagnetEntityIds are pulled toward static iron. For each pair inside the magnet's
 * OuterRadius, the distance runs from the moving body's position to the nearest point on the
 * static object's usable colliders, or to its centre if no collider gives a closer point. The
 * force is GetMagneticForce scaled by 1/(10·d²), capped at 1000. It is applied to the moving
 * Rigidbody and also written back to the magnet component.
 */
using UnityEngine;
namespace RalvoRo.ForceEngine
{
    public class ForceMagnetHelper : MonoBehaviour
    {
        /// <summary>
        /// Scratch value shared by both passes; after a step it holds whichever pair's force was
        /// computed last.
        /// </summary>
        private Vector3 _MagnetForce = Vector3.zero;

        private void Awake()
        {

        }

        void Start()
        {

        }

        void FixedUpdate()
        {
            // Nothing is read or applied until the engine reports Started, so the manager lists
            // are never queried before then.
            if (!ForceEngineMgr.Instance.Started)
            {
                return;
            }
            //Iron && Magnet (static)
            var staticMagnetEntityIds = ForceMagnetMgr.Instance.GetStaticMagnetEntityIds();
            // All four id lists are fetched once per step, before either pass runs.
            var staticIronEntityIds = ForceMagnetMgr.Instance.GetStaticIronEntityIds();
            var magnetEntityIds = ForceMagnetMgr.Instance.GetMagnetEntityIds();
            var ironEntityIds = ForceMagnetMgr.Instance.GetIronEntityIds();
            // First pass: a static magnet takes part only if it has an UnityMagnetComponent; an
            // iron entity takes part only if its Unity object has a Rigidbody. Missing objects or
            // components are skipped silently.
            foreach (var staticMagnetEntityId in staticMagnetEntityIds)
            {
                var staticMagnetForceObject = ForceEngineMgr.Instance.GetForceObject(staticMagnetEntityId);
                if (staticMagnetForceObject != null)
                {
                    var staticMagnetForceObjectunityMagnetComponent = staticMagnetForceObject.GetComponent<UnityMagnetComponent>();
                    if (staticMagnetForceObjectunityMagnetComponent != null)
                    {
                        foreach (var ironEntityId in ironEntityIds)
                        {
                            var ironForceObject = ForceEngineMgr.Instance.GetForceObject(ironEntityId);
                            if (ironForceObject != null)
                            {
                                var ironRigidbody = ironForceObject.UnityObject.GetComponent<Rigidbody>();
                                if (ironRigidbody != null)
                                {
                                    var magnetR = staticMagnetForceObjectunityMagnetComponent.OuterRadius;  //强磁铁的吸引力有效半径
                                    var destVector = staticMagnetForceObject.UnityObject.transform.position - ironForceObject.UnityObject.transform.position; //磁铁 - 铁位置
                                    // The range test compares squared lengths, so no square root
                                    // is needed. With OuterRadius 2, a pair is skipped when
                                    // sqrMagnitude exceeds 4; a distance of exactly 2 still
                                    // counts. The continue skips only this iron.
                                    if (destVector.sqrMagnitude > magnetR * magnetR) continue;  //处于磁铁的作用半径之外，不合计算吸引力
                                    // The starting distance and point are taken from the magnet's
                                    // centre; any collider surface point that is closer replaces
                                    // them below.
                                    var closestPointDistance = destVector.magnitude;//铁和磁铁的最近的内部碰撞点的距离
                                    var closestPoint = staticMagnetForceObject.UnityObject.transform.position;//铁和磁铁的最近的内部碰撞点
                                    //修正 magnet插入iron后的误差
                                    foreach (var magnetCollier in staticMagnetForceObject.colliders_on_model)
                                    {
                                        // The collider list was gathered with inactive children
                                        // included, so this filter is what limits it to enabled,
                                        // non-trigger colliders. activeSelf checks only the
                                        // collider's own GameObject, not its parents.
                                        if (magnetCollier.enabled && !magnetCollier.isTrigger && magnetCollier.transform.gameObject.activeSelf)//只检查物理collider
                                        {
                                            var magnetMeshCollider = magnetCollier as MeshCollider;
                                            // Physics.ClosestPoint only works with primitive
                                            // colliders and convex MeshColliders, so non-convex
                                            // meshes are left out.
                                            if (magnetMeshCollider == null || magnetMeshCollider.convex)
                                            {
                                                // If the iron's position lies inside this collider,
                                                // ClosestPoint returns that position itself and the
                                                // distance becomes 0.
                                                var ironColliderCloset = Physics.ClosestPoint(ironForceObject.UnityObject.transform.position, magnetCollier, magnetCollier.transform.position, magnetCollier.transform.rotation);//磁铁的collider是一组child collider的情况就使用这种方法
                                                var ironColliderClosetDistance = Vector3.Distance(ironForceObject.UnityObject.transform.position, ironColliderCloset);
                                                // Only a strictly closer point wins. The direction
                                                // is re-aimed at that surface point, so the pull
                                                // points to the nearest surface rather than to the
                                                // magnet's centre.
                                                if (ironColliderClosetDistance < closestPointDistance)
                                                {
                                                    closestPoint = ironColliderCloset;
                                                    closestPointDistance = ironColliderClosetDistance;
                                                    destVector = closestPoint - ironForceObject.UnityObject.transform.position;  //修正后的destVector
                                                }
                                            }
                                        }
                                    }
                                    var finalDestDis = closestPointDistance;
                                    // Red line from iron to the chosen point, drawn only as an
                                    // editor debug aid.
                                    Debug.DrawLine(ironForceObject.UnityObject.transform.position, closestPoint, Color.red);

                                    const float adjuster = 10f;
                                    // Worked values: d = 0.5 gives 1/(0.25·10) = 0.4. d = 0.01
                                    // gives 1/0.001 = 1000, which is the cap. Any smaller d,
                                    // including 0 (an infinite quotient), is clamped to 1000.
                                    var exp = Mathf.Min(1f / (finalDestDis * finalDestDis * adjuster), 1000f);
                                    // The magnitude is the component's GetMagneticForce times exp.
                                    // The direction is the unit vector from the iron toward the
                                    // magnet's nearest point.
                                    _MagnetForce = staticMagnetForceObjectunityMagnetComponent.GetMagneticForce() * exp * destVector.normalized;
                                    // ForceMode.Force treats the value as a continuous force over
                                    // the physics step, so heavier iron accelerates less.
                                    ironRigidbody.AddForce(_MagnetForce, ForceMode.Force);
                                    // Written once per iron in range, so with several irons the
                                    // magnet keeps only the last one's force.
                                    staticMagnetForceObjectunityMagnetComponent.GetCurrentMagneticForce = _MagnetForce;
                                }
                            }
                        }

                    }
                }
            }
            //Magnet && Iron (static)
            foreach (var staticIronEntityId in staticIronEntityIds)
            {
                // Second pass mirrors the first with the roles swapped. The magnet moves, so its
                // own UnityMagnetComponent, OuterRadius and Rigidbody are used, while the static
                // iron's colliders supply the nearest point.
                var staticIronForceObject = ForceEngineMgr.Instance.GetForceObject(staticIronEntityId);
                if (staticIronForceObject != null)
                {
                    foreach (var magnetEntityId in magnetEntityIds)
                    {
                        var magnetForceObject = ForceEngineMgr.Instance.GetForceObject(magnetEntityId);
                        if (magnetForceObject != null)
                        {
                            var magnetForceObjectunityMagnetComponent = magnetForceObject.GetComponent<UnityMagnetComponent>();
                            if (magnetForceObjectunityMagnetComponent != null)
                            {
                                var magnetRigidbody = magnetForceObject.UnityObject.GetComponent<Rigidbody>();
                                if (magnetRigidbody != null)
                                {
                                    var magnetR = magnetForceObjectunityMagnetComponent.OuterRadius;  //强磁铁的吸引力有效半径
                                    // Points from the moving magnet toward the static iron, so the
                                    // force pulls the magnet in.
                                    var destVector = staticIronForceObject.UnityObject.transform.position - magnetForceObject.UnityObject.transform.position; //铁 - 磁铁位置
                                    if (destVector.sqrMagnitude > magnetR * magnetR) continue;  //处于磁铁的作用半径之外，不合计算吸引力
                                    var closestPointDistance = destVector.magnitude;//磁铁和铁的最近的内部碰撞点的距离
                                    var closestPoint = staticIronForceObject.UnityObject.transform.position;//磁铁和铁的最近的内部碰撞点
                                    //修正 magnet插入iron后的误差
                                    foreach (var ironCollier in staticIronForceObject.colliders_on_model)
                                    {
                                        // Same collider filter as the first pass, here applied to
                                        // the static iron's colliders.
                                        if (ironCollier.enabled && !ironCollier.isTrigger && ironCollier.transform.gameObject.activeSelf) //只处理物理collider
                                        {
                                            var ironMeshCollider = ironCollier as MeshCollider;
                                            if (ironMeshCollider == null || ironMeshCollider.convex)
                                            {
                                                var magnetColliderCloset = Physics.ClosestPoint(magnetForceObject.UnityObject.transform.position, ironCollier, ironCollier.transform.position, ironCollier.transform.rotation);//磁铁的collider是一组child collider的情况就使用这种方法
                                                var magnetColliderClosetDistance = Vector3.Distance(magnetForceObject.UnityObject.transform.position, magnetColliderCloset);
                                                if (magnetColliderClosetDistance < closestPointDistance)
                                                {
                                                    closestPoint = magnetColliderCloset;
                                                    closestPointDistance = magnetColliderClosetDistance;
                                                    destVector = closestPoint - magnetForceObject.UnityObject.transform.position;  //修正后的destVector
                                                }
                                            }
                                        }
                                    }
                                    var finalDestDis = closestPointDistance;
                                    // Green line distinguishes this pass from the red
                                    // magnet-to-iron lines in the editor.
                                    Debug.DrawLine(magnetForceObject.UnityObject.transform.position, closestPoint, Color.green);

                                    const float adjuster = 10f;
                                    var exp = Mathf.Min(1f / (finalDestDis * finalDestDis * adjuster), 1000f);
                                    _MagnetForce = magnetForceObjectunityMagnetComponent.GetMagneticForce() * exp * destVector.normalized;
                                    magnetRigidbody.AddForce(_MagnetForce, ForceMode.Force);
                                    // Recorded on the moving magnet; with several static irons in
                                    // range, the last one processed is kept.
                                    magnetForceObjectunityMagnetComponent.GetCurrentMagneticForce = _MagnetForce;
                                }
                            }
                        }
                    }

                }
            }

        }
    }
}
