/*
 * Opens one FFmpeg stream, video or audio, and turns its packets into frames the player can use.
 * Load opens the input through the base class and picks the best stream of the decoder's type with
 * FFmpegStreamOpener. It then records size, or channels and rate, plus the duration, and builds a
 * converter: swscale for video, or the resampler from FFmpegUtil.SetupAudioContext for audio.
 * DecodePacket sends one packet, drains every frame it yields and skips those the filter rejects;
 * it converts the rest into new VideoPacket or AudioPacket buffers and hands each to the data bus.
 * UnLoad frees the converter before the base class releases the rest, and Seek goes through
 * FFmpegUtil.SeekFrame.
 */
using System;
using FFmpeg.AutoGen;
using SmashPlayer.Src.Core.Audio;
using SmashPlayer.Src.Core.Base;
using SmashPlayer.Src.Core.Video;

namespace SmashPlayer.Src.Core.FFmpeg
{
    internal static class FFmpegStreamOpener
    {
        /// <summary>Finds the best stream of the type and opens its decoder; throws when there is none.</summary>
        public static unsafe AVCodecContext* Open(AVFormatContext* formatContext, AVMediaType type, out int streamIndex)
        {
            AVCodec* codec = null;
            // Returns the stream index, negative when the input has no stream of this type, and
            // fills codec with that stream's decoder.
            streamIndex = ffmpeg.av_find_best_stream(formatContext, type, -1, -1, &codec, 0);
            if (streamIndex < 0)
                throw new ApplicationException(type + ":no stream found");
            AVCodecContext* codecContext = ffmpeg.avcodec_alloc_context3(codec);
            // The stream's codec parameters are copied into the context before it is opened; a
            // negative result from either step throws.
            if (ffmpeg.avcodec_parameters_to_context(codecContext, formatContext->streams[streamIndex]->codecpar) < 0 ||
                ffmpeg.avcodec_open2(codecContext, codec, null) < 0)
                throw new ApplicationException(type + ":open codec failed");
            return codecContext;
        }

        /// <summary>The stream's length in seconds, else the input's; 0 when neither is known.</summary>
        public static unsafe float Duration(AVFormatContext* formatContext, AVStream* stream)
        {
            // Stream duration counts time_base units, with AV_NOPTS_VALUE marking it unknown:
            // 900000 with a time base of 1/90000 gives 10 s.
            if (stream->duration > 0 && stream->duration != ffmpeg.AV_NOPTS_VALUE)
                return (float)(stream->duration * FFmpegUtil.av_q2d(stream->time_base));
            // The input's duration is in AV_TIME_BASE units (microseconds), so 5000000 gives 5 s.
            if (formatContext->duration > 0 && formatContext->duration != ffmpeg.AV_NOPTS_VALUE)
                return (float)(formatContext->duration / (double)ffmpeg.AV_TIME_BASE);
            return 0f;
        }
    }

    /// <summary>
    /// Decodes the video stream into RGBA frames of the picture's size (VideoPackets).
    /// </summary>
    public class FFmpegVideoDecoder : FFmpegDecoder, IFFmpegPacketDecoder
    {
        private unsafe SwsContext* swsContext;

        public FFmpegVideoDecoder() : base(AVMediaType.AVMEDIA_TYPE_VIDEO)
        {
            mediaInfo = new VideoInfo();
        }

        private VideoInfo videoInfo { get { return (VideoInfo)mediaInfo; } }

        public override unsafe void Load(string filePath)
        {
            base.Load(filePath);
            int index;
            codecContext = FFmpegStreamOpener.Open(formatContext, mediaType, out index);
            streamIndex = index;
            stream = formatContext->streams[index];
            decodedFrame = ffmpeg.av_frame_alloc();
            videoInfo.width = codecContext->width;
            videoInfo.height = codecContext->height;
            videoInfo.durationS = FFmpegStreamOpener.Duration(formatContext, stream);
            videoInfo.hasDuration = videoInfo.durationS > 0;
            // Source and target share width and height, so only the pixel format changes.
            swsContext = ffmpeg.sws_getContext(codecContext->width, codecContext->height, codecContext->pix_fmt,
                codecContext->width, codecContext->height, FFmpegUtil.convertToPixFmt, 2 /* SWS_BILINEAR */, null, null, null);
            if (swsContext == null)
                throw new ApplicationException(mediaType + ":sws_getContext failed");
        }

        public override unsafe void UnLoad()
        {
            // Set to null after freeing, so a second UnLoad does not free it twice.
            if (swsContext != null)
            {
                ffmpeg.sws_freeContext(swsContext);
                swsContext = null;
            }
            base.UnLoad();
        }

