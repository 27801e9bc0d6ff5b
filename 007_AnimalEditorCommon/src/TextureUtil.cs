/*
 * Extension that rescales a texture on the GPU by blitting it into a temporary render texture and
 * reading the pixels back.
 */
using UnityEngine;

namespace AnimalEditor.Common
{
    public static class TextureUtil
    {
        public static Texture2D ResizeBilinear(this Texture2D source, int width, int height)
        {
            RenderTexture rt = RenderTexture.GetTemporary(width, height);
            Graphics.Blit(source, rt);
            Texture2D newTex = new Texture2D(width, height);
            // The active render target is swapped only for ReadPixels and then restored, so the
            // caller's rendering state is kept.
            RenderTexture oldRT = RenderTexture.active;
            RenderTexture.active = rt;
            newTex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            RenderTexture.active = oldRT;
            RenderTexture.ReleaseTemporary(rt);
            return newTex;
        }
    }
}
