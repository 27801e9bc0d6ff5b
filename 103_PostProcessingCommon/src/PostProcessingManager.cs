/*
 * A per-camera registry of post-processing. Each camera gets one CameraPostProcess component
 * holding a filter controller, a texture controller or both. The Add, Load and AddComponentDic
 * paths go through GetPostProcessFormCam, which falls back to Camera.main and creates or swaps the
 * camera's entry. ProductAble, Remove and CurCamProductLst only look up an existing entry. Every
 * call forwards to the entry's controller and quietly returns when the needed controller is
 * absent. One manager, found or added on the main camera, is reached through Instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace PostProcessing.Common
{
    /// <summary>
    /// ExecuteInEditMode makes its Unity callbacks run outside play mode as well;
    /// GetPostProcessFormCam allows for that when it destroys components.
    /// </summary>
    [RequireComponent(typeof(Camera)), DisallowMultipleComponent, ExecuteInEditMode]
    public class PostProcessingManager : MonoBehaviour
    {
        public string version;
        private static PostProcessingManager s_instance;
        public static PostProcessingManager Instance
        {
            get
            {
                // Resolved lazily from Camera.main: an existing manager there is reused, otherwise
                // one is added. With no main camera this logs and returns null, and the next read
                // tries again.
                if (s_instance == null)
                {
                    Camera targetCamera = Camera.main;
                    if (targetCamera != null)
                    {
                        s_instance = targetCamera.GetComponent<PostProcessingManager>();
                        if (s_instance == null)
                        {
                            s_instance = targetCamera.gameObject.AddComponent<PostProcessingManager>();
                        }
                    }
                    else
                    {
                        Debug.Log("cam == null");
                    }
                }
                return s_instance;
            }
        }

        /// <summary>
        /// One entry per camera; each value is a component that AddCameraFilter added to that
        /// camera's game object.
        /// </summary>
        Dictionary<Camera, CameraPostProcess> CameraPostProcessDic = new Dictionary<Camera, CameraPostProcess>();
        public List<PostProcessingProduct> ProductLst
        {
            // Only the main camera's products; null when the main camera has no entry or no filter
            // controller.
            get { return CurCamProductLst(); }
        }

        #region Filter
        public void Add(Type componentType, IAssetLoader assetLoader, Camera camera = null)
        {
            var cameraPostProcess = GetPostProcessFormCam(camera);
            if (cameraPostProcess == null)
            {
                return;
            }
            if (cameraPostProcess.postProcessingFilterController == null)
            {
                return;
            }
            // The new component joins the controller's editor product, not a loaded one.
            cameraPostProcess.postProcessingFilterController.Add(componentType, assetLoader);
        }

        public void Add(Type componentType, PostProcessingFilterData postProcessingFilterData, IAssetLoader assetLoader, Camera camera = null)
        {
            var cameraPostProcess = GetPostProcessFormCam(camera);
            if (cameraPostProcess == null)
            {
                return;
            }
            if (cameraPostProcess.postProcessingFilterController == null)
            {
                return;
            }
            // Unlike the first overload, the component is deserialized from the given data before
            // loading.
            cameraPostProcess.postProcessingFilterController.Add(componentType, postProcessingFilterData, assetLoader);
        }

        public void Load(PostProcessingConfig postProcCfg, IAssetLoader assetLoader, Action<AsyncResult> completeCb, Camera camera = null)
        {
            // AddComponentDic must have been called for the same camera first, since the config's
            // filter names are resolved through this camera's controller.
            var cameraPostProcess = GetPostProcessFormCam(camera);
            if (cameraPostProcess == null)
            {
                Debug.Log("cameraPostProcess == null");
                return;
            }
            if (cameraPostProcess.postProcessingFilterController == null)
            {
                Debug.Log("cameraPostProcess.postProcessingFilterController == null");
                return;
            }
            // completeCb is passed on to the controller's async sequence; on the early returns
            // above it is never called.
            cameraPostProcess.postProcessingFilterController.Load(postProcCfg, assetLoader, completeCb);
        }
        #endregion

        #region Texture
        public void Add(Texture texture, Camera camera = null)
        {
            // Texture type: an entry built for a new camera has only a texture controller.
            var cameraPostProcess = GetPostProcessFormCam(camera, CameraPostProcess.CameraPostProcessType.Texture);
            if (cameraPostProcess == null)
            {
                return;
            }
            if (cameraPostProcess.postProcessingTexController == null)
            {
                return;
            }
            // Replaces any texture set earlier for this camera.
            cameraPostProcess.postProcessingTexController.Add(texture);
        }
        #endregion

        public void Clear()
        {
            // Calls Clear on every entry but keeps the entries in the dictionary, so later calls
            // reuse them.
            foreach (var cam in CameraPostProcessDic)
            {
                if (cam.Value == null)
                {
                    continue;
                }
                cam.Value.Clear();
            }
        }

        public void CameraPostClear(Camera camera)
        {
            CameraPostProcess cameraPostProcess;
            // Only a registered camera is cleared; nothing is created.
            if (CameraPostProcessDic.TryGetValue(camera, out cameraPostProcess))
            {
                cameraPostProcess.Clear();
            }
        }

        public List<PostProcessingProduct> CurCamProductLst()
        {
            // Looks up by Camera.main without creating an entry.
            var cameraPostProcess = FindPostProcess(Camera.main);
            if (cameraPostProcess == null)
            {
                return null;
            }
            if (cameraPostProcess.postProcessingFilterController == null)
            {
                return null;
            }
            return cameraPostProcess.postProcessingFilterController.GetProduct();
        }

        public PostProcessingConfig ToConfig(Camera camera = null)
        {
            // A null camera falls back to Camera.main; a camera without an entry gives null.
            if (camera == null)
            {
                camera = Camera.main;
            }
            if (!IsContainsPostProcess(camera))
            {
                return null;
            }

            var lst = new List<PostProcessingFilterData>();
            // Only PostProcessingFilterDatas is filled; the other config fields keep the values
            // PostProcessingConfig starts with.
            var conig = new PostProcessingConfig { PostProcessingFilterDatas = lst };
            CameraPostProcess postProcessFormCam;
            // IsContainsPostProcess has confirmed the key, so this lookup finds the entry.
            CameraPostProcessDic.TryGetValue(camera, out postProcessFormCam);
            if (postProcessFormCam.postProcessingFilterController == null)
            {
                return null;
            }
            // For products built by Load the data comes back in config order, since ProductConfig
            // undoes Load's reversal.
            var filterDatas = postProcessFormCam.postProcessingFilterController.ProductConfig();
            lst.AddRange(filterDatas);
            return conig;
        }

        /// <summary>
        /// A null camera finds no entry here, so, unlike Add, this does nothing instead of
        /// falling back to Camera.main.
        /// </summary>
        public void ProductAble(string guid, bool isEnable, Camera camera = null)
        {
            var cameraPostProcess = FindPostProcess(camera);
            if (cameraPostProcess == null)
            {
                return;
            }
            if (cameraPostProcess.postProcessingFilterController == null)
            {
                return;
            }
            // Products are matched by name, and only the newest match changes.
            cameraPostProcess.postProcessingFilterController.EnableProduct(guid, isEnable);
        }

        public void Remove(string guid, Camera camera = null)
        {
            var cameraPostProcess = FindPostProcess(camera);
            if (cameraPostProcess == null)
            {
                return;
            }
            if (cameraPostProcess.postProcessingFilterController == null)
            {
                return;
            }
            Debug.Log("Remove produect:" + guid);
            // As in ProductAble, a null camera finds no entry, so nothing is removed.
            cameraPostProcess.postProcessingFilterController.RemoveProduct(guid);
        }

        public void AddComponentDic(string filterName, Type component, Camera camera = null)
        {
            // Creates the camera's entry if needed, so names can be registered before any Load.
            var cameraPostProcess = GetPostProcessFormCam(camera);
            if (cameraPostProcess == null)
            {
                return;
            }
            if (cameraPostProcess.postProcessingFilterController == null)
            {
                return;
            }
            // Each camera's filter controller has its own registry, so names must be registered
            // per camera.
            cameraPostProcess.postProcessingFilterController.AddComponentDic(filterName, component);
        }

        private bool IsContainsPostProcess(Camera camera)
        {
            // A null camera gives false before the dictionary lookup, which does not accept a null
            // key.
            if (camera == null)
            {
                return false;
            }
            if (CameraPostProcessDic == null)
            {
                return false;
            }
            return CameraPostProcessDic.ContainsKey(camera);
        }

        /// <summary>
        /// The registered entry for the camera, or null when the camera is null or has no entry.
        /// Unlike GetPostProcessFormCam, this never falls back to Camera.main and never creates
        /// or replaces an entry.
        /// </summary>
        private CameraPostProcess FindPostProcess(Camera camera)
        {
            if (camera == null)
            {
                return null;
            }
            if (CameraPostProcessDic == null)
            {
                return null;
            }
            CameraPostProcess cameraPostProcess;
            CameraPostProcessDic.TryGetValue(camera, out cameraPostProcess);
            return cameraPostProcess;
        }

        /// <summary>
        /// A null camera falls back to Camera.main. A missing entry is created, and an entry of a
        /// different type is replaced by a new component of the requested type. The old component
        /// is cleared, removed from the dictionary and destroyed.
        /// </summary>
        private CameraPostProcess GetPostProcessFormCam(Camera camera, CameraPostProcess.CameraPostProcessType cameraPostProcessType = CameraPostProcess.CameraPostProcessType.Filter)
        {
            if (camera == null)
            {
                camera = Camera.main;
            }
            if (camera == null)
            {
                Debug.Log("Main Camera is null!");
                return null;
            }

            CameraPostProcess cameraPostProcess = null;
            if (!CameraPostProcessDic.TryGetValue(camera, out cameraPostProcess))
            {
                cameraPostProcess = AddCameraFilter(camera, cameraPostProcessType);
                return cameraPostProcess;
            }
            if (!cameraPostProcess.IsCurType(cameraPostProcessType))
            {
                // Removed from the dictionary first, so AddCameraFilter can add the camera's key
                // again without a duplicate-key error.
                CameraPostProcessDic.Remove(camera);
                if (cameraPostProcess != null)
                {
                    cameraPostProcess.Clear();
                    // Destroy is deferred and meant for play mode; in edit mode, where this
                    // component also runs, DestroyImmediate is needed.
                    if (Application.isPlaying)
                    {
                        Destroy(cameraPostProcess);
                    }
                    else
                    {
                        DestroyImmediate(cameraPostProcess);
                    }
                }
                cameraPostProcess = AddCameraFilter(camera, cameraPostProcessType);
            }
            return cameraPostProcess;
        }

        private CameraPostProcess AddCameraFilter(Camera camera, CameraPostProcess.CameraPostProcessType cameraPostProcessType)
        {
            if (camera == null)
            {
                return null;
            }
            // Each branch builds the controllers its type needs, passes null for the other one,
            // adds a new CameraPostProcess to the camera's object and registers it; Both gets one
            // of each.
            if (cameraPostProcessType == CameraPostProcess.CameraPostProcessType.Filter)
            {
                var tmpCameraFilter = new PostProcessingFilterController(camera);
                var tmpCameraPostProcess = camera.gameObject.AddComponent<CameraPostProcess>();
                tmpCameraPostProcess.Init(camera, tmpCameraFilter, null, cameraPostProcessType);
                CameraPostProcessDic.Add(camera, tmpCameraPostProcess);
                return tmpCameraPostProcess;
            }
            else if (cameraPostProcessType == CameraPostProcess.CameraPostProcessType.Texture)
            {
                var tmpCameraTex = new PostProcessingTexController(camera);
                var tmpCameraPostProcess = camera.gameObject.AddComponent<CameraPostProcess>();
                tmpCameraPostProcess.Init(camera, null, tmpCameraTex, cameraPostProcessType);
                CameraPostProcessDic.Add(camera, tmpCameraPostProcess);
                return tmpCameraPostProcess;
            }
            else if (cameraPostProcessType == CameraPostProcess.CameraPostProcessType.Both)
            {
                var tmpCameraFilter = new PostProcessingFilterController(camera);
                var tmpCameraTex = new PostProcessingTexController(camera);
                var tmpCameraPostProcess = camera.gameObject.AddComponent<CameraPostProcess>();
                tmpCameraPostProcess.Init(camera, tmpCameraFilter, tmpCameraTex, cameraPostProcessType);
                CameraPostProcessDic.Add(camera, tmpCameraPostProcess);
                return tmpCameraPostProcess;
            }
            // A type outside the three gives null, with nothing added or registered.
            return null;
        }
    }
}
