/*
 * Keeps the scene's main camera following a play camera while a scene plays, and puts it back
 * afterwards. ActivePlayCamera takes Camera.main and saves its settings and parent once, in a
 * disabled TempCamera object. It then disables the play camera and adds a CameraSynchronizer to
 * it, which copies the play camera's settings into the main camera every frame. DeactivePlayCamera
 * removes that synchronizer and the lens effects, copies the saved settings and parent back, and
 * destroys the saved copy.
 */
using UnityEngine;

namespace GUISceneManager
{
    internal class CameraController
    {
        /// <summary>
        /// Holds the saved main camera settings from the first ActivePlayCamera until
        /// DeactivePlayCamera destroys it. While it exists, RestoreMainInfo keeps the first
        /// snapshot, so later activations cannot save an already synchronized state.
        /// </summary>
        private GameObject tempCamera = null;
        private CameraSynchronizer currentCameraSynchronizer = null;
        private Camera mainCamera = null;
        internal Camera MainCamera
        {
            get { return this.mainCamera; }
        }

        internal CameraController()
        {
        }

        internal void ActivePlayCamera(GameObject playCameraGobj)
        {
            if (Camera.main == null)
            {
                Debug.LogError("Cann't find main camera!");
                return;
            }
            if (this.mainCamera == null)
            {
                this.mainCamera = Camera.main;
            }
            // Runs before the play camera null check, so the snapshot is taken even when no play
            // camera is given.
            RestoreMainInfo();
            if (playCameraGobj == null)
            {
                return;
            }

            Camera playCamera = playCameraGobj.GetComponent<Camera>();
            if (playCamera != null)
            {
                // Removes the previous synchronizer, so only the latest play camera drives the
                // main camera.
                GameObject.DestroyImmediate(currentCameraSynchronizer);
                playCamera.enabled = false;
                this.currentCameraSynchronizer = playCamera.gameObject.AddComponent<CameraSynchronizer>();
                this.currentCameraSynchronizer.TargetCamera = this.mainCamera;
            }
            else
            {
                Debug.LogWarning("There's no camera component attached to play camera!");
            }
        }

        internal void DeactivePlayCamera()
        {
            GameObject.DestroyImmediate(this.currentCameraSynchronizer);

            if (this.mainCamera != null)
            {
                LensEffectUtil.RemoveLensEffectComponents(this.mainCamera);
                if (tempCamera != null && tempCamera.GetComponent<Camera>() != null)
                {
                    this.mainCamera.CopyFrom(tempCamera.GetComponent<Camera>());
                    this.mainCamera.transform.parent = tempCamera.transform.parent;
                    // A destroyed Unity object compares equal to null, so the next activation
                    // takes a fresh snapshot.
                    GameObject.DestroyImmediate(tempCamera);
                }

            }
        }

        internal void SetLensEffect(GameObject unitySceneRoot)
        {
            if (unitySceneRoot != null)
            {
                LensEffectUtil.AddLensEffectComponents(this.mainCamera, unitySceneRoot);
            }
            else
            {
                LensEffectUtil.RemoveLensEffectComponents(this.mainCamera);

            }
        }

        private void RestoreMainInfo()
        {
            if (tempCamera != null)
            {
                return;
            }
            tempCamera = new GameObject("TempCamera");

            // Disabled so the saved copy never renders; it only stores settings.
            tempCamera.AddComponent<Camera>().enabled = false;
            tempCamera.GetComponent<Camera>().CopyFrom(this.mainCamera);
            tempCamera.transform.parent = this.mainCamera.transform.parent;
        }

    }
}
