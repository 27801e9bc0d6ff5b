/*
 * Double-buffers audio packets in two equal-capacity AudioDataBuffer blocks, one current and one
 * background. Packets fill the current block, then spill into the background; the current block is
 * delivered fully, the background only up to a time limit, and only the current block is marked
 * played. Counts sum both blocks.
 */
using System;
using SmashPlayer.Src.Core.Base;
using UnityEngine;


namespace SmashPlayer.Src.Core.Audio
{
    public class AudioDatabase : Database
    {
        /// <summary>
        /// True only when decoding has finished and every packet in both blocks has been played.
        /// </summary>
        public override bool hasEndPts
        {
            get { return packetCount == playedPacketCount && decodingFinished; }
        }
        public int lengthSamples { get; private set; }
        public int packetCount
        {
            get
            {
                return this.GetCurrentBuffer().packetCount + this.GetBackgroundBuffer().packetCount;
            }
        }
        public int deliveredPacketCount {
            get
            {
                return this.GetCurrentBuffer().deliveredPacketCount + this.GetBackgroundBuffer().deliveredPacketCount;
            }
        }
        public int playedPacketCount
        {
            get
            {
                return this.GetCurrentBuffer().playedPacketCount + this.GetBackgroundBuffer().playedPacketCount;
            }
        }
        /// <summary>
        /// 采样数据队列
        /// </summary>
        private AudioDataBuffer[] samplingData = new AudioDataBuffer[2];
        /// <summary>
        /// 当前缓冲区
        /// </summary>
        private int samplingDataIndex = 0;
        private IAudioPacketEventDispatcher packetEventDispatcher;

        public AudioDatabase(IAudioPacketEventDispatcher packetEventDispatcher, int lengthSamples)
        {
            if (packetEventDispatcher == null)
                throw new ArgumentNullException("packetEventDispatcher");
            if (lengthSamples <= 0)
                throw new ArgumentException("lengthSamples:" + lengthSamples);
            this.packetEventDispatcher = packetEventDispatcher;
            this.lengthSamples = lengthSamples;
            samplingDataIndex = 0;
            for (int i = 0; i < 2; i++)
            {
                samplingData[i] = new AudioDataBuffer(i, this.packetEventDispatcher, this.lengthSamples);
            }
        }

        public AudioDataBuffer GetCurrentBuffer()
        {
            return samplingData[this.samplingDataIndex];
        }
        public AudioDataBuffer GetBackgroundBuffer()
        {
            int index = (this.samplingDataIndex + 1) % 2;
            return samplingData[index];
        }

        /// <summary>
        /// The index flips before SwapOut runs; SwapOut throws unless the old block is full and
        /// fully delivered, and on success resets it into the empty background block.
        /// </summary>
        public void SwapBuffers()
        {
            AudioDataBuffer current = this.GetCurrentBuffer();
            this.samplingDataIndex = (this.samplingDataIndex + 1) % 2;
            current.SwapOut();
        }

        public bool TryAddPacket(AudioPacket packet, out bool reDelivery)
        {
            reDelivery = false;
            AudioDataBuffer current = this.GetCurrentBuffer();
            AudioDataBuffer background = this.GetBackgroundBuffer();
            if (current.fillFinished && background.fillFinished)
            {
                return false;
            }
            // Current block first; the background is used only once the current block is full.
            AudioDataBuffer buffer = current.fillFinished ? background : current;
            return buffer.TryAddPacket(packet, out reDelivery);
        }

        /// <summary>
        /// Background packets must end within floor(timeSamples) samples, e.g. 3000.7 allows those
        /// ending at or before 3000; true if either block delivered something.
        /// </summary>
        public bool TryDeliver(float timeSamples)
        {
            AudioDataBuffer current = this.GetCurrentBuffer();
            AudioDataBuffer background = this.GetBackgroundBuffer();

            bool result = false;
            if (!current.deliverFinished) {
                result = current.TryDeliver();
            }

            bool backgroundDelivered = false;
            if (!background.deliverFinished)
            {
                backgroundDelivered = background.TryDeliver(Mathf.FloorToInt(timeSamples));
            }
            return result || backgroundDelivered;
        }

        public bool TryPlay(int timeSamples)
        {
            AudioDataBuffer current = this.GetCurrentBuffer();
            return current.TryPlay(timeSamples);
        }

        /// <summary>
        /// True when the packet was stored whole, or when the base class rejected it, in which case
        /// OnRemoved is raised and nothing is buffered. False means no room, or a split left the
        /// leftover samples in this packet object.
        /// </summary>
        public override bool OnReceive(Packet packet)
        {
            AudioPacket audioPacket = packet as AudioPacket;
            if (audioPacket == null)
                throw new ArgumentException("packet is not audio packet");
            bool result = base.OnReceive(packet);
            if (!result) {
                this.packetEventDispatcher.OnRemoved(audioPacket);
                return true;
            }

            bool reDelivery;
            return this.TryAddPacket(packet as AudioPacket, out reDelivery) && !reDelivery;
        }

        /// <summary>
        /// More input is accepted while fewer than 32 packets across both blocks are unplayed.
        /// </summary>
        public override bool CanReceive()
        {
            return packetCount - playedPacketCount < 32;
        }

        /// <summary>
        /// Blocks raise their pending events and OnRemoved for every packet before the base state
        /// resets.
        /// </summary>
        public override void Reset()
        {
            for (int i = 0; i < 2; i++)
            {
                this.samplingData[i].Reset();
            }
            base.Reset();
        }
    }
}
