/*
 * Holds decoded video frames waiting to be shown, in a FIFO queue, and reports each frame to an
 * IVideoPacketEventDispatcher. A frame is reported as received when queued, played when its
 * timestamp is reached, and removed when the base Database rejects it. Play dequeues every frame
 * whose pts is at or before the play time, so frames that fell behind are still passed on in
 * order.
 */
using System;
using System.Collections.Generic;
using SmashPlayer.Src.Core.Base;

namespace SmashPlayer.Src.Core.Video
{
    public class VideoDatabase : Database
    {
        private readonly IVideoPacketEventDispatcher packetEventDispather;

        private readonly Queue<VideoPacket> packetQueue = new Queue<VideoPacket>();

        public VideoDatabase(IVideoPacketEventDispatcher packetEventDispather)
        {
            if (packetEventDispather == null)
                throw new ArgumentNullException("packetEventDispather");
            this.packetEventDispather = packetEventDispather;
        }

        public override bool hasEndPts
        {
            // The end timestamp counts as known only once decoding has finished and every queued
            // frame has been played.
            get { return packetQueue.Count == 0 && decodingFinished; }
        }

        public override bool CanPlay(float playTime)
        {
            if (packetQueue.Count == 0)
                return false;
            if (!hasPts)
                return false;
            var firstPeekPacket = packetQueue.Peek();
            // The oldest frame decides: if even it lies in the future, nothing is due.
            if (firstPeekPacket.pts > playTime)
                return false;
            return true;
        }

        public override void Play(float playTime)
        {
            if (packetQueue.Count > 0)
            {
                while (packetQueue.Count > 0)
                {
                    var packet = packetQueue.Peek();
                    if (packet.pts <= playTime)
                    {
                        packetQueue.Dequeue();
                        packetEventDispather.OnPlayed(packet);
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Accepts a new frame only while the queue is empty, so at most one decoded frame waits
        /// here.
        /// </summary>
        public override bool CanReceive()
        {
            return packetQueue.Count < 1;
        }

        public override bool OnReceive(Packet packet)
        {
            VideoPacket videoPacket = packet as VideoPacket;
            if (videoPacket == null) throw new ArgumentException("packet is not video packet");

            // A frame the base class rejects is reported as removed instead of queued; true is
            // returned either way.
            bool receiveOk = base.OnReceive(packet);
            if (!receiveOk)
            {
                packetEventDispather.OnRemoved(videoPacket);
                return true;
            }
            packetQueue.Enqueue(videoPacket);
            packetEventDispather.OnReceived(videoPacket);
            return true;
        }

        public override void Reset()
        {
            // The queue is cleared before the base reset so no earlier frame can still be played
            // afterwards.
            packetQueue.Clear();
            base.Reset();
        }
    }
}
