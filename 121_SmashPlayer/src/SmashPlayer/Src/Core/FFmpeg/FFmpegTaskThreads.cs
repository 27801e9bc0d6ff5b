/*
 * Runs three background jobs for the decoder: loading the media, decoding the one frame shown
 * after a seek, and fetching the first frame of the stream. Each job works inside Main on its own
 * thread and never calls Unity directly. Results, end of stream, errors and logged exceptions all
 * go to the main thread through Loom.PostToUnity. The two decoding threads share the base's packet
 * handling. Each allocates one AVPacket and reads packets in a loop that calls CheckExit on every
 * pass. It hands each packet to DataDecoding and releases the packet in finally, however the loop
 * ends.
 */
using System;
using System.Threading;
using FFmpeg.AutoGen;
using FTThreading;
using SmashPlayer.Src.Core.Base;
using SmashPlayer.Src.Core.Exceptions;
using UnityEngine;

namespace SmashPlayer.Src.Core.FFmpeg
{
    /// <summary>
    /// Loads the media on its own thread and reports the result (a LoadMediaException holding the error, or none, and
    /// the load's id) to the decoder on the main thread.
    /// </summary>
    internal class FFmpegLoadThread : BaseThread
    {
        private readonly IDecoder decoder;
        private readonly string filePath;
        private readonly int initID;

        public FFmpegLoadThread(string id, IDecoder decoder, string filePath, int initID) : base(id)
        {
            this.decoder = decoder;
            this.filePath = filePath;
            this.initID = initID;
        }

        protected override void Main()
        {
            Exception error = null;
            try
            {
                decoder.Load(filePath);
            }
            catch (Exception e)
            {
                error = e;
            }
            // A load that was asked to stop is dropped, so it never reaches OnLoadFinished. A
            // finished load is always reported wrapped in LoadMediaException, with a null error
            // when the load succeeded.
            if (!stopRequested)
                Loom.PostToUnity(decoder.OnLoadFinished, new LoadMediaException(initID, error), true);
        }
    }

    /// <summary>
    /// Decodes from the thread's seek until one packet is on the bus (the picture shown while paused), then ends.
    /// </summary>
    internal class FFmpegSeekDecodingThread : FFmpegDecodingThread
    {
        public FFmpegSeekDecodingThread(string id, IDataBus dataBus, IDecoder decoder, int seekID, float seekFrameTimeMs)
            : base(id, dataBus, decoder, seekID, seekFrameTimeMs)
        {
        }

        protected override unsafe void Main()
        {
            if (!ffmpegDecoder.Initialized)
                return;
            AVPacket* packet = AllocateAvPacket();
            try
            {
                int seekID;
                // The input is moved to the thread's seek target before anything is read. The
                // seekID this gives back is passed with every packet to DataDecoding below.
                SeekFrame(seekFilter, out seekID);
                while (true)
                {
                    CheckExit();
                    var ret = ReadFrame(packet);
                    if (ret >= 0)
                    {
                        // A positive result from DataDecoding ends the thread after that packet.
                        // Zero or less keeps reading.
                        if (DataDecoding(packet, seekFilter, seekID, 0) > 0)
                            break;
                        continue;
                    }
                    // A negative read ends the loop either way. End of file reports the decode as
                    // finished, and any other code goes to OnDecodingError together with the code.
                    if (ret == ffmpeg.AVERROR_EOF)
                        Loom.PostToUnity(ffmpegDecoder.OnDecodeFinished, true);
                    else
                        Loom.PostToUnity(ffmpegDecoder.OnDecodingError, ret, true);
                    break;
                }
            }
            catch (NormalExitException)
            {
            }
            catch (Exception e)
            {
                // Any other exception is only logged on the main thread; the decoder gets no
                // finished or error call in that case.
                Loom.PostToUnity(() => Debug.LogError("SeekDecodingThread Error:" + e), true);
            }
            finally
            {
                // Runs on every exit path, so the packet allocated above is always released.
                ReleseAvPacket(packet);
            }
        }
    }

    /// <summary>
    /// Decodes the first frame of the stream for the decoder's first-frame event, then moves the input back to its start.
    /// </summary>
    internal class FFmpegGetFirstFrameThread : FFmpegDecodingThread
    {
        /// <summary>
        /// Keeps only the first packet decoded and ignores later ones. SuspendDecoding answers true
        /// once a packet is held, and Reset empties it again.
        /// </summary>
        private sealed class FirstFrameBus : IDataBus
        {
            public Packet packet;
            public bool SuspendDecoding() { return packet != null; }
            public void OnDecodingPacket(Packet p) { if (packet == null) packet = p; }
            public void OnUpdate() { }
            public void Reset() { packet = null; }
        }

        /// <summary>
        /// Uses its own FirstFrameBus in place of a shared bus. It starts from the decoder's
        /// current seekID, with -1 as the seek frame time.
        /// </summary>
        public FFmpegGetFirstFrameThread(string id, IDecoder decoder) : base(id, new FirstFrameBus(), decoder, decoder.seekID, -1f)
        {
        }

        protected override unsafe void Main()
        {
            if (!ffmpegDecoder.Initialized)
                return;
            var bus = (FirstFrameBus)dataBus;
            AVPacket* packet = AllocateAvPacket();
            try
            {
                // Reads until the bus has captured a packet. A failed read, whether end of file or
                // another error, stops early, and OnGetFirstFrame then receives a null packet.
                while (bus.packet == null)
                {
                    CheckExit();
                    var ret = ReadFrame(packet);
                    if (ret < 0)
                        break;
                    DataDecoding(packet, seekFilter, initSeekID, 0);
                }
                ((IFFmpegPacketDecoder)ffmpegDecoder).Seek(0f);
                // The input has just been sought back to 0, so later decoding starts from the
                // beginning and not after the frame read here.
                Loom.PostToUnity(ffmpegDecoder.OnGetFirstFrame, bus.packet, true);
            }
            catch (NormalExitException)
            {
            }
            catch (Exception e)
            {
                Loom.PostToUnity(() => Debug.LogError("GetFirstFrameThread Error:" + e), true);
            }
            finally
            {
                ReleseAvPacket(packet);
            }
        }
    }
}
