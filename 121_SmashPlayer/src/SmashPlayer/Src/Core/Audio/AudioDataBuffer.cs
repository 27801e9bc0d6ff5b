/*
 * Holds one fixed-capacity block of audio packets laid end to end, each starting where the
 * previous one ended, and moves each packet through added, delivered and played stages with a
 * dispatcher event per stage. A packet that would overrun the capacity is split so the block fills
 * exactly. Delivery proceeds from the first packet, and play marking never passes an undelivered
 * packet. SwapOut empties the block only once it is full and fully delivered.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SmashPlayer.Src.Core.Audio
{
    public class AudioDataBuffer
    {
        private IAudioPacketEventDispatcher packetEventDispatcher;
        public int bufferIndex { get; private set; }
        public bool fillFinished
        {
            get { return this.filledLengthSamples == this.lengthSamples; }
        }
        /// <summary>
        /// Needs full first, so a partly filled block whose packets have all been delivered still
        /// reports false.
        /// </summary>
        public bool deliverFinished
        {
            get { return fillFinished && this.deliveredLengthSamples == this.filledLengthSamples; }
        }
        public int filledLengthSamples { get; private set; }
        public int deliveredLengthSamples { get; private set; }
        public int lengthSamples { get; private set; }
        public int packetCount { get { return packets.Count; } }
        public int deliveredPacketCount { get; private set; }
        public int playedPacketCount { get; private set; }

        public List<AudioPacket> packets { get; private set; }

        public AudioDataBuffer(int bufferIndex, IAudioPacketEventDispatcher packetEventDispatcher, int audioClipLengthSamples)
        {
            if (packetEventDispatcher == null)
                throw new ArgumentNullException("packetEventDispatcher");
            if (audioClipLengthSamples <= 0)
                throw new ArgumentException("audioClipLengthSamples:" + audioClipLengthSamples);
            packets = new List<AudioPacket>();
            this.bufferIndex = bufferIndex;
            this.lengthSamples = audioClipLengthSamples;
            this.packetEventDispatcher = packetEventDispatcher;
        }

        /// <summary>
        /// Gives every packet any of the added, delivered and played events it has missed, in that
        /// order, then OnRemoved, so listeners see each stage once before the packet leaves;
        /// counters are zeroed afterwards.
        /// </summary>
        public void Reset()
        {
            for (int i = 0; i < packets.Count; i++)
            {
                AudioPacket packet = packets[i];
                if (!packet.hasBeenAdded)
                {
                    packet.hasBeenAdded = true;
                    this.packetEventDispatcher.OnAdded(packet);
                }
                if (!packet.hasBeenDeliverd)
                {
                    packet.hasBeenDeliverd = true;
                    this.packetEventDispatcher.OnDelivered(packet);
                }
                if (!packet.hasBeenPlayed)
                {
                    packet.hasBeenPlayed = true;
                    this.packetEventDispatcher.OnPlayed(packet);
                }
                this.packetEventDispatcher.OnRemoved(packet);
            }
            this.packets.Clear();
            filledLengthSamples = 0;
            deliveredLengthSamples = 0;
            deliveredPacketCount = 0;
            playedPacketCount = 0;
        }

        public void SwapOut()
        {
            if (!fillFinished)
                throw new Exception("fill not finished");
            if (!deliverFinished)
                throw new Exception("delivered not finished");
            this.Reset();
        }

        /// <summary>
        /// Returns false when already full or a split fails. With capacity 65536 and 60000 filled,
        /// an 8000-sample packet is split: the 5536 samples that fit are stored and fill the block,
        /// while the caller's object keeps the last 2464 and reDelivery is true.
        /// </summary>
        public bool TryAddPacket(AudioPacket packet, out bool reDelivery)
        {
            reDelivery = false;

            if (packets.Contains(packet))
                throw new ArgumentException("Has Contains Packet:packet");
            if (this.fillFinished)
            {
                return false;
            }
            if (filledLengthSamples + packet.lengthSamples > this.lengthSamples)
            {
                int remainLengthSamples = this.lengthSamples - filledLengthSamples;
                AudioPacket remainPacket;
                bool result = AudioPacket.Divide(packet, remainLengthSamples, out remainPacket);
                if (!result)
                {
                    return false;
                }
                reDelivery = true;
                // Divide left the head in packet and the tail in remainPacket; the swap moves the
                // tail back into the caller's object so the stored object is the head.
                AudioPacket.Swap(packet, remainPacket);
                packet = remainPacket;

                this.filledLengthSamples = lengthSamples;
            }
            else {
                this.filledLengthSamples += packet.lengthSamples;
            }

            if (packets.Count == 0)
            {
                packet.offsetSamples = 0;
            }
            else
            {
                AudioPacket lastPacket = packets[packets.Count - 1];
                packet.offsetSamples = lastPacket.offsetSamples + lastPacket.lengthSamples;
            }
            packet.bufferIndex = this.bufferIndex;
            packets.Add(packet);
            packet.hasBeenAdded = true;
            this.packetEventDispatcher.OnAdded(packet);
            return true;

        }

        public bool TryDeliver()
        {
            return this.TryDeliver(-1);
        }

        /// <summary>
        /// Delivers undelivered packets in list order; a non-negative timeSamples stops at the
        /// first packet ending past it. With three 1000-sample packets and 2500, the packets ending
        /// at 1000 and 2000 are delivered and the walk stops before the one ending at 3000.
        /// </summary>
        public bool TryDeliver(int timeSamples)
        {
            if (this.deliveredLengthSamples > this.filledLengthSamples) return false;
            bool result = false;
            int bufferedLengthSamples = 0;
            for (int i = 0; i < packets.Count; i++)
            {
                AudioPacket p = packets[i];
                if (timeSamples >= 0 && bufferedLengthSamples + p.lengthSamples > timeSamples) {
                    break;
                }
                if (!p.hasBeenDeliverd)
                {
                    this.deliveredPacketCount ++;
                    p.hasBeenDeliverd = true;
                    this.packetEventDispatcher.OnDelivered(p);
                    // The end of the newest delivered packet, which deliverFinished compares with
                    // the filled total.
                    this.deliveredLengthSamples = p.offsetSamples + p.lengthSamples;
                    result = true;
                }
                bufferedLengthSamples += p.lengthSamples;
            }
            return result;
        }

        /// <summary>
        /// Marks delivered packets as played once timeSamples reaches their end, e.g. a packet at
        /// offset 1024 with 1024 samples needs 2048 or more; stops at the first undelivered packet.
        /// </summary>
        public bool TryPlay(int timeSamples)
        {
            bool result = false;
            for (int i = 0; i < packets.Count; i++)
            {
                AudioPacket packet = packets[i];
                if (!packet.hasBeenDeliverd) {
                    break;
                }
                if (!packet.hasBeenPlayed) {
                    if (packet.offsetSamples + packet.lengthSamples <= timeSamples) {
                        packet.hasBeenPlayed = true;
                        this.playedPacketCount ++;
                        this.packetEventDispatcher.OnPlayed(packet);
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Half-open match, offset inclusive and end exclusive; null past the filled region.
        /// </summary>
        public AudioPacket GetPacket(int samplingIndex)
        {
            for (int i = 0; i < packets.Count; i++)
            {
                AudioPacket packet = packets[i];
                if (packet.offsetSamples <= samplingIndex && packet.offsetSamples + packet.lengthSamples > samplingIndex)
                {
                    return packet;
                }
            }
            return null;
        }

        public AudioPacket GetPacket(float pts)
        {
            for (int i = 0; i < this.packets.Count; i++)
            {
                AudioPacket packet = this.packets[i];
                if (packet.pts <= pts && packet.pts + packet.duration > pts)
                {
                    return packet;
                }
            }
            return null;
        }

        /// <summary>
        /// Interpolates a time inside the matching packet; both range ends match, so a boundary
        /// position resolves to the earlier packet. A packet at offset 0 with 1000 samples, pts 2.0
        /// and duration 0.5 gives 2.125 at position 250. Returns false with pts 0 when empty or
        /// beyond all packets.
        /// </summary>
        [Obsolete("Method GetPts has been deprecated, Using GetPacket().GetPts instead.")]
        public bool GetPts(float timeSamples, out float pts)
        {
            pts = 0;
            if (this.packets.Count == 0)
                return false;
            int offsetSamples = 0;
            for (int i = 0; i < this.packets.Count; i++)
            {
                int lengthSamples = this.packets[i].lengthSamples;
                if (timeSamples >= offsetSamples && timeSamples <= offsetSamples + lengthSamples)
                {
                    float ptS = this.packets[i].pts;
                    float duration = this.packets[i].duration;
                    float p = (timeSamples - offsetSamples) / lengthSamples;
                    pts = ptS + p * duration;

                    return true;
                }
                offsetSamples += lengthSamples;
            }
            return false;
        }
    }
}
