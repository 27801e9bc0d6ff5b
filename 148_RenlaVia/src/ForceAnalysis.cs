/*
 * Computes an object's net force for one step by combining its own forces with pushes passed
 * across links from neighbouring objects, then records on each link what it must carry back.
 * CalculateFinalForce reads each incoming link force from the neighbour's GetLinkForceToObject,
 * adds friction from a ForceFriction component, zeroes the result for a static owner, and writes
 * outgoing forces onto the LinkData objects that both ends share. A neighbour whose dirty flag is
 * clear answers from the value it stored in its last pass, while a dirty one recomputes
 * recursively, so the order in which objects are analysed changes the results. Each calculation
 * clears its owner's dirty flag at the end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RenlaVia
{
    /// <summary>
    /// One instance per MechanicObject; its methods are virtual so a subclass can be installed
    /// through MechanicObject.SetForceAnalysis.
    /// </summary>
    public class ForceAnalysis
    {
        protected MechanicObject Owner;
        /// <summary>
        /// Net force from the last calculation; holds zero until the first pass or after
        /// ResetFinalForce.
        /// </summary>
        protected Vector3 _finalForce = Vector3.zero;

        internal ForceAnalysis(MechanicObject owner)
        {
            Owner = owner;
        }

        public Vector3 GetFinalForce()
        {
            return _finalForce;
        }

        /// <summary>
        /// Overwrites the stored result without touching link fields or the dirty flag.
        /// </summary>
        public void SetFinalForce(Vector3 finalForce)
        {
            _finalForce = finalForce;
        }

        /// <summary>
        /// Fills _finalForce and both force fields of every LinkData held by the owner, then marks
        /// the owner clean; call it after the neighbours whose stored link forces should be reused.
        /// </summary>
        internal virtual void CalculateFinalForce()
        {
            // 初始默认为可能只受重力    
            bool isOnlyGravityForce = true;
            // 先确定自己所有的内部力
            _finalForce = Owner.GetForceExceptLink();
            // The gravity-only shortcut survives only if the owner's own forces sum to exactly
            // zero.
            if (_finalForce != Vector3.zero)
            {
                isOnlyGravityForce = false;
            }
            ICollection<LinkData> links = Owner.GetLinkData();
            // Two or more links, or a static owner below, also disable the shortcut, so it can
            // hold only with at most one link.
            if (links.Count >= 2)
            {
                isOnlyGravityForce = false;
            }
            if (Owner.IsStatic())
            {
                isOnlyGravityForce = false;
            }
            // 看是否受到链接传递的力
            foreach (LinkData link in links)
            {
                ForceAnalysis linkForceAnalysis = link.linkObject.GetForceAnalysis();
                // When both ends qualify, the link carries nothing; otherwise the neighbour's
                // push, already projected and non-negative, is added to the total.
                if (isOnlyGravityForce && linkForceAnalysis.IsOnlyGravityDirecitonForce(Owner))
                {
                    link.linkForceFromLinkObject = Vector3.zero;
                }
                else
                {
                    link.linkForceFromLinkObject = linkForceAnalysis.GetLinkForceToObject(Owner);
                    _finalForce += link.linkForceFromLinkObject;
                }
                
                
            }

            // 持续力约束更新
            ForceFriction forceFriction = Owner.GetComponent<ForceFriction>();
            if (forceFriction != null)
            {
                // Friction is computed from the total gathered so far, so it must come after the
                // link forces and before the write-back.
                Vector3 frictionforce = forceFriction.GetForceFriction(_finalForce);
                _finalForce += frictionforce;
            }
            // A static owner ends with zero net force, yet the write-back below still runs, making
            // each outgoing force the negative of the incoming one.
            if(Owner.IsStatic())
            {
                _finalForce = Vector3.zero;
            }

            // 将力再次传回link
            foreach (LinkData link in links)
            {
                ForceAnalysis linkForceAnalysis = link.linkObject.GetForceAnalysis();
                if (isOnlyGravityForce && linkForceAnalysis.IsOnlyGravityDirecitonForce(Owner))
                {
                    link.linkForceToLinkObject = Vector3.zero;
                }
                else
                {
                    // Outgoing force is the net force's component along the link minus what
                    // arrived, so the neighbour is not credited with its own push; e.g. net
                    // (0,-10,0), link direction down, incoming (0,-4,0) gives outgoing (0,-6,0).
                    Vector3 linkForce = Vector3.Project(_finalForce, link.GetLinkDirection());
                    link.linkForceToLinkObject = linkForce - link.linkForceFromLinkObject;
                }
            }

            // With the flag cleared, later GetLinkForceToObject calls from neighbours return the
            // linkForceToLinkObject values just written.
            Owner.CalculateFinalForceFinish();

        }

        /// <summary>
        /// 修改不再包含摩擦力，用于摩擦力反向
        /// 和未更改前一样
        /// 
        /// 正常计算的时候是全算
        /// 摩擦力计算最后一次计算的时候还是包含摩擦力
        /// 在计算摩擦力的时候还是不包含摩擦力
        /// 因为当计算摩擦力的时候第一次会修正，第二次会不再修正，
        /// 那么就会是纠正之前的力，而不是纠正包含摩擦力的力
        /// </summary>
        internal virtual void CalculateFinalForceExceptFriction()
        {
            // 初始默认为可能只受重力    
            bool isOnlyGravityForce = true;
            // 先确定自己所有的内部力
            _finalForce = Owner.GetForceExceptLink();
            // Same steps as CalculateFinalForce without the ForceFriction step, so both the net
            // force and the written link forces reflect the total before friction.
            if (_finalForce != Vector3.zero)
            {
                isOnlyGravityForce = false;
            }
            ICollection<LinkData> links = Owner.GetLinkData();
            if (links.Count >= 2)
            {
                isOnlyGravityForce = false;
            }
            if (Owner.IsStatic())
            {
                isOnlyGravityForce = false;
            }

            // 看是否受到链接传递的力
            foreach (LinkData link in links)
            {
                ForceAnalysis linkForceAnalysis = link.linkObject.GetForceAnalysis();
                if (isOnlyGravityForce && linkForceAnalysis.IsOnlyGravityDirecitonForce(Owner))
                {
                    link.linkForceFromLinkObject = Vector3.zero;
                }
                else
                {
                    link.linkForceFromLinkObject = linkForceAnalysis.GetLinkForceToObject(Owner);
                    _finalForce += link.linkForceFromLinkObject;
                }
                
                
            }
            if(Owner.IsStatic())
            {
                _finalForce = Vector3.zero;
            }

            // 将力再次传回link
            foreach (LinkData link in links)
            {
                ForceAnalysis linkForceAnalysis = link.linkObject.GetForceAnalysis();
                if (isOnlyGravityForce && linkForceAnalysis.IsOnlyGravityDirecitonForce(Owner))
                {
                    link.linkForceToLinkObject = Vector3.zero;
                }
                else
                {
                    Vector3 linkForce = Vector3.Project(_finalForce, link.GetLinkDirection());
                    
                    link.linkForceToLinkObject = linkForce - link.linkForceFromLinkObject;
                }
            }

            Owner.CalculateFinalForceFinish();


        }

        /// <summary>
        /// Starts the walk with an empty visited set; true when this object, and every object
        /// reachable through its links other than toObject, is non-static with a purely downward
        /// own force.
        /// </summary>
        internal bool IsOnlyGravityDirecitonForce(MechanicObject toObject)
        {
            return IsOnlyGravityDirecitonForce(toObject, new HashSet<MechanicObject>());
        }

        private bool IsOnlyGravityDirecitonForce(MechanicObject toObject, HashSet<MechanicObject> visited)
        {
            // The owner is marked before recursing so links leading back to it are skipped.
            visited.Add(Owner);
            if (Owner.IsStatic())
            {
                return false;
            }
            // The dot product equals 1 only for a force pointing exactly down; a zero force
            // normalizes to zero and gives 0, so an object with no own force fails, and the
            // comparison is exact.
            if (Vector3.Dot(Owner.GetForceExceptLink().normalized, Vector3.down) != 1)
            {
                return false;
            }
            // 取出当前力，判断是否具有除了当前link之外的其他force
            foreach(LinkData linkData in Owner.GetLinkData())
            {
                if(linkData.linkObject == toObject || visited.Contains(linkData.linkObject))
                {
                    continue;
                }
                // This recursion follows the links back away from the caller; objects already
                // visited are skipped, so a cycle of links ends.
                if(!linkData.linkObject.GetForceAnalysis().IsOnlyGravityDirecitonForce(Owner, visited))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the push this object passes along its link to toObject, never pointing against
        /// the link's force direction; zero when no such link exists.
        /// </summary>
        internal virtual Vector3 GetLinkForceToObject(MechanicObject toObject,HashSet<LinkData> analysedLinkDataSet = null)
        {
            
            LinkData linkData = Owner.GetLinkData(toObject);
            if (linkData == null)
            {
                return Vector3.zero;
            }
            Vector3 forceMove = Vector3.zero;
            // A clean owner reuses the value stored in its last pass; a dirty one rebuilds it from
            // its own forces plus every other neighbour's push, recursively.
            if (!Owner.IsDirty())
            {
                forceMove = linkData.linkForceToLinkObject;
            }
            else
            {
                if (analysedLinkDataSet == null)
                {
                    analysedLinkDataSet = new HashSet<LinkData>();
                }
                // The shared set holds each LinkData once; the link to toObject is marked first so
                // it is not followed, and links already in the set are skipped, which ends the
                // walk on cycles.
                analysedLinkDataSet.Add(linkData);
                forceMove = Owner.GetForceExceptLink();
                foreach (var item in Owner.GetLinkData())
                {
                    if (analysedLinkDataSet.Contains(item)) continue;
                    analysedLinkDataSet.Add(item);
                    var forcepush = item.linkObject.GetForceAnalysis().GetLinkForceToObject(Owner, analysedLinkDataSet);
                    forceMove += forcepush;
                }
            }
            // 将力投影到方向上，方向
            Vector3 direction = linkData.GetForceDirectionToLinkObject();
            // Only the component along the direction is kept, and a negative component clamps to
            // zero: with direction (0,-1,0), forceMove (3,-5,0) gives dot 5 and result (0,-5,0),
            // while (0,5,0) gives zero.
            forceMove = Mathf.Clamp(Vector3.Dot(forceMove, direction), 0, float.MaxValue) * direction;
            return forceMove;
        }

        /// <summary>
        /// Clears only the net force; link fields are cleared separately by
        /// MechanicObject.ResetLinkForce.
        /// </summary>
        internal void ResetFinalForce()
        {
            _finalForce = Vector3.zero;
        }
    }
}
