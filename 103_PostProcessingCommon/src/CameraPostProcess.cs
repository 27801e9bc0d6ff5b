/*
 * Attached to a camera and set up through Init, the component lets Unity's per-camera messages
 * drive up to two post-processing controllers. Update and Clear reach both controllers. The
 * enable, cull and render messages reach only the filter controller. OnRenderImage runs the filter
 * controller before the texture controller. Either controller may be null, and the null checks
 * turn a missing one into a no-op.
 */
using UnityEngine;

namespace PostProcessing.Common
{
    /// <summary>
    /// The component PostProcessingManager puts on a camera: it hands the camera's messages (update,
    /// enable, cull, render, image) to its filter controller, its texture controller, or both.
    /// </summary>
    public class CameraPostProcess : MonoBehaviour
    {
        public enum CameraPostProcessType
        {
            Filter,
            Texture,
            Both
        }

        public PostProcessingFilterController postProcessingFilterController;
        public PostProcessingTexController postProcessingTexController;
        Camera _camera;
        CameraPostProcessType _type;

        /// <summary>
        /// The type is recorded only for IsCurType. The messages choose controllers by null checks,
        /// not by type, so a Filter-type instance given a texture controller still runs it.
        /// </summary>
        public void Init(Camera camera, PostProcessingFilterController filterController, PostProcessingTexController texController, CameraPostProcessType type)
        {
            _camera = camera;
            postProcessingFilterController = filterController;
            postProcessingTexController = texController;
            _type = type;
        }

        public bool IsCurType(CameraPostProcessType type)
        {
            return _type == type;
        }

        /// <summary>
        /// Clears each controller but keeps the references, so the component goes on passing
        /// messages to them afterwards.
        /// </summary>
        public void Clear()
        {
            if (postProcessingFilterController != null)
                postProcessingFilterController.Clear();
            if (postProcessingTexController != null)
                postProcessingTexController.Clear();
        }

        /// <summary>
        /// Passed to both controllers every frame, filter first.
        /// </summary>
        void Update()
        {
            if (postProcessingFilterController != null)
                postProcessingFilterController.Update();
            if (postProcessingTexController != null)
                postProcessingTexController.Update();
        }

        void OnEnable()
        {
            if (postProcessingFilterController != null)
                postProcessingFilterController.OnEnable();
        }

        void OnDisable()
        {
            if (postProcessingFilterController != null)
                postProcessingFilterController.OnDisable();
        }

        void OnPreCull()
        {
            if (postProcessingFilterController != null)
                postProcessingFilterController.OnPreCull();
        }

        void OnPreRender()
        {
            if (postProcessingFilterController != null)
                postProcessingFilterController.OnPreRender();
        }

        void OnPostRender()
        {
            if (postProcessingFilterController != null)
                postProcessingFilterController.OnPostRender();
        }

        /// <summary>The filters render first, then the texture overlay; the result goes to destination.</summary>
        void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            if (postProcessingFilterController != null)
                postProcessingFilterController.RenderImage(source, destination);
            if (postProcessingTexController != null)
                postProcessingTexController.RenderImage(source, destination);
            // Unity expects OnRenderImage to fill destination, so with neither controller the
            // source is copied across unchanged.
            if (postProcessingFilterController == null && postProcessingTexController == null)
                Graphics.Blit(source, destination);
        }
    }
}
