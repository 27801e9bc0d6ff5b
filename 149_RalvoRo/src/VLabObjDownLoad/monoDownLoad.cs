/*
 * Keeps the first instance in a static field and preserves its GameObject across scene loads;
 * later instances are not stored.
 */
using UnityEngine;

namespace VLabObjDownLoad {
    public class monoDownLoad : MonoBehaviour {
        public static monoDownLoad Instantce;
        void Awake() {
            if (Instantce == null) {
                Instantce = this;
                GameObject.DontDestroyOnLoad(gameObject); //被标记的GameObject在场景切换中不会被销毁
            }
        }
    }
}