        unsafe int IFFmpegPacketDecoder.DecodePacket(AVPacket* packet, IPtsFilter filter, int groupID, int cursor, IDataBus dataBus)
        {
            int count = 0;
            // A rejected packet yields no frames, and the 0 reports that nothing was delivered.
            if (ffmpeg.avcodec_send_packet(codecContext, packet) < 0)
                return 0;
            // One packet can give several frames or none yet; the loop takes each until the
            // decoder has none ready.
            while (ffmpeg.avcodec_receive_frame(codecContext, decodedFrame) == 0)
            {
                double pts = FFmpegUtil.GetPts(packet, decodedFrame, stream->time_base);
                double duration = decodedFrame->pkt_duration * FFmpegUtil.av_q2d(stream->time_base);
                // A filtered frame does not raise count, so ids counted from cursor stay
                // consecutive across the frames delivered.
                if (filter != null && filter.Filter(pts, duration))
                    continue;
                int width = codecContext->width, height = codecContext->height;
                // 4 bytes per pixel: 1920×1080 gives 8294400 bytes.
                var videoPacket = new VideoPacket
                {
                    id = cursor + count, groupID = groupID, pts = (float)pts, duration = (float)duration,
                    width = width, height = height, buffer = new byte[width * height * 4],
                };
                fixed (byte* dst = videoPacket.buffer)
                {
                    // The frame is written into the pinned buffer as a single plane with a row
                    // stride of width × 4 bytes, covering rows 0 to height.
                    ffmpeg.sws_scale(swsContext, decodedFrame->data.ToArray(), decodedFrame->linesize.ToArray(), 0, height,
                        new[] { dst }, new[] { width * 4 });
                }
                dataBus.OnDecodingPacket(videoPacket);
                count++;
            }
            return count;
        }

        unsafe bool IFFmpegPacketDecoder.Seek(float timeS)
        {
            // Seconds become AV_TIME_BASE units: 2.5 s gives 2500000.
            return FFmpegUtil.SeekFrame(formatContext, codecContext, (long)(timeS * ffmpeg.AV_TIME_BASE));
        }
    }

    /// <summary>
    /// Decodes the audio stream into interleaved float samples (AudioPackets) at the stream's rate and channels.
    /// </summary>
    public class FFmpegAudioDecoder : FFmpegDecoder, IFFmpegPacketDecoder
    {
        private unsafe SwrContext* swrContext;

        public FFmpegAudioDecoder() : base(AVMediaType.AVMEDIA_TYPE_AUDIO)
        {
            mediaInfo = new AudioInfo();
        }

        private AudioInfo audioInfo { get { return (AudioInfo)mediaInfo; } }

        public override unsafe void Load(string filePath)
        {
            base.Load(filePath);
            int index;
            codecContext = FFmpegStreamOpener.Open(formatContext, mediaType, out index);
            streamIndex = index;
            stream = formatContext->streams[index];
            decodedFrame = ffmpeg.av_frame_alloc();
            audioInfo.channels = codecContext->channels;
            audioInfo.sampleRate = codecContext->sample_rate;
            audioInfo.durationS = FFmpegStreamOpener.Duration(formatContext, stream);
            audioInfo.hasDuration = audioInfo.durationS > 0;
            swrContext = FFmpegUtil.SetupAudioContext(codecContext);
            if (swrContext == null)
                throw new ApplicationException(mediaType + ":SetupAudioContext failed");
        }

        public override unsafe void UnLoad()
        {
            if (swrContext != null)
            {
                // swr_free takes the pointer's address and nulls what it points to; a field of a
                // class instance cannot have its address taken without pinning, so a local copy is
                // freed and the field is cleared by hand.
                var s = swrContext;
                ffmpeg.swr_free(&s);
                swrContext = null;
            }
            base.UnLoad();
        }

        unsafe int IFFmpegPacketDecoder.DecodePacket(AVPacket* packet, IPtsFilter filter, int groupID, int cursor, IDataBus dataBus)
        {
            int count = 0;
            if (ffmpeg.avcodec_send_packet(codecContext, packet) < 0)
                return 0;
            while (ffmpeg.avcodec_receive_frame(codecContext, decodedFrame) == 0)
            {
                int samples = decodedFrame->nb_samples;
                int channels = codecContext->channels;
                double pts = FFmpegUtil.GetPts(packet, decodedFrame, stream->time_base);
                // Duration follows from sample count and rate: 1024 samples at 44100 Hz is about
                // 0.0232 s.
                double duration = samples / (double)codecContext->sample_rate;
                if (filter != null && filter.Filter(pts, duration))
                    continue;
                // Room for every channel of every sample: 1024 samples in stereo need 2048 floats.
                var audioPacket = new AudioPacket
                {
                    id = cursor + count, groupID = groupID, pts = (float)pts, duration = (float)duration,
                    lengthSamples = samples, channels = channels, samplingData = new float[samples * channels],
                };
                fixed (float* dst = audioPacket.samplingData)
                {
                    byte* output = (byte*)dst;
                    // The float array is passed as bytes; the output capacity is given in samples
                    // per channel, the same count the frame holds.
                    int converted = ffmpeg.swr_convert(swrContext, &output, samples, (byte**)&decodedFrame->data, samples);
                    // A failed conversion drops the frame without raising count, so the next frame
                    // reuses its id.
                    if (converted < 0)
                        continue;
                }
                dataBus.OnDecodingPacket(audioPacket);
                count++;
            }
            return count;
        }

        unsafe bool IFFmpegPacketDecoder.Seek(float timeS)
        {
            return FFmpegUtil.SeekFrame(formatContext, codecContext, (long)(timeS * ffmpeg.AV_TIME_BASE));
        }
    }
}
