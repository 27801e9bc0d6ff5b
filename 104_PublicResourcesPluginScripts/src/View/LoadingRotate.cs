/*
 * Rotates this object's transform every frame while enabled, and SetLoadingEnable pauses or
 * resumes the spin.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PublicResourcesPlugin.Scripts.View
{
    public class LoadingRotate : MonoBehaviour
    {
        private bool isEnable = true;

        private Transform tfLoading;


        public void SetLoadingEnable(bool isEnable)
        {
            this.isEnable = isEnable;
        }

        private void Awake()
        {
            tfLoading = GetComponent<Transform>();
        }

        private void Update()
        {
            // The axis is negative local z, so 360 times deltaTime spins it one full turn per
            // second.
            if (tfLoading && isEnable)
                tfLoading.Rotate(Vector3.forward * -10, 360 * Time.deltaTime);
        }

    }
}
