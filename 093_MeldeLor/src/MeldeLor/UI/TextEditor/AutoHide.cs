/*
 * Deactivates its object on any left click that misses the object's own UI, but ignores clicks for
 * 0.1 s after each enable, so a click arriving together with the opening does not close it
 * straight away.
 */
using System.Collections;
using UnityEngine;

namespace MeldeLor.UI.TextEditor {
    public class AutoHide : MonoBehaviour {
        bool _canCheck;

        private void OnEnable() {
            _canCheck = false;
            StartCoroutine(EnableCheckLater());
        }

        IEnumerator EnableCheckLater() {
            yield return new WaitForSeconds(0.1f);
            _canCheck = true;
        }

        private void Update() {
            if (_canCheck && Input.GetMouseButtonDown(0) && !UiRaycastHelper.IsHitUi(gameObject)) {
                gameObject.SetActive(false);
            }
        }
    }
}
