/*
 * Playback decoding loop run on a worker thread. It reads packets, hands each to DataDecoding, and
 * after every batch that produced packets it waits until the data bus stops asking to suspend, so
 * decoding keeps pace with playback. A seek detected between reads switches to the new seek ID and
 * restarts the packet cursor. End of file notifies the decoder and posts OnDecodeFinished to the
 * Unity thread. Any other read error posts OnDecodingError and ends the thread through the general
 * catch. The native packet is released on every exit path.
 */
using System;
using System.Threading;
using FFmpeg.AutoGen;
using FTThreading;
using SmashPlayer.Src.Core.Base;
using UnityEngine;

namespace SmashPlayer.Src.Core.FFmpeg
{
    internal class FFmpegPlayDecodingThread : FFmpegDecodingThread
    {
        public FFmpegPlayDecodingThread(string id, IDataBus dataBus, IDecoder decoder, int seekID, float seekFrameTimeMs)
            : base(id, dataBus, decoder, seekID, seekFrameTimeMs)
        {
        }

        protected override unsafe void Main()
        {
            // An uninitialised decoder has nothing to read, so the thread ends before allocating a
            // packet.
            if (!ffmpegDecoder.Initialized)
                return;

            AVPacket* packet = AllocateAvPacket();
            try
            {
                int seekID = initSeekID;
                // Packets produced since the start or the last seek; after batches of 1, 1 and 2
                // it is 4, and a seek sets it back to 0.
                int cursor = 0;
                while (true)
                {
                    CheckExit();

                    int newSeekID;
                    if (SeekFrame(seekFilter, out newSeekID))
                    {
                        seekID = newSeekID;
                        cursor = 0;
                    }

                    var ret = ReadFrame(packet);
                    if (ret >= 0)
                    {
                        int packetListCount = DataDecoding(packet, seekFilter, seekID, cursor);
                        if (packetListCount > 0)
                        {
                            cursor += packetListCount;
                            SyncPlaying();
                        }
                        continue;
                    }
                    // End of file is the only negative read result treated as normal completion;
                    // the current seek ID is passed as the packet group ID.
                    if (ret == ffmpeg.AVERROR_EOF)
                    {
                        ffmpegDecoder.OnDecodeCompleted(dataBus, seekID);
                        Loom.PostToUnity(ffmpegDecoder.OnDecodeFinished, true);
                        break;
                    }

                    // The exception thrown next is caught by the general catch below and logged on
                    // the Unity thread, so it does not leave Main.
                    Loom.PostToUnity(ffmpegDecoder.OnDecodingError, ret, true);
                    throw new ApplicationException("Read frame error:" + ret);
                }
            }
            catch (NormalExitException normalExit)
            {
                Loom.PostToUnity(() => Debug.Log("DecodeMediaThread Exit:" + normalExit), true);
            }
            catch (ThreadInterruptedException interruptedException)
            {
                Loom.PostToUnity(() => Debug.Log(GetType() + " Interrupt:" + interruptedException.Message +
                                                 interruptedException.StackTrace), true);
            }
            catch (Exception e)
            {
                Loom.PostToUnity(() => Debug.LogError("DecodeMediaThread Error:" + e +"," + e.StackTrace), true);
            }
            finally
            {
                ReleseAvPacket(packet);
            }
        }

        

        /// <summary>
        /// Polls every 5 ms while the data bus wants decoding suspended, checking for exit on each
        /// pass so a stop is not held up by a consumer that has stalled. With VideoDataBus this
        /// waits while any packet is queued, keeping decoding at most one frame ahead.
        /// </summary>
        private void SyncPlaying()
        {
            // Control the speed of demux and decode.
            while (true)
            {
                CheckExit();

                if (dataBus.SuspendDecoding())
                {
                    Thread.Sleep(5);
                }
                else
                {
                    break;
                }
            }
        }
    }
}
