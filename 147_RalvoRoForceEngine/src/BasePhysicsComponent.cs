using UnityEngine;

namespace RalvoRo.ForceEngine
{
    public abstract class BasePhysicsComponent
    {
        public ForceObject forceObject { get; private set; }

        abstract internal void OnFixedUpdate(float dt);
        abstract internal void OnEnable(); // When component on enable
        abstract internal void OnDisable(); // When component on disable
        abstract internal void OnDestroy(); // When component on destroy
        abstract internal void WakeUp(); // When ForceObject is wake up, this method will be called

        /// <summary>
        /// Stores the owner; forceObject stays null until this runs, so overrides should call the
        /// base.
        /// </summary>
        internal virtual void OnInit(ForceObject owner)
        {
            forceObject = owner;
        }
    }
}
