/*
 * Exposes a settable RenderTexture target for a video player proxy.
 */
using UnityEngine;

namespace MeldeLor.UI
{
    public interface IVideoPlayerProxy
    {
        RenderTexture Target { get; set; }
    }

}
