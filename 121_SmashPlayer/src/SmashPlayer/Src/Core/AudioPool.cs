/*
 * Groups three pools used for audio: float sample buffers, byte buffers and reusable AudioPacket
 * objects, each with a matching Get and Release pair. A buffer is only reused after it is handed
 * back to the Release of the pool it came from. ToString reports the float pool and the byte pool
 * in bytes, and the packet pool by its countAll.
 */
using SmashPlayer.Src.Core.Audio;
using SmashPlayer.Src.Core.Video;
using SmashPlayer.Src.Pool;
using UnityEngine;

namespace SmashPlayer.Src.Core
{
    public class AudioPool
    {
        ArrayPool<float> audioBufferPool = new ArrayPool<float>(null, null);
        BufferPool bufferPool = new BufferPool();
        ObjectPool<AudioPacket> audioSamplingDataPool = new ObjectPool<AudioPacket>(null, null);

        public override string ToString()
        {
            // The float total is multiplied by 4 to give bytes; the byte pool's total already
            // counts bytes.
            return string.Format("[audioBuffer]:{0}\n[bufferPool]:{1}\nObject:{2}\n", audioBufferPool.bufferLengthAll * 4, bufferPool.bufferLengthAll, audioSamplingDataPool.countAll);
        }

        public float[] GetAudioBuffer(int length)
        {
            return audioBufferPool.Get(length);
        }
        public void ReleaseAudioBuffer(float[] toRelease)
        {
            audioBufferPool.Release(toRelease);
        }

        public byte[] GetBufferPool(int length)
        {
            return bufferPool.Get(length);
        }
        public void ReleaseBufferPool(byte[] toRelease)
        {
            bufferPool.Release(toRelease);
        }

        public AudioPacket Get()
        {
            return audioSamplingDataPool.Get();
        }
        public void Release(AudioPacket toRelease)
        {
            audioSamplingDataPool.Release(toRelease);
        }
    }
}
