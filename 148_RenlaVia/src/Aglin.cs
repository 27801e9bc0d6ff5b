/*
 * Holds the lever and pulley-block mechanics and two link-walking helpers. Leverage keeps the
 * objects on each side of its fulcrum with positive arm lengths, adds them as children of the
 * owner and marks the owner dirty on every change. Its CalculateOffsetAngular turns the two sides'
 * summed moments into a tilt angle and reports each change through OffsetAngularChangedCallback.
 * PulleyBlock validates and stores its counts of moving and fixed pulleys, derives the number of
 * rope segments from them, and manages its hook, anchor and measuring objects through
 * MechanicEngine links. LinkObjectHelper walks link data to find a static object backing a
 * collision direction, or a pulley on an object or its ancestors.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RenlaVia
{
    /// <summary>
    /// Lever component: each object sits on one side of the fulcrum with an arm length, and the
    /// tilt comes from the two sides' total moments.
    /// </summary>
    public class Leverage : MechanicComponent
    {
        /// <summary>
        /// Arm lengths in both maps are stored as positive numbers, and which map holds the object
        /// gives its side. AddMechanicObject moves an object across rather than adding it twice, so
        /// an object is in at most one map.
        /// </summary>
        private Dictionary<MechanicObject, float> leftMechanicObjects = new Dictionary<MechanicObject, float>();//存放支点左侧物体
        private Dictionary<MechanicObject, float> rightMechanicObjects = new Dictionary<MechanicObject, float>();//存放支点右侧物体

        /// <summary>
        /// Last computed tilt in degrees, changed only through SetOffsetAngular. As
        /// CalculateOffsetAngular computes it, the value is positive when the left moment is larger
        /// and negative when the right one is.
        /// </summary>
        private float _offsetAngular = 0;
        /*param: offsetAngular 角度单位度，左侧为负，右侧为正*/
        public System.Action<float> OffsetAngularChangedCallback;

        /// <summary>
        /// Installs the lever-specific force analysis on the owning object when the component is
        /// initialised.
        /// </summary>
        internal override void OnInit()
        {
            Owner.SetForceAnalysis(new LeverageForceAnalysis(Owner));
        }

        /// <summary>
        /// A negative distance puts the object on the left and a positive one on the right, keeping
        /// the absolute value as its arm, so -2 stores 2 in the left map. A distance of exactly 0
        /// changes neither map but still marks the owner dirty.
        /// </summary>
        public void AddMechanicObject(MechanicObject mechanicObject, float distance)
        {
            if (distance < 0)
            {
                if (leftMechanicObjects.ContainsKey(mechanicObject))
                {
                    // The object is already on this side, so only its arm length is updated and
                    // the child relation is left as it is.
                    leftMechanicObjects[mechanicObject] = -distance;
                }
                else
                {
                    leftMechanicObjects.Add(mechanicObject, -distance);
                    // Remove returns true when the object switched sides and is therefore already
                    // a child of the owner. AddChild runs only for objects that are new to the
                    // lever.
                    if (!rightMechanicObjects.Remove(mechanicObject))
                        Owner.AddChild(mechanicObject);
                }
            }
            else if (distance > 0)
            {
                if (rightMechanicObjects.ContainsKey(mechanicObject))
                {
                    rightMechanicObjects[mechanicObject] = distance;
                }
                else
                {
                    rightMechanicObjects.Add(mechanicObject, distance);
                    if (!leftMechanicObjects.Remove(mechanicObject))
                        Owner.AddChild(mechanicObject);
                }
            }
            // Runs on every call, including arm updates and the zero-distance case, so the owner
            // is recomputed.
            Owner.SetDirty();
        }

        /// <summary>
        /// Detaches the object from whichever side holds it and from the owner's children. For an
        /// object on neither side, only SetDirty runs.
        /// </summary>
        public void RemoveMechanicObject(MechanicObject mechanicObject)
        {
            if (leftMechanicObjects.ContainsKey(mechanicObject))
            {
                Owner.RemoveChild(mechanicObject);
                leftMechanicObjects.Remove(mechanicObject);
            }
            if (rightMechanicObjects.ContainsKey(mechanicObject))
            {
                Owner.RemoveChild(mechanicObject);
                rightMechanicObjects.Remove(mechanicObject);
            }
            Owner.SetDirty();
        }

        /// <summary>
        /// The comparison is exact float inequality, so the callback fires only when the angle
        /// really changes. Two balanced computations in a row, both returning 0, notify once.
        /// </summary>
        private void SetOffsetAngular(float offsetAngular)
        {
            if (_offsetAngular != offsetAngular)
            {
                _offsetAngular = offsetAngular;
                Debug.Log("jiaodubianh" + _offsetAngular);
                if (OffsetAngularChangedCallback != null)
                {
                    OffsetAngularChangedCallback(_offsetAngular);
                }
            }
        }

        public float GetOffsetAngular()
        {
            return _offsetAngular;
        }

        /// <summary>
        /// The angle is the arccosine of the smaller moment over the larger, so the ratio stays
        /// between 0 and 1. Left 10 and right 5 give acos(0.5) = 60 degrees, and left 5 and right
        /// 10 give -60. Equal moments, including both zero, give 0, while one empty side gives 90
        /// or -90.
        /// </summary>
        internal void CalculateOffsetAngular()
        {
            float offsetAngular = 0;
            float leftForceMonment = CalculateTotalForceMoment(leftMechanicObjects);
            float rightForceMonment = CalculateTotalForceMoment(rightMechanicObjects);

            if (leftForceMonment > rightForceMonment)
            {
                offsetAngular = Mathf.Acos(rightForceMonment / leftForceMonment) * Mathf.Rad2Deg;
            }
            else if (leftForceMonment < rightForceMonment)
            {
                offsetAngular = -Mathf.Acos(leftForceMonment / rightForceMonment) * Mathf.Rad2Deg;
            }
            SetOffsetAngular(offsetAngular);
        }

        /// <summary>
        /// Sums arm length times the magnitude of each object's force, excluding link forces. Only
        /// magnitudes count, so the forces' directions do not change the result, and an empty side
        /// sums to 0.
        /// </summary>
        private float CalculateTotalForceMoment(Dictionary<MechanicObject, float> mechanicObjects)
        {
            float momentF = 0;
            foreach (KeyValuePair<MechanicObject, float> TmpVarCol in mechanicObjects)
            {
                momentF += TmpVarCol.Value * TmpVarCol.Key.GetForceExceptLink().magnitude;
            }
            return momentF;
        }
    }

    /// <summary>
    /// Common base for pulley components: the balance force is written internally and read
    /// publicly.
    /// </summary>
    public abstract class PulleyBase : MechanicComponent
    {
        public abstract Vector3 GetBalanceForce();
        internal abstract void SetBalanceForce(Vector3 balanceForce);
    }
    /// <summary>
    /// Pulley block described by its counts of moving and fixed pulleys and by the rope-side flag;
    /// both counts start at one.
    /// </summary>
    public class PulleyBlock : PulleyBase
    {
        private int _movingPulleyCount = 1;//动滑轮个数
        private int _fixedPulleyCount = 1;//定滑轮个数
        private bool _isLineRight = true;//绳子右侧

        /// <summary>
        /// Written only through SetBalanceForce and returned unchanged by GetBalanceForce; it
        /// starts at zero.
        /// </summary>
        private Vector3 _balanceForce = Vector3.zero;

        private MechanicObject _hookObject;//挂的物体，只活动滑轮有
        private MechanicObject _linkObject;//系的物体

        private MechanicObject _measureObject;

        internal override void OnInit()
        {
            Owner.SetForceAnalysis(new PulleyBlockForceAnalysis(Owner));
        }

        /// <summary>
        /// Counts that are negative, both zero, or more than one apart are logged and ignored, and
        /// the previous setup is kept. So 2 moving and 1 fixed are accepted, while 3 and 1 are
        /// refused.
        /// </summary>
        public void SetPulleyLinkType(int movingPulleyCount, int fixedPulleyCount, bool IsLineRight)
        {
            if (Math.Abs(movingPulleyCount - fixedPulleyCount) > 1 || movingPulleyCount < 0 || fixedPulleyCount < 0 || (movingPulleyCount == 0 && fixedPulleyCount == 0))
            {
                Debug.Log("pulley count error !");
                return;
            }
            _movingPulleyCount = movingPulleyCount;
            _fixedPulleyCount = fixedPulleyCount;
            _isLineRight = IsLineRight;
        }

        /// <summary>
        /// Negative masses are ignored; any other value is applied to the owning object itself.
        /// </summary>
        public void SetMovingPulleyMass(float mass)
        {
            if (mass < 0)
            {
                return;
            }
            Owner.SetMass(mass);
        }

        /// <summary>
        /// Holds one hook object at a time: a second call is refused with a log until
        /// RemoveHookObject runs. The object is hung below the owner through a HookToObject link.
        /// </summary>
        public void SetHookObject(MechanicObject HookObject)
        {
            if (_hookObject != null)
            {
                Debug.Log("hookObject already exits ! Please Remove first !");
                return;
            }
            _hookObject = HookObject;
            MechanicEngine.GetInstance().LinkTwoObject(_hookObject, Owner, Vector3.down, LinkType.HookToObject);
        }

        public void RemoveHookObject()
        {
            if (_hookObject == null)
            {
                return;
            }
            MechanicEngine.GetInstance().RemoveLink(_hookObject, Owner);
            _hookObject = null;
        }

        internal MechanicObject GetHookObject()
        {
            return _hookObject;
        }

        /// <summary>
        /// Accepts only a non-null static object as the anchor. It is just stored, and no engine
        /// link is made, unlike the hook and measuring objects.
        /// </summary>
        public void SetLinkObject(MechanicObject LinkObject)
        {
            if (LinkObject == null)
            {
                Debug.Log("LinkObject is null!");
                return;
            }
            if (!LinkObject.IsStatic())
            {
                Debug.Log("LinkObject is not static !");
                return;
            }
            _linkObject = LinkObject;
        }

        public void RemoveLinkObject()
        {
            if (_linkObject != null)
            {
                _linkObject = null;
            }
        }

        /// <summary>
        /// Replaces any previous measuring object, removing its engine link first, then links the
        /// new one to the owner with a Line link between the two hook points. Without a getter for
        /// the measuring object, its own position serves as its hook point.
        /// </summary>
        public void SetMeasureObject(MechanicObject measureObject, HookPositionGetter pulleyBlockPositionGetter, HookPositionGetter measureObjectGetter = null)
        {
            if (_measureObject != null)
            {
                MechanicEngine.GetInstance().RemoveLink(_measureObject, Owner);
                _measureObject = null;
            }
            if (_measureObject == null)
            {
                _measureObject = measureObject;
                if (measureObjectGetter == null) measureObjectGetter = new HookPositionGetter(_measureObject.GetPosition);
                MechanicEngine.GetInstance().LinkTwoObject(_measureObject, measureObjectGetter, Owner, pulleyBlockPositionGetter, LinkType.Line);
            }
        }

        public void RemoveMeasureObject()
        {
            if (_measureObject == null)
            {
                return;
            }
            MechanicEngine.GetInstance().RemoveLink(_measureObject, Owner);
            _measureObject = null;
        }

        internal MechanicObject GetMeasureObject()
        {
            return _measureObject;
        }

        public override Vector3 GetBalanceForce()
        {
            return _balanceForce;
        }

        internal override void SetBalanceForce(Vector3 balanceForce)
        {
            _balanceForce = balanceForce;
        }

        /// <summary>
        /// Equal counts give the total plus one when the rope is on the right, so 1 and 1 give 3,
        /// or 2 otherwise. More moving pulleys give twice their count, so 2 moving and 1 fixed give
        /// 4. More fixed pulleys give the total, so 1 moving and 2 fixed give 3.
        /// </summary>
        public int GetLineCount()
        {
            int totalPulleyCount = _fixedPulleyCount + _movingPulleyCount;

            if (_fixedPulleyCount == _movingPulleyCount)
            {
                return _isLineRight ? totalPulleyCount + 1 : totalPulleyCount;
            }
            else if (_fixedPulleyCount < _movingPulleyCount)
            {
                return 2 * _movingPulleyCount;
            }
            else
            {
                return totalPulleyCount;
            }
        }

        /// <summary>
        /// Returns true when moving pulleys outnumber fixed ones, false when fixed ones do, and the
        /// rope-side flag when the counts are equal, the same case that adds the extra segment in
        /// GetLineCount.
        /// </summary>
        internal bool IsLastLinkMovingPulley()
        {
            if (_movingPulleyCount == _fixedPulleyCount)
            {
                return _isLineRight;
            }
            else if (_movingPulleyCount > _fixedPulleyCount)
            {
                return true;
            }
            return false;
        }

    }
    /// <summary>
    /// Static helpers that walk link data and parent chains.
    /// </summary>
    internal class LinkObjectHelper
    {
        /// <summary>
        /// Recursively follows each link whose force direction toward the linked object points
        /// along colDirection; the negated direction is tested for a 180 degree angle. Returns true
        /// as soon as such a chain reaches a static object. Returns false when no link qualifies,
        /// including for an object with no links.
        /// </summary>
        public static bool GetLinkStatic(MechanicObject mechanicObject, Vector3 colDirection)
        {
            foreach (LinkData TmpData in mechanicObject.GetLinkData())
            {
                Vector3 linkDirection = -TmpData.GetForceDirectionToLinkObject();
                if (Mathf.Approximately(Vector3.Angle(colDirection, linkDirection), 180))
                {
                    if (TmpData.linkObject.IsStatic())
                    {
                        return true;
                    }
                    else
                    {
                        if (GetLinkStatic(TmpData.linkObject, colDirection))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True when the object, or any ancestor reached through GetParent, has a Pulley or
        /// PulleyBlock component. A null object, or the end of the parent chain, gives false.
        /// </summary>
        public static bool IsLinkPulley(MechanicObject mechanicObject)
        {
            if (mechanicObject == null)
            {
                return false;
            }
            if (mechanicObject.GetComponent<Pulley>() != null)
            {
                return true;
            }
            else if (mechanicObject.GetComponent<PulleyBlock>() != null)
            {
                return true;
            }

            var parent = mechanicObject.GetParent();
            if (parent != null) return IsLinkPulley(parent);
            else return false;
        }
    }
}
