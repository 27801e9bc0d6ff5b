/*
 * Moves an object by adding each pSpeed straight to its Transform position, without physics;
 * BeginMove, StopMove and Update do nothing.
 */
using Autofac;
using SRInputEventSystemLib;
using UnityEngine;

namespace SRInputInteractiveLib
{
    [Register(Singleton = false)]
    internal class TransformMotor : ITransformMotor
    {
        protected Transform transform;
        protected GameObject owner;

        public void Init(GameObject pOwner)
        {
            owner = pOwner;
            transform = owner.GetComponent<Transform>();
        }

        public void Move(Vector3 pSpeed)
        {
            if (transform != null)
            {
                // pSpeed is applied as a world-space displacement per call, with no time scaling.
                transform.position = transform.position + pSpeed;
            }
        }

        public void BeginMove()
        {
        }

        public void StopMove()
        {
            
        }

        public void Update()
        {
        }
    }
}
