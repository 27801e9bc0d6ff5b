/*
 * A spring scale whose ring hangs from a static object and whose hook links to another object,
 * either directly or through a pulley. The deformation drives GetSpringForce (k·x) and
 * DeformationChangedCallback. When the hooked object reports a position change, CheckBalance
 * decides the response: if balanced, the hook's velocity is set and the deformation is recomputed
 * from the link force; otherwise the position is passed on to HookObjectPositionChangedCallback.
 */
using UnityEngine;

namespace RenlaVia
{
    public class SpringDynamometer : MechanicComponent
	{
        internal override void OnInit()
        {
            // Replaces the owner's force analysis when the component initialises.
            Owner.SetForceAnalysis(new SpringDynamometerForceAnalysis(Owner));
        }

        public System.Action<Vector3> HookObjectPositionChangedCallback = null;
        public System.Action<float> DeformationChangedCallback = null;
        private MechanicObject _ringMechanicObject = null;
        private MechanicObject _hookMechanicObject = null;
        private bool _isLinkPulley = false;
        private float _deformation = 0;    //形变量
        /// <summary>
        /// Example: with the default value of 10, a deformation of 0.2 gives a spring force of 2.
        /// </summary>
        private float _elasticityCoefficien = 10;   //劲度系数
        private Vector3 _velocity = Vector3.zero;
        private bool _isBalance = true;     //受力平衡时

        /// <summary>
        /// The callback fires only when the value actually changes.
        /// </summary>
        internal void UpdateDeformation(float deformation)
        {
            if (_deformation != deformation)
            {
                _deformation = deformation;
                if (DeformationChangedCallback != null)
                {
                    DeformationChangedCallback(_deformation);
                }

            }
        }

        public void SetElasticityCoefficien(float elasticityCoefficien)
        {
            this._elasticityCoefficien = elasticityCoefficien;
        }

        public float GetSpringForce()
        {
            return _deformation * _elasticityCoefficien;
        }

        /// <summary>
        /// A non-static object is rejected with a log message, and any earlier ring stays set.
        /// </summary>
        public void SetRingLinkObject(MechanicObject RingMechanicObject)
        {
            if (RingMechanicObject.IsStatic() == false)
            {
                Debug.Log("RingMechanicObject is not static !");
                return;
            }
            _ringMechanicObject = RingMechanicObject;
        }

        /// <summary>
        /// When linked to a pulley, no link is created and no position listener is added. Otherwise
        /// the owner and hook are linked as HookToPoint, and the hook's OnPositionChangedEvent is
        /// replaced by this component's handler.
        /// </summary>
        public void SetHookLinkObject(MechanicObject hookForceObject, HookPositionGetter springHookPositionGetter, HookPositionGetter linkObjectHookPositionGetter)
        {
            _hookMechanicObject = hookForceObject;
            if (_hookMechanicObject.GetComponent<PulleyBase>() != null)
            {
                _isLinkPulley = true;
            }
            else
            {
                _isLinkPulley = false;
                MechanicEngine.GetInstance().LinkTwoObject(Owner, springHookPositionGetter, _hookMechanicObject, linkObjectHookPositionGetter, LinkType.HookToPoint);
				var forceMotion = _hookMechanicObject.GetComponent<ForceMotion>();
				if (forceMotion != null)
				{
					forceMotion.OnPositionChangedEvent = OnHookObjPositionChanged;
				}
            }

        }

        internal MechanicObject GetHookLinkObject()
        {
            return _hookMechanicObject;
        }

        /// <summary>
        /// Any change clears the balance flag, so the next hook position event checks again.
        /// </summary>
        public void SetVelocity(Vector3 velocity)
        {
            if (_velocity != velocity)
            {
                _velocity = velocity;
                _isBalance = false;
            }
        }

        public bool SetMoveDistance(Vector3 moveDistance)
        {
            return false;
        }

        /// <summary>
        /// Negative values are ignored. The value is stored, and the owner marked dirty, only when
        /// not on a pulley, the value differs, and the spring is unbalanced; a call with isMoving
        /// false forces the unbalanced state.
        /// </summary>
        public void SetDeformation(float deformation, bool isMoving)
        {
            if (deformation < 0)
            {
                return;
            }
            if (isMoving == false)
            {
                _isBalance = false;
            }
            if (_isLinkPulley == false && _deformation != deformation && _isBalance == false)
            {

                _deformation = deformation;
                Owner.SetDirty();
            }
        }

        internal void SetDeformationByForce(Vector3 linkForce)
        {
            float deformation = PhysicalCommon.GetDeformation(linkForce, this._elasticityCoefficien);
            UpdateDeformation(deformation);
        }

        private void SetHookObjectVelocity(Vector3 velocity)
        {
            if (_hookMechanicObject != null && _isLinkPulley == false)
            {
                ForceMotion hookObjectMotion = _hookMechanicObject.GetComponent<ForceMotion>();
                if (hookObjectMotion != null)
                {
                    hookObjectMotion.SetVelocity(velocity);
                    // Acceleration is zeroed together with the velocity.
                    hookObjectMotion.SetAcceleration(Vector3.zero);
                }
            }
        }

        internal bool GetIsLinkPulley()
        {
            return _isLinkPulley;
        }

        /// <summary>
        /// With a non-zero target velocity, the spring is balanced when the hook's velocity is
        /// within 0.1 of it; for example, a target of (0,1,0) and a hook at (0,0.95,0) pass. With a
        /// zero target, the hook's net force must be below 0.1. With no hook, or a missing
        /// component, the result is false.
        /// </summary>
        private bool CheckBalance()
        {
            if (_hookMechanicObject != null)
            {
                if (Vector3.zero != _velocity)
                {
                    var forceMotion = _hookMechanicObject.GetComponent<ForceMotion>();
                    if (forceMotion != null)
                    {
                        return (_velocity - forceMotion.GetVelocity()).magnitude < 0.1f;
                    }
                    return false;
                }
                else
                {
                    var analysis = _hookMechanicObject.GetForceAnalysis();
                    if (analysis != null)
                    {
                        Vector3 force = analysis.GetFinalForce();
                        return force.magnitude < 0.1f;
                    }
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// The hook's velocity is set first, then the force the hook applies to the owner is read
        /// and converted to a deformation.
        /// </summary>
        private void ResetDeformation()
        {
            SetHookObjectVelocity(_velocity);
            if (_hookMechanicObject != null)
            {
                var hookObjectAnalysis = _hookMechanicObject.GetForceAnalysis();
                if (hookObjectAnalysis != null)
                {
                    Vector3 forceToSpringObject = hookObjectAnalysis.GetLinkForceToObject(Owner);
                    SetDeformationByForce(forceToSpringObject);
                }
            }
        }

        /// <summary>
        /// This is the handler attached to the hook's ForceMotion in SetHookLinkObject.
        /// </summary>
        private void OnHookObjPositionChanged(Vector3 position)
        {
            _isBalance = CheckBalance();
            if (_isBalance == true)
            {
                ResetDeformation();
            }
            else
            {
                if (HookObjectPositionChangedCallback != null)
                {
                    HookObjectPositionChangedCallback(position);
                }
            }
        }
    }

}
