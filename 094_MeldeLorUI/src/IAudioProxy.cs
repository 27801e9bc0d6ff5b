/*
 * Declares the audio surface: a playback-end event and a playback speed.
 */
using UnityEngine.Events;

namespace MeldeLor.UI
{
    public interface IAudioProxy
    {
        UnityEvent PlayEndEvent { get; set; }
        float Speed { get; set; }
    }
}
