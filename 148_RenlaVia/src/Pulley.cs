/*
 * Single pulley component that tracks a rope object on each side, an optional static object above
 * it and an object hung below it. Each side object is joined to the pulley by a pair of
 * LineLinkData records, one on each object, and the hung object by a MechanicEngine HookToObject
 * link. The up object is only recorded. Setting a side replaces the previous object, while the
 * hung object must be removed before another can be set. GetPulleyType and GetLinkObject classify
 * the setup from these fields.
 */
using UnityEngine;

namespace RenlaVia
{
    public class Pulley : PulleyBase
    {
        /// <summary>
        /// Either side may hold a SpringDynamometer, which GetPulleyType and GetLinkObject treat
        /// differently from a plain object.
        /// </summary>
        private MechanicObject _leftMechanicObject;//固定左绳子连接物体
        private MechanicObject _rightMechanicObject;//固定右绳子连接物体
        private MechanicObject _upHookMechanicObject;//固定滑轮
        private MechanicObject _downHookMechanicObject;//挂的物体，只活动滑轮有
        private Vector3 _balanceForce = Vector3.zero;

        internal override void OnInit()
        {
            Owner.SetForceAnalysis(new PulleyForceAnalysis(Owner));
        }

        /// <summary>
        /// Null is refused with a log. The two link records list the hook points in opposite order:
        /// the object's record names its own point first, and the pulley's record names the
        /// pulley's point first. Without an object getter, the object's position is its hook point.
        /// </summary>
        public void SetLeftObject(MechanicObject leftMechanicObject, HookPositionGetter pulleyLeftHookPositionGetter,
             HookPositionGetter leftObjectHookPositionGetter = null)
        {
            if (leftMechanicObject == null)
            {
                Debug.Log("leftMechanicObject is null!");
                return;
            }
            if (_leftMechanicObject != null)
            {
                RemoveLeftObject();
            }
            if (_leftMechanicObject == null)
            {
                _leftMechanicObject = leftMechanicObject;
                if (leftObjectHookPositionGetter == null) leftObjectHookPositionGetter = new HookPositionGetter(_leftMechanicObject.GetPosition);
                _leftMechanicObject.AddLinkObject(new LineLinkData(Owner, leftObjectHookPositionGetter, pulleyLeftHookPositionGetter));
                Owner.AddLinkObject(new LineLinkData(_leftMechanicObject, pulleyLeftHookPositionGetter, leftObjectHookPositionGetter));
            }
        }

        /// <summary>
        /// Removes the links on both objects through the engine and clears the field.
        /// </summary>
        public void RemoveLeftObject()
        {
            if (_leftMechanicObject == null)
            {
                return;
            }
            MechanicEngine.GetInstance().RemoveLink(_leftMechanicObject, Owner);
            _leftMechanicObject = null;
        }

        /// <summary>
        /// Same steps as SetLeftObject, applied to the right rope end.
        /// </summary>
        public void SetRightObject(MechanicObject RightMechanicObject, HookPositionGetter pulleyRightHookPositionGetter,
         HookPositionGetter rightObjectHookPositionGetter = null)
        {
            if (RightMechanicObject == null)
            {
                Debug.Log("RightMechanicObject is null!");
                return;
            }
            if (_rightMechanicObject != null)
            {
                RemoveRightObject();
            }
            if (_rightMechanicObject == null)
            {
                _rightMechanicObject = RightMechanicObject;
                if (rightObjectHookPositionGetter == null) rightObjectHookPositionGetter = new HookPositionGetter(_rightMechanicObject.GetPosition);
                _rightMechanicObject.AddLinkObject(new LineLinkData(Owner, rightObjectHookPositionGetter, pulleyRightHookPositionGetter));
                Owner.AddLinkObject(new LineLinkData(_rightMechanicObject, pulleyRightHookPositionGetter, rightObjectHookPositionGetter));
            }
        }

        public void RemoveRightObject()
        {
            if (_rightMechanicObject == null)
            {
                return;
            }
            MechanicEngine.GetInstance().RemoveLink(_rightMechanicObject, Owner);
            _rightMechanicObject = null;
        }

        /// <summary>
        /// Accepts only a non-null static object and makes no link. Only its presence matters: it
        /// makes GetPulleyType return 1.
        /// </summary>
        public void SetUpObject(MechanicObject UpMechanicObject)
        {
            if (UpMechanicObject == null)
            {
                Debug.Log("UpMechanicObject is null!");
                return;
            }

            if (!UpMechanicObject.IsStatic())
            {
                Debug.Log("UpObject is not static !");
                return;
            }
            if (_upHookMechanicObject != null)
            {
                RemoveUpObject();
            }
            if (_upHookMechanicObject == null)
            {
                _upHookMechanicObject = UpMechanicObject;
            }
        }

        public void RemoveUpObject()
        {
            if (_upHookMechanicObject == null)
            {
                return;
            }
            _upHookMechanicObject = null;
        }

        /// <summary>
        /// Unlike the side setters, this refuses to replace an existing hung object until
        /// RemoveDownObject runs.
        /// </summary>
        public void SetDownObject(MechanicObject DownMechanicObject)
        {
            if (_downHookMechanicObject != null)
            {
                Debug.Log("downObject already exits ! Please Remove first !");
                return;
            }
            _downHookMechanicObject = DownMechanicObject;
            MechanicEngine.GetInstance().LinkTwoObject(_downHookMechanicObject, Owner, Vector3.down, LinkType.HookToObject);
        }

        public void RemoveDownObject()
        {
            if (_downHookMechanicObject == null)
            {
                return;
            }
            MechanicEngine.GetInstance().RemoveLink(_downHookMechanicObject, Owner);
            _downHookMechanicObject = null;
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
        /// Returns 1 whenever an up object is set. Otherwise it returns 2 when one side holds a
        /// static object and the other side is empty or a SpringDynamometer. A static left object
        /// with a plain moving box on the right gives 0, as do all other setups, including no
        /// objects at all.
        /// </summary>
        public int GetPulleyType()
        {
            if (_upHookMechanicObject != null)
            {
                return 1;
            }
            if (_leftMechanicObject != null && _leftMechanicObject.IsStatic())
            {
                if (_rightMechanicObject == null)
                {
                    return 2;
                }
                if (_rightMechanicObject.GetComponent<SpringDynamometer>() != null)
                {
                    return 2;
                }
            }
            if (_rightMechanicObject != null && _rightMechanicObject.IsStatic())
            {
                if (_leftMechanicObject == null)
                {
                    return 2;
                }
                if (_leftMechanicObject.GetComponent<SpringDynamometer>() != null)
                {
                    return 2;
                }
            }
            return 0;
        }

        /// <summary>
        /// Prefers the left object, then the right, skipping any SpringDynamometer, and returns
        /// null when neither side holds a plain object.
        /// </summary>
        internal MechanicObject GetLinkObject()
        {
            if (_leftMechanicObject != null &&
                _leftMechanicObject.GetComponent<SpringDynamometer>() == null)
            {
                return _leftMechanicObject;
            }
            if (_rightMechanicObject != null &&
                _rightMechanicObject.GetComponent<SpringDynamometer>() == null)
            {
                return _rightMechanicObject;
            }
            return null;
        }
    }
}
