/*
 * Marks the owner as iron for the magnet system: the Enable flag is kept locally and forwarded to
 * ForceMagnetMgr, while the lifecycle hooks do nothing.
 */
using UnityEngine;

namespace RalvoRo.ForceEngine
{
    public class UnityIronComponent : IronComponent
    {
        public override bool Enable
        {
            get
            { return _enable; }
            set
            {
                // The manager is told before the local field changes; the default of true is not
                // sent until Enable is first set.
                ForceMagnetMgr.Instance.SetIronObjectEnable(forceObject.ObjectId, value);
                _enable = value;
            }
        }
        private ForceEngineHelper physicHelper;

        private bool _enable = true;

        internal override void OnInit(ForceObject owner)
        {
            base.OnInit(owner);
            InitUnityPhysic(owner.UnityObject);
        }

        internal void InitUnityPhysic(GameObject gameObject)
        {
        }

        internal override void OnFixedUpdate(float dt)
        {
        }

        internal override void OnEnable()
        {
        }

        internal override void OnDisable()
        {
        }

        internal override void OnDestroy()
        {
        }

        internal override void WakeUp()
        {
        }
    }
}
