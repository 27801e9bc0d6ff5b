using UnityEngine;

namespace PostProcessing.Common
{
    /// <summary>
    /// What a camera's post-process drives each frame: a filter chain or a texture overlay.
    /// </summary>
    public abstract class PostProcessingBase
    {
        public abstract void RenderImage(RenderTexture sourceTexture, RenderTexture destTexture);

        public abstract void Update();

        public abstract void Clear();
    }
}
