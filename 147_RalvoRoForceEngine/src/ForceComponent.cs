using UnityEngine;

namespace RalvoRo.ForceEngine
{
    /// <summary>
    /// Constant forces persist and are tracked by a string id. Keep the id returned by
    /// AddConstantForce to update or remove that force later. Instant forces are one-shot and
    /// return no id.
    /// </summary>
    public abstract class ForceComponent : BasePhysicsComponent
    {
        /// <summary>
        /// Add constant force with constant force id stored in _constantForces.
        /// If not define constant force id in fmd file, will auto generate a constant force id.
        /// </summary>
        /// <param name="force">Force</param>
        /// <param name="isGlobal">Whether around up is force, or around forward is force</param>
        /// <returns>Constant force id</returns>
        public abstract string AddConstantForce(Vector3 force, bool isGlobal);

        /// <summary>
        /// Remove specific constant force by force key
        /// </summary>
        /// <param name="forceId">Force key, can get from _constantForces</param>
        /// <returns></returns>
        public abstract bool RemoveConstantForce(string forceId);

        /// <summary>
        /// Update specific constant force by id(hash code)
        /// </summary>
        /// <param name="forceId">Force id, can get from _constantForces[force key]</param>
        /// <param name="force">New force</param>
        /// <returns></returns>
        public abstract bool UpdateConstantForce(string forceId, Vector3 force);

        /// <summary>
        /// Add instant force, used to simulate impulse
        /// </summary>
        /// <param name="force">Force</param>
        /// <param name="isGlobal">Whether around up is force, or around forward is force</param>
        /// <returns></returns>
        public abstract bool AddInstantForce(Vector3 force, bool isGlobal);

        /// <summary>
        /// Set initial velocity of Force object
        /// </summary>
        /// <param name="velocity">Velocity</param>
        /// <param name="isGlobal">Whether around up is force, or around forward is force</param>
        /// <returns></returns>
        public abstract bool SetInitVelocity(Vector3 velocity, bool isGlobal);
    }
}
