/*
 * Specialises the base data bus for audio: it accepts only AudioPacket objects while decoding,
 * throwing ArgumentException otherwise, and asks decoding to pause once eight or more packets wait
 * in the queue. OnUpdate adds nothing to the base behaviour.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SmashPlayer.Src.Common;
using SmashPlayer.Src.Core.Base;


namespace SmashPlayer.Src.Core.Audio
{
    public class AudioDataBus : DataBus
    {
        private IAudioDataBusEventDispather eventDispather;
        public AudioDataBus(IPacketReceive packetReceiver, Queue<Packet> packetQueue,IAudioDataBusEventDispather eventDispather) :
            base(packetReceiver, packetQueue)
        {
            this.eventDispather = eventDispather;
        }

        public override void OnDecodingPacket(Packet packet)
        {
            AudioPacket audioPacket = packet as AudioPacket;
            if (audioPacket == null) {
                throw new ArgumentException("Packet is Not AudioPacket");
            }
            base.OnDecodingPacket(audioPacket);
        }

        public override bool SuspendDecoding()
        {
            return this.packetQueue.Count >= 8;
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
        }
    }
}
