/*
 * Drives the ForceEngineMgr singleton from Unity: each physics step passes the fixed timestep to
 * the engine while this component is enabled, and destroying the component calls Exit.
 */
using UnityEngine;

namespace RalvoRo.ForceEngine {
    internal class ForceEngineHelper : MonoBehaviour {
        private readonly ForceEngineMgr engine = ForceEngineMgr.Instance;
        private bool isEnabled = true;

        private void OnDestroy() {
            engine.Exit();
        }

        private void FixedUpdate() {
            if (isEnabled) {
                engine.OnFixedUpdate(Time.fixedDeltaTime);
            }
        }

        private void OnEnable() {
            isEnabled = true;
        }

        private void OnDisable() {
            isEnabled = false;
        }
    }
}
