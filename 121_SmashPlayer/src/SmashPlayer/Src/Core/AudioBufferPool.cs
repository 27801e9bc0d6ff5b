/*
 * Lends float buffers by exact length from one shared array pool and takes them back.
 */
using SmashPlayer.Src.Pool;
using UnityEngine;

namespace SmashPlayer.Src.Core
{
    public class AudioBufferPool
    {
        ArrayPool<float> pool = new ArrayPool<float>(null, null);

        public float[] Get(int length)
        {
            return pool.Get(length);
        }

        public void Release(float[] toRelease)
        {
            pool.Release(toRelease);
        }

        public override string ToString()
        {
            // Each float is four bytes, so 1,024 pooled floats print as 4096.
            return "[AudioBufferPool:" + pool.bufferLengthAll * 4 + "]";
        }
    }
}
