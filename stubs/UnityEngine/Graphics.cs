// Part of the Unity engine stand-in: Graphics, the GPU copy and draw calls. Blit copies the source's pixels, scaled to the
// nearest pixel, into the destination render texture's pixels (a material's shader is not run); nothing else is drawn.
namespace UnityEngine
{
    public sealed partial class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
            if (dest == null || source == null) return;
            var px = dest.Pixels; var t2 = source as Texture2D; var rt = source as RenderTexture;
            for (int y = 0; y < dest.height; y++) for (int x = 0; x < dest.width; x++)
                {
                    int sx = (2 * x + 1) * source.width / (2 * dest.width), sy = (2 * y + 1) * source.height / (2 * dest.height);
                    px[y * dest.width + x] = t2 != null ? t2.GetPixel(sx, sy) : rt != null ? rt.GetPixel(sx, sy) : Color.clear;
                }
        }
    }

    public partial class RenderTexture
    {
        Color[] m_Pixels;
        /// <summary>What was blitted here, bottom row first (clear until a blit; no camera draws into it).</summary>
        internal Color[] Pixels { get { if (m_Pixels == null || m_Pixels.Length != width * height) m_Pixels = new Color[width * height]; return m_Pixels; } }
        internal Color GetPixel(int x, int y)
        {
            return x < 0 || y < 0 || x >= width || y >= height ? Color.clear : Pixels[y * width + x];
        }
    }
}
