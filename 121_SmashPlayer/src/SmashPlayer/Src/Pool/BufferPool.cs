/*
 * Byte-array counterpart of the float pool that passes Get and Release to an ArrayPool<byte>; its
 * bufferLengthAll is in bytes, since each element is one byte.
 */
using UnityEngine;
using UnityEngine.Events;

namespace SmashPlayer.Src.Pool
{
    public class BufferPool
    {
        ArrayPool<byte> pool = new ArrayPool<byte>(null, null);

        public int bufferLengthAll { get { return pool.bufferLengthAll; } }

        public byte[] Get(int length)
        {
            return pool.Get(length);
        }

        public void Release(byte[] toRelease)
        {
            pool.Release(toRelease);
        }
    }
}
