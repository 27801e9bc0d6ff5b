using UnityEngine;
using RenlaVia;
namespace RenlaVia
{
    /// <summary>
    /// LeverModel sums force times arm on each side and turns the imbalance into a tilt angle in
    /// degrees. The angle is recomputed whenever either side's array is replaced. It is positive
    /// when the left moment is larger, negative when the right is larger, and zero when they are
    /// equal. ForceMomentModel clamps force and arm to non-negative values, so moments are never
    /// negative.
    /// </summary>
    public class LeverModel
    {
        ForceMomentModel[] leftForceMomentModels;
        ForceMomentModel[] rightForceMomentModels;
        public ForceMomentModel[] LeftForceMomentModels { set { leftForceMomentModels = value; Calculate(); } }
        public ForceMomentModel[] RightForceMomentModels { set { rightForceMomentModels = value; Calculate(); } }


        public LeverModel(ForceMomentModel[] leftForceMomentModels, ForceMomentModel[] rightForceMomentModels)
        {
            this.leftForceMomentModels = leftForceMomentModels;
            this.rightForceMomentModels = rightForceMomentModels;

            Calculate();
        }


        /// <summary>
        /// 杠杆右边下沉的偏移量
        /// </summary>
        float offsetAngular;

        public float OffsetAngular { get { return offsetAngular; } }

        void Calculate()
        {
            float leftTotalForceMoment = CalcuteTotalForceMoment(leftForceMomentModels);
            float rightTotalForceMoment = CalcuteTotalForceMoment(rightForceMomentModels);

            if (leftTotalForceMoment > rightTotalForceMoment)
            {
                // The ratio lies in [0, 1) here. For example, a left moment of 10 and a right
                // moment of 5 give acos(0.5) = 60°; a right moment of 0 gives 90°.
                offsetAngular = Mathf.Acos(rightTotalForceMoment / leftTotalForceMoment) * Mathf.Rad2Deg;
                return;
            }

            if (leftTotalForceMoment < rightTotalForceMoment)
            {
                // This mirrors the case above: a left moment of 5 and a right moment of 10 give
                // -60°.
                offsetAngular = -Mathf.Acos(leftTotalForceMoment / rightTotalForceMoment) * Mathf.Rad2Deg;
                return;
            }

            // Equal moments, including both zero when no models are set, land here, so acos never
            // sees 0/0.
            offsetAngular = 0f;
        }

        float CalcuteTotalForceMoment(ForceMomentModel[] model)
        {
            float total = 0;
            // A null side contributes zero moment.
            if (model != null)
            {
                int count = model.Length;

                for (var i = 0; i < count; i++)
                {
                    total += model[i].GetForceMoment();
                }
            }
            return total;
        }
    }


    public class ForceMomentModel
    {
        public ForceMomentModel(float force,float forceArm)
        {
            // Negative inputs clamp to 0, so a model with a negative arm adds no moment.
            this.force = Mathf.Clamp(force, 0, float.MaxValue);
            this.forceArm = Mathf.Clamp(forceArm, 0, float.MaxValue);
        }

        float force;

        public float Force { get { return Mathf.Clamp(force, 0, float.MaxValue); } }

        float forceArm;


        public float ForceArm { get { return Mathf.Clamp(forceArm, 0, float.MaxValue); } }


        public float GetForceMoment()
        {
            return Force * ForceArm;
        }
    }
}
