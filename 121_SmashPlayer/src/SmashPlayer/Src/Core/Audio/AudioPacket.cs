/*
 * A decoded audio packet with a float sample array, sample length, channel count, position in a
 * buffer and lifecycle flags. The static helpers let a buffer split a packet and exchange the
 * contents of two packet objects with timing kept consistent, and two methods convert between
 * sample indexes and times.
 */
using System;
using System.Text;
using SmashPlayer.Src.Core.Base;
using UnityEngine;

namespace SmashPlayer.Src.Core.Audio
{
    public class AudioPacket : Packet
    {
        public float[] samplingData;
        public int lengthSamples;
        public int channels;
        public int offsetSamples;
        public int bufferIndex;
        public bool hasBeenAdded;
        public bool hasBeenDeliverd;
        public bool hasBeenPlayed;

        /// <summary>
        /// bufferIndex -1 marks the packet as stored in no buffer.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            this.samplingData = null;
            this.lengthSamples = 0;
            this.channels = 0;
            this.offsetSamples = 0;
            this.bufferIndex = -1;
            this.hasBeenAdded = false;
            this.hasBeenDeliverd = false;
            this.hasBeenPlayed = false;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("[");
            sb.Append(" id:" + this.id);
            sb.Append(" groupID:" + this.groupID);
            sb.Append(" c:" + this.channels);
            sb.Append(" d(s):" + this.duration);
            sb.Append(" pts:" + this.pts);
            sb.Append(" l:" + this.lengthSamples);
            sb.Append(" os:" + this.offsetSamples);
            sb.Append(" bufferIndex:" + this.bufferIndex);
            sb.Append(" added:" + this.hasBeenAdded);
            sb.Append(" delivered:" + this.hasBeenDeliverd);
            sb.Append(" played:" + this.hasBeenPlayed);
            sb.Append("]");
            return sb.ToString();
        }

        /// <summary>
        /// Takes an index local to this packet, 0 to lengthSamples - 1, and returns the time at the
        /// end of that sample: with pts 1.0, duration 0.1 and 4 samples, index 0 gives 1.025 and
        /// index 3 gives 1.1.
        /// </summary>
        public float GetPts(int timeSamples)
        {
            if (timeSamples < 0 || timeSamples >= lengthSamples)
                throw new ArgumentOutOfRangeException("timeSamples");
            float offset = (timeSamples + 1) / (float)this.lengthSamples;
            return this.pts + offset * this.duration;
        }

        /// <summary>
        /// Takes a time relative to the packet start, in [0, duration), and returns a
        /// buffer-relative position: offsetSamples 1000, 400 samples, duration 0.2 and time 0.05
        /// give 1100.
        /// </summary>
        public int GetTimeSamples(float pts)
        {
            if (pts < 0 || pts >= this.duration) throw new ArgumentOutOfRangeException("pts");

            float offset = pts / this.duration;

            offset = Mathf.Clamp01(offset);

            int timeSamples = this.offsetSamples +Mathf.FloorToInt(offset * this.lengthSamples);       
            return timeSamples;
        }

        /// <summary>
        /// bufferIndex and hasBeenAdded also stay with each object.
        /// </summary>
        public static void Swap(AudioPacket src, AudioPacket dst)
        {
            //DO NOT SWAP id,groupid
            SmashPlayerUtil.Swap(ref src.samplingData, ref dst.samplingData);
            SmashPlayerUtil.Swap(ref src.pts, ref dst.pts);
            SmashPlayerUtil.Swap(ref src.lengthSamples, ref dst.lengthSamples);
            SmashPlayerUtil.Swap(ref src.duration, ref dst.duration);
            SmashPlayerUtil.Swap(ref src.channels, ref dst.channels);
            SmashPlayerUtil.Swap(ref src.offsetSamples, ref dst.offsetSamples);
            SmashPlayerUtil.Swap(ref src.hasBeenDeliverd, ref dst.hasBeenDeliverd);
            SmashPlayerUtil.Swap(ref src.hasBeenPlayed, ref dst.hasBeenPlayed);
        }

        /// <summary>
        /// The original keeps the first lengthSamples samples and the new packet the rest, with
        /// durations split in proportion and the tail's pts where the head ends. False when
        /// lengthSamples is 0 or not shorter than the packet. Splitting 1000 two-channel samples of
        /// 0.02 s at 600 gives 1200 floats for 0.012 s and 800 floats for 0.008 s.
        /// </summary>
        public static bool Divide(AudioPacket samplingData, int lengthSamples, out AudioPacket otherSamplingData)
        {
            otherSamplingData = null;
            if (lengthSamples == 0 || samplingData.lengthSamples <= lengthSamples) return false;

            otherSamplingData = new AudioPacket();

            int orginalLengthSamples = samplingData.lengthSamples;

            otherSamplingData.lengthSamples = samplingData.lengthSamples - lengthSamples;
            samplingData.lengthSamples = lengthSamples;

            float originalDuration = samplingData.duration;

            samplingData.duration = (float)lengthSamples / orginalLengthSamples * originalDuration;
            otherSamplingData.duration = originalDuration - samplingData.duration;

            otherSamplingData.pts = samplingData.pts + samplingData.duration;

            float[] src = samplingData.samplingData;
            float[] dst = new float[lengthSamples * samplingData.channels];
            // Bytes per element, since BlockCopy counts offsets and lengths in bytes.
            int srcDecimal = System.Buffer.ByteLength(dst) / dst.Length;
            float[] dstOther = new float[otherSamplingData.lengthSamples * samplingData.channels];
            int dstOtherDecimal = System.Buffer.ByteLength(dstOther) / dstOther.Length;
            System.Buffer.BlockCopy(src, 0, dst, 0, dst.Length * srcDecimal);
            System.Buffer.BlockCopy(src, dst.Length * srcDecimal, dstOther, 0, dstOther.Length * dstOtherDecimal);

            samplingData.samplingData = dst;
            otherSamplingData.samplingData = dstOther;
            otherSamplingData.channels = samplingData.channels;

            return true;
        }
    }
}
