/*
 * Declares the abstract spring-link contract: connect to or break from a target ForceObject, set
 * stiffness, natural, maximum and minimum length and axis, read deformation and forces, and
 * register a callback that receives two double values.
 */
using System;
using UnityEngine;

namespace RalvoRo.ForceEngine
{
    public abstract class SpringLinkComponent : BasePhysicsComponent
    {
        /// <summary>
        /// 连接目标弹簧元件
        /// </summary>
        public abstract bool ConnectTarget(ForceObject target);

        public abstract void BreakConnection();

        public abstract float Spring { get; set; }

        public abstract float NaturalLength { get; set; }

        public abstract float MaxLength { get; set; }

        public abstract float MinLength { get; set; }

        public abstract AxisType Axis { get; set; }

        public abstract double GetShapeChangeValue();

        public abstract double GetShapeChangeForce();

        public abstract double GetTotalForce();

        public abstract void RegisterShapeChangeCallBack(Action<double, double> callback);
    }
}
