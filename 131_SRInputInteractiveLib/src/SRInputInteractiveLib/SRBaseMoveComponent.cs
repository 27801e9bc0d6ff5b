/*
 * Holds one motor and a list of speed calculators for a moving object, all resolved from the
 * shared dependency container. Each calculator is initialised once, when it is added. Its init
 * data is chosen by which calculator interface it implements and is filled from this component's
 * fields at that moment.
 */
using Autofac;
using System.Collections.Generic;
using Tomato;
using UnityEngine;

namespace SRInputInteractiveLib
{
    class SRBaseMoveComponent : SRInteractiveComponent
    {
        protected PlaneType planeType = PlaneType.PLANEXZ;
        protected Bounds detectBounds;
        protected Vector3 boundsOffset = Vector3.zero;
        protected Vector3 tableOffset = new Vector3(0, 0.94449735f, 0);

        protected IMotor motor;
        protected List<IMotorSpeedCalculator> motorSpeedCalculatorList = new List<IMotorSpeedCalculator>();

        public void SetMotor<T>() where T : IMotor
        {
            // Replaces any earlier motor. The new one is initialised with this component's
            // gameobject.
            motor = DependencyInjection.Container.Resolve<T>();
            motor.Init(gameobject);
        }

        public void AddMotorSpeedCalculator<T>() where T : IMotorSpeedCalculator
        {
            // Only one calculator is kept per T. A match is any listed instance that is a T, so
            // adding a type already covered by a listed instance does nothing.
            if (GetMotorSpeedCalculator<T>() == null)
            {
                IMotorSpeedCalculator calculator = DependencyInjection.Container.Resolve<T>();

                // The branches are tried in order, so an instance that implements several of these
                // interfaces gets the data of the first one that matches.
                if (calculator is ILimitAreaSpeedCalculator)
                {
                    // Bounds and Vector3 are structs, so the data holds copies. Later changes to
                    // these fields don't reach a calculator that has already been added.
                    LimitAreaInitData data = new LimitAreaInitData();
                    data.gameObject = gameobject;
                    data.planeType = planeType;
                    data.detectBounds = detectBounds;
                    data.boundsOffset = boundsOffset;
                    calculator.Init(data);
                }
                else if (calculator is IClimbSpeedCalculator)
                {
                    ClimbInitData data = new ClimbInitData();
                    data.gameObject = gameobject;
                    // Only the Y component of tableOffset is passed on.
                    data.offsetY = tableOffset.y;
                    data.detectBounds = detectBounds;
                    data.boundsOffset = boundsOffset;
                    calculator.Init(data);
                }
                else if (calculator is IRigidbodySpeedCalculator)
                {
                    calculator.Init(null);
                }
                else if (calculator is IPrisonMotorSpeedCalculator)
                {
                    PrisonInitData data = new PrisonInitData();
                    data.gameObject = gameobject;
                    data.detectBounds = detectBounds;
                    data.boundsOffset = boundsOffset;

                    calculator.Init(data);
                }
                else
                    calculator.Init(gameobject);

                motorSpeedCalculatorList.Add(calculator);
            }
        }

        public void RemoveMotorSpeedCalculator<T>() where T : IMotorSpeedCalculator
        {
            T calculator = GetMotorSpeedCalculator<T>();
            // Only the first instance that matches T is removed.
            if (calculator != null)
                motorSpeedCalculatorList.Remove(calculator);
        }

        public void ClearMotorSpeedCalculator()
        {
            motorSpeedCalculatorList.Clear();
        }

        public T GetMotorSpeedCalculator<T>() where T : IMotorSpeedCalculator
        {
            foreach(var calculator in motorSpeedCalculatorList)
            {
                if (calculator is T)
                    return (T)calculator;
            }
            // When nothing matches, this gives null for interface and class types.
            return default(T);
        }
    }
}
