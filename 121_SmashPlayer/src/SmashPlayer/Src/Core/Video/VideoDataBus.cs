/*
 * Video data bus that accepts only VideoPackets for decoding. It asks the decoder to pause
 * whenever any packet is waiting in its queue, which limits buffering between decoder and database
 * to one frame.
 */
using System.Collections.Generic;
using SmashPlayer.Src.Core.Base;

namespace SmashPlayer.Src.Core.Video
{
    public class VideoDataBus : DataBus
    {
        private readonly IVideoDataBusEventDispather eventDispather;

        public VideoDataBus(IPacketReceive packetReceiver, Queue<Packet> packetQueue,
            IVideoDataBusEventDispather eventDispather) : base(packetReceiver, packetQueue)
        {
            this.eventDispather = eventDispather;
        }

        #region override IPacketSend

        public override void OnDecodingPacket(Packet packet)
        {
            var videoPakcet = packet as VideoPacket;
            if (videoPakcet == null)
            {
                throw new System.ArgumentException("Packet is Not VideoPacket");
            }

            base.OnDecodingPacket(videoPakcet);
        }

        #endregion

        #region override IDecodingControl

        /// <summary>
        /// Read by the decoding thread's SyncPlaying, which sleeps in 5 ms steps while this is
        /// true.
        /// </summary>
        public override bool SuspendDecoding()
        {
            return packetQueue.Count >= 1;
        }

        #endregion


        #region override IUpdatable

        public override void OnUpdate()
        {
            base.OnUpdate();
        }

        #endregion
    }
}
