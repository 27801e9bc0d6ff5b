/*
 * Replaces the camera image with one stored texture instead of processing the rendered frame.
 */
using UnityEngine;

namespace PostProcessing.Common
{
    public class PostProcessingTexController : PostProcessingBase
    {
        private Camera _camera;
        private Texture _drawTexture;
        public PostProcessingTexController(Camera camera)
        {
            _camera = camera;
        }

        public void Add(Texture texture)
        {
            _drawTexture = texture;
        }

        public override void RenderImage(RenderTexture sourceTexture, RenderTexture destTexture)
        {
            // After the three copies, both the source and the destination hold the stored texture.
            Graphics.Blit(_drawTexture, sourceTexture);
            Graphics.Blit(sourceTexture, destTexture);
            Graphics.Blit(destTexture, sourceTexture);
        }

        public override void Update()
        {

        }

        public override void Clear()
        {
            // Only the texture is dropped; the controller keeps its camera.
            _drawTexture = null;
        }
    }
}
