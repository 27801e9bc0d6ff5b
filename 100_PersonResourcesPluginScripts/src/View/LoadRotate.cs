/*
 * Spins the attached object about its z axis every frame while enabled; SetLoadingEnable pauses or
 * resumes the spin.
 */
using UnityEngine;

namespace PersonResourcesPlugin.Scripts.View
{
    public class LoadRotate : MonoBehaviour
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
            if (tfLoading && isEnable)
            {
                // The angle is 360 degrees times the frame time, so the object makes one full turn
                // per second whatever the frame rate.
                tfLoading.Rotate(Vector3.forward*-10,360*Time.deltaTime);
            }
        }
    }
}
