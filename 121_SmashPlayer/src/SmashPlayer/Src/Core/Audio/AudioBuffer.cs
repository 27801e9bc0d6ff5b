/*
 * Holds a single sample-count constant, two to the sixteenth.
 */
using UnityEngine;

namespace SmashPlayer.Src.Core.Audio
{
    public class AudioBuffer
    {
        /// <summary>
        /// 65536
        /// </summary>
        public const int lengthSamples = 1 << 16;
    }
}
