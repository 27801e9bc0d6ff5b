// Part of the Unity engine stand-in: Graphics, the GPU copy and draw calls. Nothing is drawn: Blit keeps the source on the
// destination render texture (BlitSource) so a later read can tell what was copied there.
namespace UnityEngine
{
    public sealed partial class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
            if (dest != null) dest.BlitSource = source;
        }
    }

    public partial class RenderTexture
    {
        /// <summary>The texture last copied here with Graphics.Blit (the stand-in keeps no pixels).</summary>
        public Texture BlitSource { get; internal set; }
    }
}
