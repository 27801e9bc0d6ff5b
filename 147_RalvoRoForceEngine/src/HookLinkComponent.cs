using UnityEngine;

namespace RalvoRo.ForceEngine
{
    /// <summary>
    /// Hook joint between this ForceObject and a target. ConnectTarget pairs a point on the target
    /// with a point on the hook, and BreakConnection undoes it.
    /// </summary>
    public abstract class HookLinkComponent : BasePhysicsComponent
    {
        /// <summary>
        /// Connect taget object
        /// </summary>
        /// <param name="target">Taget object, use it to get Rigidbody</param>
        /// <param name="targetPosition">Target position, hook should attach target object attach to here</param>
        /// <param name="selfPosition">Self position, target object should attach to here</param>
        /// <returns></returns>
        public abstract bool ConnectTarget(ForceObject target, Vector3 targetPosition, Vector3 selfPosition);

        /// <summary>
        /// Break connection if connection is established
        /// </summary>
        public abstract void BreakConnection();

        /// <summary>
        /// Get or set whether the rotation of the hook is locked.
        /// </summary>
        public abstract bool LockRotation
        {
            get;
            set;
        }
    }
}
