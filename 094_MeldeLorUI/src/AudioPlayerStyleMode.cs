/*
 * Enumerates the three style variants an audio player can take.
 */
using UnityEngine;

namespace MeldeLor.UI
{
    public enum AudioPlayerStyleMode
    {
        Complex,
        Lite,
        Simple,
    }

}
