/*
 * Groups pulleys so that one pull distance turns every pulley in the set. PulleyGroup holds the
 * set and rotates each member by the full distance. DynamicPulleyGroup also sums the members'
 * masses, and after that rotation moves its own transform by the distance divided by the effective
 * line count.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalvoRo.ForceEngine
{
    public class DynamicPulleyGroup : PulleyGroup, IDynamicPulleyGroup
    {
        /// <summary>
        /// 滑轮组总质量
        /// 千克，Kg
        /// </summary>
        public float TotalMass
        {
            // Pulleys without a rigidbody add 0 to the sum.
            get
            {
                float totalMass = 0;

                foreach (var pulley in pulleyies)
                {
                    totalMass += pulley.Mass;
                }

                return totalMass;
            }
        }
        
        public override void Move(float distanceDelta, int effectiveLineNumber)
        {
            // The base call turns every pulley by the full distance before the group itself
            // translates.
            base.Move(distanceDelta, effectiveLineNumber);

            if(MoveTransform != null)
            {
                // Unlike Handle.Move, this uses the transform's local axes; Free_Axis and any
                // other value keep local up.
                Vector3 moveDirect = MoveTransform.up;

                switch (MoveAxis)
                {
                    case MoveOrRotateAxis.X_Axis:
                        moveDirect = MoveTransform.right;
                        break;
                    case MoveOrRotateAxis.Y_Axis:
                        moveDirect = MoveTransform.up;
                        break;
                    case MoveOrRotateAxis.Z_Axis:
                        moveDirect = MoveTransform.forward;
                        break;
                }

                MoveTransform.position += moveDirect * (distanceDelta / effectiveLineNumber);
            }
        }
    }

    public class PulleyGroup : IPulleyGroup
    {
        /// <summary>
        /// A HashSet, so adding the same pulley instance twice stores it once.
        /// </summary>
        protected HashSet<IPulley> pulleyies = new HashSet<IPulley>();

        public Transform MoveTransform { get; set; }

        public MoveOrRotateAxis MoveAxis { get; set; }

        public void AddPulley(IPulley pulley)
        {
            pulleyies.Add(pulley);
        }

        public virtual void Move(float distanceDelta, int effectiveLineNumber)
        {
            foreach(var pulley in pulleyies)
            {
                pulley.Rotate(distanceDelta);
            }
        }

        public void RemoveAllPulley()
        {
            pulleyies.Clear();
        }

        public void RemovePulley(IPulley pulley)
        {
            pulleyies.Remove(pulley);
        }

        /// <summary>
        /// Removes every pulley whose Id equals the given string and returns how many were removed,
        /// 0 if none match.
        /// </summary>
        public int RemovePulley(string pulleyId)
        {
            return pulleyies.RemoveWhere(pulley => pulley.Id.Equals(pulleyId));
        }
    }
}
