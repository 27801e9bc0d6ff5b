using UnityEngine;
namespace GUISceneManager
{
    /// <summary>
    /// This Class is used for synchronizing temporary camera data from the source camera.
    /// </summary>
    internal class CameraSynchronizer : MonoBehaviour
    {
        public Camera TargetCamera;

        private Camera playCamera;

        /// <summary>
        /// The camera is read once at start, so this component must sit on the play camera's own
        /// object.
        /// </summary>
        private void Start()
        {
            this.playCamera = this.transform.GetComponent<Camera>();
        }

        /// <summary>
        /// Copies every frame so the main camera follows the play camera's animation.
        /// </summary>
        private void Update()
        {
            if (this.TargetCamera != null && this.playCamera != null)
            {
                this.TargetCamera.CopyFrom(this.playCamera);
            }
        }

    }
}
