using System;
using System.IO;
using NAudio.Wave;
using NLayer;
using MpegLayer = NLayer.MpegLayer;
using MpegVersion = NLayer.MpegVersion;

namespace AudioDecode.Wave
{
    /// <summary>
    /// An MP3 file as 16-bit PCM: NAudio's reader finds the frames (its table of contents gives the length, TotalTime),
    /// and each frame is decoded by NLayer's managed decoder instead of the Windows ACM codec, so it reads on any
    /// platform.
    /// </summary>
    public class Mp3FileReader : Mp3FileReaderBase
    {
        public Mp3FileReader(Stream inputStream) : base(inputStream, format => new FrameDecompressor(format))
        {
        }

        public Mp3FileReader(string mp3FileName) : base(mp3FileName, format => new FrameDecompressor(format))
        {
        }

        /// <summary>
        /// Decodes one NAudio frame with NLayer into 16-bit samples.
        /// </summary>
        private class FrameDecompressor : IMp3FrameDecompressor
        {
            private readonly MpegFrameDecoder _decoder = new MpegFrameDecoder();
            private readonly FrameBits _frame = new FrameBits();
            private float[] _samples = new float[1152 * 2];

            public FrameDecompressor(WaveFormat sourceFormat)
            {
                OutputFormat = new WaveFormat(sourceFormat.SampleRate, 16, sourceFormat.Channels);
            }

            public WaveFormat OutputFormat { get; }

            public int DecompressFrame(Mp3Frame frame, byte[] dest, int destOffset)
            {
                _frame.Frame = frame;
                var needed = frame.SampleCount * OutputFormat.Channels;
                if (_samples.Length < needed)
                {
                    _samples = new float[needed];
                }

                var count = _decoder.DecodeFrame(_frame, _samples, 0);
                for (var i = 0; i < count; i++)
                {
                    var value = (short) Math.Max(short.MinValue, Math.Min(short.MaxValue, Math.Round(_samples[i] * short.MaxValue)));
                    dest[destOffset + i * 2] = (byte) value;
                    dest[destOffset + i * 2 + 1] = (byte) (value >> 8);
                }

                return count * 2;
            }

            public void Reset()
            {
                _decoder.Reset();
            }

            public void Dispose()
            {
            }
        }

        /// <summary>
        /// An NAudio frame as NLayer reads it: the header fields and its bits after the header (and CRC).
        /// </summary>
        private class FrameBits : IMpegFrame
        {
            private int _bitPosition;

            public Mp3Frame Frame;

            public int SampleRate => Frame.SampleRate;
            public int SampleRateIndex => (Frame.RawData[2] >> 2) & 3;
            public int FrameLength => Frame.FrameLength;
            public int BitRate => Frame.BitRate;

            public MpegVersion Version =>
                Frame.MpegVersion == NAudio.Wave.MpegVersion.Version1 ? MpegVersion.Version1 :
                Frame.MpegVersion == NAudio.Wave.MpegVersion.Version2 ? MpegVersion.Version2 :
                Frame.MpegVersion == NAudio.Wave.MpegVersion.Version25 ? MpegVersion.Version25 : MpegVersion.Unknown;

            public MpegLayer Layer =>
                Frame.MpegLayer == NAudio.Wave.MpegLayer.Layer1 ? MpegLayer.LayerI :
                Frame.MpegLayer == NAudio.Wave.MpegLayer.Layer2 ? MpegLayer.LayerII :
                Frame.MpegLayer == NAudio.Wave.MpegLayer.Layer3 ? MpegLayer.LayerIII : MpegLayer.Unknown;

            // Both libraries number the channel modes alike: stereo, joint stereo, dual channel, mono.
            public MpegChannelMode ChannelMode => (MpegChannelMode) (int) Frame.ChannelMode;
            public int ChannelModeExtension => Frame.ChannelExtension;
            public int SampleCount => Frame.SampleCount;
            public int BitRateIndex => Frame.BitRateIndex;
            public bool IsCopyrighted => Frame.Copyright;
            public bool HasCrc => Frame.CrcPresent;
            public bool IsCorrupted => false;

            public void Reset()
            {
                _bitPosition = (Frame.CrcPresent ? 6 : 4) * 8;
            }

            public int ReadBits(int bitCount)
            {
                var data = Frame.RawData;
                var value = 0;
                for (var i = 0; i < bitCount; i++, _bitPosition++)
                {
                    var index = _bitPosition >> 3;
                    var bit = index < data.Length ? (data[index] >> (7 - (_bitPosition & 7))) & 1 : 0;
                    value = (value << 1) | bit;
                }

                return value;
            }
        }
    }
}
