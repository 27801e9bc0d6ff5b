using System;
using FFmpeg.AutoGen;
using FTThreading;
using SmashPlayer.Src.Core.Base;

namespace SmashPlayer.Src.Core.FFmpeg
{
    /// <summary>
    /// A decoder implementing this turns one packet of its stream into packets on the data bus.
    /// </summary>
    internal unsafe interface IFFmpegPacketDecoder
    {
        /// <summary>Decodes packet; the frames not filtered out go to dataBus as group groupID, ids from cursor on. Returns how many.</summary>
        int DecodePacket(AVPacket* packet, IPtsFilter filter, int groupID, int cursor, IDataBus dataBus);

        /// <summary>Moves the input to timeS (seconds) and flushes the codec.</summary>
        bool Seek(float timeS);
    }

    /// <summary>
    /// Base of the decoding threads: the decoder and bus they work for, the seek they start with (seekFrameTimeMs; a
    /// negative time is none) and the seek group their packets belong to. After a seek, the first packet put on the bus
    /// reports the seek complete on the main thread.
    /// </summary>
    internal abstract class FFmpegDecodingThread : BaseThread
    {
        protected IDataBus dataBus { get; private set; }
        protected FFmpegDecoder ffmpegDecoder { get; private set; }
        protected int initSeekID { get; private set; }
        protected float seekFrameTimeMs { get; private set; }
        protected SeekFilter seekFilter { get; private set; }

        private bool seekPending;
        private bool seekReportPending;

        protected FFmpegDecodingThread(string id, IDataBus dataBus, IDecoder decoder, int seekID, float seekFrameTimeMs)
            : base(id)
        {
            this.dataBus = dataBus;
            ffmpegDecoder = decoder as FFmpegDecoder;
            if (ffmpegDecoder == null)
                throw new ArgumentException("decoder is not a FFmpegDecoder");
            initSeekID = seekID;
            this.seekFrameTimeMs = seekFrameTimeMs;
            seekFilter = new SeekFilter();
            seekPending = seekFrameTimeMs >= 0;
        }

        private IFFmpegPacketDecoder packetDecoder
        {
            get { return (IFFmpegPacketDecoder)ffmpegDecoder; }
        }

        protected void CheckExit()
        {
            if (stopRequested)
                throw new NormalExitException(id);
        }

        /// <summary>
        /// Does the thread's seek once: the input moves to the time, and packets ending before it are filtered out.
        /// </summary>
        protected bool SeekFrame(SeekFilter filter, out int newSeekID)
        {
            newSeekID = initSeekID;
            if (!seekPending)
                return false;
            seekPending = false;
            float timeS = seekFrameTimeMs / 1000f;
            packetDecoder.Seek(timeS);
            filter.seekTimeS = timeS;
            seekReportPending = true;
            return true;
        }

        protected unsafe AVPacket* AllocateAvPacket()
        {
            return ffmpeg.av_packet_alloc();
        }

        protected unsafe void ReleseAvPacket(AVPacket* packet)
        {
            ffmpeg.av_packet_free(&packet);
        }

        protected unsafe int ReadFrame(AVPacket* packet)
        {
            return ffmpeg.av_read_frame(ffmpegDecoder.formatContext, packet);
        }

        /// <summary>Decodes a packet of this decoder's stream; other streams' packets are skipped. Returns the packets made.</summary>
        protected unsafe int DataDecoding(AVPacket* packet, IPtsFilter filter, int seekID, int cursor)
        {
            try
            {
                if (!ffmpegDecoder.CanDecode(packet))
                    return 0;
                int count = packetDecoder.DecodePacket(packet, filter, seekID, cursor, dataBus);
                if (count > 0 && seekReportPending)
                {
                    seekReportPending = false;
                    Loom.PostToUnity(ffmpegDecoder.OnSeekComplete, seekFrameTimeMs / 1000f, true);
                }
                return count;
            }
            finally
            {
                ffmpeg.av_packet_unref(packet);
            }
        }
    }
}
