/*
 * Scales a movement offset by 50 and applies no limits, as its other methods are empty.
 */
using Autofac;
using UnityEngine;

namespace SRInputInteractiveLib
{
    [Register(Singleton = false)]
    public class RigidbodySpeedCalculator : IRigidbodySpeedCalculator
    {
        public Vector3 Calculate(Vector3 pOffset)
        {
            // Example: offset (0.02, 0, 0) becomes (1, 0, 0).
            return pOffset * 50;
        }

        public void Init(object pData)
        {
           
        }

        public void Update()
        {
        }

        public void RefreshBounds()
        {
        }

        public void RefreshBounds(Bounds bounds, Vector3 offset)
        {
        }

        public void SetBounds(Vector3 center, Vector3 size)
        {
        }
    }
}
