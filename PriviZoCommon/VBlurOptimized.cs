using UnityEngine;

namespace PriviZo.Common
{
    /// <summary>
    /// The blur effect on a video's picture (EasyMovieUGUI's blurred play): it blurs a render texture in place with its
    /// shader. The engine stand-in draws nothing, so the effect keeps its shader and counts the frames it is given.
    /// </summary>
    public class VBlurOptimized : MonoBehaviour
    {
        public Shader blurShader;

        public int BlurredFrames { get; private set; }

        public void OnEffect(RenderTexture source)
        {
            if (source != null && enabled)
            {
                BlurredFrames++;
            }
        }
    }
}
