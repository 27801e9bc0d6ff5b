/*
 * Base for every force on an object: each subclass returns a vector and may read the owner it was
 * given.
 */
using UnityEngine;

namespace RenlaVia
{
    internal abstract class Force
    {
        protected MechanicObject _owner;

        internal abstract Vector3 GetForce();

        public void SetOwner(MechanicObject owner)
        {
            _owner = owner;
        }
    }
}
