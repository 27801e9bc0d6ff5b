using RalvoRo.ForceEngine;
using UnityEngine;

namespace Tomato.ForceEngine
{
    /// <summary>
    /// A rope between a start and an end node below the owner: made with InitRope, its ends joined to other objects,
    /// its length and radius changed, frozen or released, and deleted.
    /// </summary>
    public abstract class RopeLinkComponent : BasePhysicsComponent
    {
        /// <summary>Paths are children of the owner; length 0.1 m to 10 m, radius 0.001 m to 0.05 m.</summary>
        public abstract void InitRope(string _startpath, string _endpath, string _body, string _matpath, float _maxLength, float _radius);
        public abstract void DeleteRope();
        public abstract void SetRopeRadius(float value);
        public abstract void SetRopeLength(float value);
        public abstract void SetColliderTrigger(bool value);
        public abstract void StartNodeBreakConnection();
        public abstract void EndNodeBreakConnection();
        public abstract bool StartNodeConnectTarget(ForceObject target, Vector3 targetPosition);
        public abstract bool EndNodeConnectTarget(ForceObject target, Vector3 targetPosition);
        public abstract void FreezeRope(bool freeze);
    }
}
