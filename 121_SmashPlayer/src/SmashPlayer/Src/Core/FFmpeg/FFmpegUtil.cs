/*
 * Static helpers around FFmpeg.AutoGen used by the decoders: opening and closing an input, reading
 * stream info, converting timestamps to seconds, building a resampler that outputs float samples,
 * and seeking with a decoder flush. Failures are reported as null or false rather than exceptions.
 * The exception is convertToPixFmt, which throws for any texture format other than RGBA32. A
 * context returned by OpenInput is released with CloseInput.
 */
using System;
using FFmpeg.AutoGen;
using SmashPlayer.Src.Common;
using SmashPlayer.Src.Core.Exceptions;
using UnityEngine;

namespace SmashPlayer.Src.Core.FFmpeg
{
    /// <summary>
    ///     FFmpeg Util.
    /// </summary>
    public static class FFmpegUtil
    {
        /// <summary>
        /// Maps the Unity texture format chosen in SmashPlayerUtil to the pixel format frames are
        /// converted to; RGBA32 to AV_PIX_FMT_RGBA is the only mapping.
        /// </summary>
        public static AVPixelFormat convertToPixFmt
        {
            get
            {
                TextureFormat textureFormat = SmashPlayerUtil.videoTextureFormat;
                if (textureFormat == TextureFormat.RGBA32)
                    return AVPixelFormat.AV_PIX_FMT_RGBA;
                throw new ApplicationException("The corresponding format is not supported. TextureFormat:" +
                                               textureFormat);
            }
        }

        #region common

        /// <summary>
        /// Converts a rational to a double, e.g. a time base of 1/90000 gives about 0.0000111
        /// seconds per tick.
        /// </summary>
        public static double av_q2d(AVRational a)
        {
            return a.num/(double) a.den;
        }

        #endregion

        #region Load

        /// <summary>
        ///     Open input file, create input format context.
        /// </summary>
        /// <param name="filePath">the path of media</param>
        /// <returns></returns>
        public static unsafe AVFormatContext* OpenInput(string filePath)
        {
            AVFormatContext* formatContext = ffmpeg.avformat_alloc_context();
            AVFormatContext* formatContextTmp = null;
            // On failure the temporary pointer remains null, so null is returned.
            if (ffmpeg.avformat_open_input(&formatContextTmp, filePath, null, null) != 0)
            {
                formatContext = null;
            }
            formatContext = formatContextTmp;
            return formatContext;
        }

        /// <summary>
        ///     Close the input opened by OpenInput and free its context.
        /// </summary>
        public static unsafe void CloseInput(AVFormatContext* formatContext)
        {
            // Passes the address of the local parameter, so only that copy is nulled; callers
            // clear their own pointer, as UnLoad does.
            ffmpeg.avformat_close_input(&formatContext);
        }

        /// <summary>
        ///     Retrieve the media stream configuration information.
        /// </summary>
        /// <param name="formatContext">the input context.</param>
        public static unsafe bool FindStreamInfo(AVFormatContext* formatContext)
        {
            // Only a return value of exactly 0 counts as success.
            return ffmpeg.avformat_find_stream_info(formatContext, null) == 0;
        }

        /// <summary>
        ///     Get the video or audio time stamp.
        /// </summary>
        /// <param name="pPacket">the packet</param>
        /// <param name="pDecodedFrame">the decoded frame</param>
        /// <param name="timeBase">the time base.</param>
        public static unsafe double GetPts(AVPacket* pPacket, AVFrame* pDecodedFrame, AVRational timeBase)
        {
            // The frame's best-effort timestamp in time-base ticks times the time base gives
            // seconds, e.g. 180000 ticks at 1/90000 is 2.0; negative results are clamped to 0.
            double pts;
            if (pPacket->pts != long.MinValue)
            {
                pts = ffmpeg.av_frame_get_best_effort_timestamp(pDecodedFrame)*av_q2d(timeBase);
            }
            else
            {
                pts = ffmpeg.av_frame_get_best_effort_timestamp(pDecodedFrame)*av_q2d(timeBase);
            }
            if (pts < 0)
                pts = 0;
            return pts;
        }

        #endregion

        #region Decode

        /// <summary>
        ///     Setup audio context.
        /// </summary>
        /// <param name="codecContext">the input codec context</param>
        /// <returns>return SwrContext</returns>
        public static unsafe SwrContext* SetupAudioContext(AVCodecContext* codecContext)
        {
            SwrContext* swrContext = null;
            int swrRet;
            // A channel_layout of 0 means the layout is unknown, so a default layout for the
            // channel count is derived and used for both input and output.
            if (codecContext->channel_layout == 0)
            {
                var ch_layout = ffmpeg.av_get_default_channel_layout(codecContext->channels);

                // Only the sample format changes, to interleaved 32-bit float; channel layout and
                // sample rate are the same on both sides.
                swrContext = ffmpeg.swr_alloc_set_opts(null,
                    ch_layout, AVSampleFormat.AV_SAMPLE_FMT_FLT, codecContext->sample_rate, /* out */
                    ch_layout, codecContext->sample_fmt, codecContext->sample_rate, /* in */
                    0, null
                    );
            }
            else
            {
                swrContext = ffmpeg.swr_alloc_set_opts(null,
                    (long) codecContext->channel_layout, AVSampleFormat.AV_SAMPLE_FMT_FLT, codecContext->sample_rate,
                    /* out */
                    (long) codecContext->channel_layout, codecContext->sample_fmt, codecContext->sample_rate, /* in */
                    0, null
                    );
            }
            swrRet = 0;
            // Null is returned when swr_init reports a negative result.
            if ((swrRet = ffmpeg.swr_init(swrContext)) < 0)
            {
                return null;
            }
            return swrContext;
        }

        /// <summary>
        ///     Seek video or audio frame.
        /// </summary>
        public static unsafe bool SeekFrame(AVFormatContext* formatContext, AVCodecContext* codecContext,
            long timeStamp)
        {
            // With stream index -1 the timestamp is in AV_TIME_BASE units (microseconds), so 5 s
            // is 5000000. The BACKWARD flag lands on a keyframe at or before that point.
            if (ffmpeg.av_seek_frame(formatContext, -1,
                timeStamp, ffmpeg.AVSEEK_FLAG_BACKWARD) >= 0)
            {
                // Flushing drops frames the decoder buffered before the seek so they are not
                // output after it.
                ffmpeg.avcodec_flush_buffers(codecContext);
                return true;
            }
            return false;
        }

        #endregion
    }
}
