// Stand-in for FFmpeg.AutoGen's `ffmpeg` class, and with it for the native FFmpeg libraries it binds (a renderer here):
// the functions 121_SmashPlayer calls, 3.x/4.x API. Nothing is decoded. avformat_open_input reads a file's header (MP4:
// moov's mvhd and each trak's tkhd, mdhd, hdlr, stts and stsd; AVI: avih; an http(s) URL is fetched first) for its
// streams, length, frame count, picture size, channels and sample rate, and the demuxer then hands out one packet a
// video frame and one a 1024 audio samples, in time order; decoders turn each into a blank frame of the stream's size
// (a black picture, silent samples), and swresample/swscale convert them as asked. Seeking moves to the last packets at
// or before the time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;

namespace FFmpeg.AutoGen
{
    public static unsafe partial class ffmpeg
    {
        public const int AVSEEK_FLAG_BACKWARD = 1;
        public const int AV_TIME_BASE = 1000000;
        public const long AV_NOPTS_VALUE = long.MinValue;
        public static readonly int AVERROR_EOF = -541478725;
        public static readonly int AVERROR_STREAM_NOT_FOUND = -1381258232;
        public static readonly int AVERROR_DECODER_NOT_FOUND = -1128613112;
        public static readonly int AVERROR_INVALIDDATA = -1094995529;
        public const int EAGAIN = 11;
        public const int ENOENT = 2;
        public const int EINVAL = 22;

        /// <summary>Samples in one audio packet of the stand-in demuxer.</summary>
        const int AudioFrameSamples = 1024;

        static readonly object s_Lock = new object();
        static readonly Dictionary<IntPtr, Demuxer> s_Inputs = new Dictionary<IntPtr, Demuxer>();
        static readonly Dictionary<IntPtr, Decoder> s_Decoders = new Dictionary<IntPtr, Decoder>();
        static readonly Dictionary<IntPtr, int> s_Resamplers = new Dictionary<IntPtr, int>();
        static readonly Dictionary<IntPtr, int[]> s_Scalers = new Dictionary<IntPtr, int[]>();
        static readonly byte* s_PacketData = (byte*)Alloc(16);

        public static int AVERROR(int error) { return -error; }

        public static void av_register_all() { }
        public static int avformat_network_init() { return 0; }
        public static uint avformat_version() { return (58u << 16) | (29u << 8) | 100u; }

        // ---- memory ----

        static void* Alloc(int size)
        {
            var p = Marshal.AllocHGlobal(size);
            byte* b = (byte*)p;
            for (int i = 0; i < size; i++) b[i] = 0;
            return b;
        }

        /// <summary>
        /// Returns zeroed memory here, as FFmpeg's av_mallocz does; FFmpeg's av_malloc leaves the
        /// block uninitialized.
        /// </summary>
        public static void* av_malloc(ulong size) { return Alloc((int)size); }

        public static void av_free(void* ptr)
        {
            if (ptr != null) Marshal.FreeHGlobal((IntPtr)ptr);
        }

        /// <summary>
        /// The frame comes back all zero here; FFmpeg's av_frame_alloc sets defaults such as format
        /// -1 and pts AV_NOPTS_VALUE.
        /// </summary>
        public static AVFrame* av_frame_alloc() { return (AVFrame*)Alloc(sizeof(AVFrame)); }

        public static void av_frame_unref(AVFrame* frame)
        {
            // Zeroes every field rather than restoring those defaults, and frees nothing, because
            // the planes a frame points at belong to its decoder.
            if (frame != null) *frame = new AVFrame();
        }

        public static void av_frame_free(AVFrame** frame)
        {
            if (frame == null) return;
            av_free(*frame);
            *frame = null;
        }

        public static long av_frame_get_best_effort_timestamp(AVFrame* frame) { return frame->best_effort_timestamp; }

        public static AVPacket* av_packet_alloc()
        {
            var packet = (AVPacket*)Alloc(sizeof(AVPacket));
            packet->pts = packet->dts = AV_NOPTS_VALUE;
            return packet;
        }

        public static void av_init_packet(AVPacket* packet)
        {
            *packet = new AVPacket { pts = AV_NOPTS_VALUE, dts = AV_NOPTS_VALUE };
        }

        public static void av_packet_unref(AVPacket* packet)
        {
            if (packet != null) av_init_packet(packet);
        }

        public static void av_packet_free(AVPacket** packet)
        {
            if (packet == null) return;
            av_free(*packet);
            *packet = null;
        }

        // ---- libavformat ----

        public static AVFormatContext* avformat_alloc_context() { return (AVFormatContext*)Alloc(sizeof(AVFormatContext)); }

        public static void avformat_free_context(AVFormatContext* s)
        {
            if (s == null) return;
            Demuxer demuxer;
            lock (s_Lock)
            {
                if (s_Inputs.TryGetValue((IntPtr)s, out demuxer)) s_Inputs.Remove((IntPtr)s);
            }
            if (s->streams != null)
            {
                for (int i = 0; i < s->nb_streams; i++)
                {
                    av_free(s->streams[i]->codecpar);
                    av_free(s->streams[i]);
                }
                av_free(s->streams);
            }
            av_free(s);
        }

        /// <summary>Reads the header of the file at url; 0, or a negative error (missing file, unknown format).</summary>
        public static int avformat_open_input(AVFormatContext** ps, string url, AVInputFormat* fmt, AVDictionary** options)
        {
            // fmt and options are ignored here; FFmpeg uses fmt to force a demuxer and takes the
            // entries it uses out of options.
            if (ps == null) return AVERROR(EINVAL);
            string path = url;
            if (path != null && path.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) path = new Uri(path).LocalPath;
            Stream stream = OpenUrl(path);
            // On failure *ps becomes null without freeing a context the caller passed in; FFmpeg
            // frees that context.
            if (stream == null)
            {
                *ps = null;
                return AVERROR(ENOENT);
            }
            Demuxer demuxer;
            using (stream) demuxer = Demuxer.Read(stream);
            if (demuxer == null || demuxer.Streams.Count == 0)
            {
                *ps = null;
                return AVERROR_INVALIDDATA;
            }
            AVFormatContext* s = *ps != null ? *ps : avformat_alloc_context();
            s->nb_streams = (uint)demuxer.Streams.Count;
            s->streams = (AVStream**)Alloc(sizeof(AVStream*) * demuxer.Streams.Count);
            s->duration = (long)(demuxer.Duration * AV_TIME_BASE);
            s->start_time = 0;
            for (int i = 0; i < demuxer.Streams.Count; i++)
            {
                var info = demuxer.Streams[i];
                var st = (AVStream*)Alloc(sizeof(AVStream));
                st->index = i;
                st->time_base = new AVRational { num = 1, den = info.TimeBase };
                st->start_time = 0;
                st->duration = info.DurationInTimeBase;
                st->nb_frames = info.Frames;
                st->avg_frame_rate = info.Type == AVMediaType.AVMEDIA_TYPE_VIDEO && info.Seconds > 0
                    ? new AVRational { num = (int)Math.Round(info.Frames * 1000 / info.Seconds), den = 1000 } : new AVRational { num = 0, den = 1 };
                var par = (AVCodecParameters*)Alloc(sizeof(AVCodecParameters));
                par->codec_type = info.Type;
                par->width = info.Width;
                par->height = info.Height;
                // Every video stream reports YUV420P and every audio stream FLTP, whatever the
                // file holds.
                par->format = info.Type == AVMediaType.AVMEDIA_TYPE_VIDEO ? (int)AVPixelFormat.AV_PIX_FMT_YUV420P : (int)AVSampleFormat.AV_SAMPLE_FMT_FLTP;
                par->channels = info.Channels;
                par->channel_layout = info.Channels > 0 ? (ulong)av_get_default_channel_layout(info.Channels) : 0;
                par->sample_rate = info.SampleRate;
                par->frame_size = info.Type == AVMediaType.AVMEDIA_TYPE_AUDIO ? AudioFrameSamples : 0;
                st->codecpar = par;
                s->streams[i] = st;
            }
            lock (s_Lock) s_Inputs[(IntPtr)s] = demuxer;
            *ps = s;
            return 0;
        }

        /// <summary>A local file, or an http(s) stream fetched whole (an MP4's moov may sit at its end); null if there is none.</summary>
        static Stream OpenUrl(string path)
        {
            if (path != null && (path.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || path.StartsWith("https://", StringComparison.OrdinalIgnoreCase)))
                try { using (var web = new WebClient()) return new MemoryStream(web.DownloadData(path)); }
                catch (WebException) { return null; }
            return string.IsNullOrEmpty(path) || !File.Exists(path) ? null : File.OpenRead(path);
        }

        public static int avformat_find_stream_info(AVFormatContext* ic, AVDictionary** options)
        {
            lock (s_Lock) return ic != null && s_Inputs.ContainsKey((IntPtr)ic) ? 0 : AVERROR(EINVAL);
        }

        public static void avformat_close_input(AVFormatContext** s)
        {
            if (s == null || *s == null) return;
            avformat_free_context(*s);
            *s = null;
        }

        /// <summary>The first stream of the type (or the wanted one when it is of that type); its decoder through decoder_ret.</summary>
        public static int av_find_best_stream(AVFormatContext* ic, AVMediaType type, int wanted_stream_nb, int related_stream, AVCodec** decoder_ret, int flags)
        {
            // Returns the first stream of the type; related_stream and flags are ignored here,
            // where FFmpeg chooses among all candidates.
            for (int i = 0; i < ic->nb_streams; i++)
            {
                if (ic->streams[i]->codecpar->codec_type != type) continue;
                if (wanted_stream_nb >= 0 && wanted_stream_nb != i) continue;
                if (decoder_ret != null) *decoder_ret = FindDecoder(type);
                return i;
            }
            return AVERROR_STREAM_NOT_FOUND;
        }

        /// <summary>The next packet in time order; AVERROR_EOF after the last.</summary>
        public static int av_read_frame(AVFormatContext* s, AVPacket* pkt)
        {
            Demuxer demuxer;
            lock (s_Lock)
            {
                if (!s_Inputs.TryGetValue((IntPtr)s, out demuxer)) return AVERROR(EINVAL);
            }
            lock (demuxer)
            {
                if (demuxer.Cursor >= demuxer.Packets.Count) return AVERROR_EOF;
                var p = demuxer.Packets[demuxer.Cursor++];
                av_init_packet(pkt);
                pkt->pts = pkt->dts = p.Pts;
                pkt->duration = p.Duration;
                pkt->stream_index = p.Stream;
                // Every packet points at one shared block of 16 zero bytes, not the stream's data,
                // and pos is its index in the packet list rather than a byte offset in the file.
                pkt->flags = 1;
                pkt->data = s_PacketData;
                pkt->size = 16;
                pkt->pos = demuxer.Cursor - 1;
                return 0;
            }
        }

        /// <summary>stream_index -1: timestamp in AV_TIME_BASE units. Moves to the last packets at or before it (every packet is a key frame).</summary>
        public static int av_seek_frame(AVFormatContext* s, int stream_index, long timestamp, int flags)
        {
            Demuxer demuxer;
            lock (s_Lock)
            {
                if (!s_Inputs.TryGetValue((IntPtr)s, out demuxer)) return AVERROR(EINVAL);
            }
            // flags, AVSEEK_FLAG_BACKWARD included, is ignored here.
            double seconds = stream_index < 0 ? timestamp / (double)AV_TIME_BASE
                : timestamp / (double)demuxer.Streams[stream_index].TimeBase;
            if (seconds < 0) seconds = 0;
            lock (demuxer)
            {
                // the first packet of the last key time at or before the target, over all streams
                int cursor = 0;
                for (int i = 0; i < demuxer.Packets.Count; i++)
                {
                    if (demuxer.Packets[i].Seconds <= seconds + 1e-9) cursor = i;
                    else break;
                }
                double keyTime = demuxer.Packets.Count > 0 ? demuxer.Packets[cursor].Seconds : 0;
                while (cursor > 0 && demuxer.Packets[cursor - 1].Seconds >= keyTime - GapOf(demuxer, cursor)) cursor--;
                demuxer.Cursor = cursor;
            }
            return 0;
        }

        // packets of other streams sharing the same moment (one frame's span back) are read again after a seek
        static double GapOf(Demuxer demuxer, int cursor)
        {
            double gap = 0;
            foreach (var st in demuxer.Streams) gap = Math.Max(gap, st.FrameSeconds);
            return gap;
        }

        // ---- libavcodec ----

        static AVCodec* FindDecoder(AVMediaType type)
        {
            var codec = (AVCodec*)Alloc(sizeof(AVCodec));
            codec->type = type;
            return codec;
        }

        public static AVCodecContext* avcodec_alloc_context3(AVCodec* codec)
        {
            var ctx = (AVCodecContext*)Alloc(sizeof(AVCodecContext));
            ctx->codec_type = codec != null ? codec->type : AVMediaType.AVMEDIA_TYPE_UNKNOWN;
            ctx->time_base = new AVRational { num = 0, den = 1 };
            return ctx;
        }

        public static int avcodec_parameters_to_context(AVCodecContext* codec, AVCodecParameters* par)
        {
            codec->codec_type = par->codec_type;
            codec->width = par->width;
            codec->height = par->height;
            codec->channels = par->channels;
            codec->channel_layout = par->channel_layout;
            codec->sample_rate = par->sample_rate;
            codec->frame_size = par->frame_size;
            if (par->codec_type == AVMediaType.AVMEDIA_TYPE_VIDEO) codec->pix_fmt = (AVPixelFormat)par->format;
            else codec->sample_fmt = (AVSampleFormat)par->format;
            return 0;
        }

        public static int avcodec_open2(AVCodecContext* avctx, AVCodec* codec, AVDictionary** options)
        {
            // codec and options are ignored; FFmpeg fails when neither codec nor avctx names a
            // decoder, while here only an unknown media type fails.
            if (avctx == null || avctx->codec_type == AVMediaType.AVMEDIA_TYPE_UNKNOWN) return AVERROR(EINVAL);
            lock (s_Lock) s_Decoders[(IntPtr)avctx] = new Decoder(avctx);
            return 0;
        }

        public static int avcodec_close(AVCodecContext* avctx)
        {
            Decoder decoder;
            lock (s_Lock)
            {
                if (!s_Decoders.TryGetValue((IntPtr)avctx, out decoder)) return 0;
                s_Decoders.Remove((IntPtr)avctx);
            }
            decoder.Free();
            return 0;
        }

        public static void avcodec_free_context(AVCodecContext** avctx)
        {
            if (avctx == null || *avctx == null) return;
            avcodec_close(*avctx);
            av_free(*avctx);
            *avctx = null;
        }

        public static void avcodec_flush_buffers(AVCodecContext* avctx)
        {
            var decoder = DecoderOf(avctx);
            if (decoder != null) lock (decoder) { decoder.Pending.Clear(); decoder.Draining = false; }
        }

        static Decoder DecoderOf(AVCodecContext* avctx)
        {
            Decoder decoder;
            lock (s_Lock) return s_Decoders.TryGetValue((IntPtr)avctx, out decoder) ? decoder : null;
        }

        /// <summary>Takes a packet (null or empty: drain); each one gives one frame.</summary>
        public static int avcodec_send_packet(AVCodecContext* avctx, AVPacket* avpkt)
        {
            var decoder = DecoderOf(avctx);
            if (decoder == null) return AVERROR(EINVAL);
            lock (decoder)
            {
                // Packets queue without limit, so this never answers AVERROR(EAGAIN) as FFmpeg
                // does when frames must be received first, and a repeated drain call returns 0
                // where FFmpeg gives AVERROR_EOF.
                if (avpkt == null || avpkt->size == 0) { decoder.Draining = true; return 0; }
                if (decoder.Draining) return AVERROR_EOF;
                decoder.Pending.Enqueue(new long[] { avpkt->pts, avpkt->duration });
            }
            return 0;
        }

        /// <summary>A blank frame for the oldest packet sent: a black picture of the stream's size, or silent samples.</summary>
        public static int avcodec_receive_frame(AVCodecContext* avctx, AVFrame* frame)
        {
            var decoder = DecoderOf(avctx);
            if (decoder == null) return AVERROR(EINVAL);
            long[] packet;
            lock (decoder)
            {
                if (decoder.Pending.Count == 0) return decoder.Draining ? AVERROR_EOF : AVERROR(EAGAIN);
                packet = decoder.Pending.Dequeue();
            }
            av_frame_unref(frame);
            frame->pts = frame->pkt_dts = frame->best_effort_timestamp = packet[0];
            frame->pkt_duration = packet[1];
            frame->key_frame = 1;
            if (avctx->codec_type == AVMediaType.AVMEDIA_TYPE_VIDEO)
            {
                frame->width = avctx->width;
                frame->height = avctx->height;
                frame->format = (int)avctx->pix_fmt;
                for (uint i = 0; i < 3; i++)
                {
                    // All frames share the decoder's zeroed planes, which have line sizes equal to
                    // the plane widths and are freed by avcodec_close; FFmpeg gives each frame its
                    // own reference-counted buffers that outlive the decoder.
                    frame->data[i] = decoder.Planes[i];
                    frame->linesize[i] = i == 0 ? avctx->width : (avctx->width + 1) / 2;
                }
            }
            else
            {
                frame->nb_samples = (int)Math.Max(1, Math.Min(packet[1], AudioFrameSamples));
                frame->format = (int)avctx->sample_fmt;
                frame->channels = avctx->channels;
                frame->channel_layout = avctx->channel_layout;
                frame->sample_rate = avctx->sample_rate;
                for (uint i = 0; i < avctx->channels && i < 8; i++)
                {
                    frame->data[i] = decoder.Planes[i];
                    frame->linesize[i] = AudioFrameSamples * 4;
                }
            }
            return 0;
        }

        // ---- libavutil / libswresample ----

        public static long av_get_default_channel_layout(int nb_channels)
        {
            switch (nb_channels)
            {
                case 1: return 0x4;      // FRONT_CENTER
                case 2: return 0x3;      // FRONT_LEFT | FRONT_RIGHT
                default: return nb_channels <= 0 ? 0 : (1L << nb_channels) - 1;
            }
        }

        public static int av_get_channel_layout_nb_channels(ulong channel_layout)
        {
            int n = 0;
            for (; channel_layout != 0; channel_layout &= channel_layout - 1) n++;
            return n;
        }

        /// <summary>
        /// Only the output channel count is kept; sample formats, rates and the input layout are
        /// ignored, so nothing is resampled.
        /// </summary>
        public static SwrContext* swr_alloc_set_opts(SwrContext* s, long out_ch_layout, AVSampleFormat out_sample_fmt, int out_sample_rate,
            long in_ch_layout, AVSampleFormat in_sample_fmt, int in_sample_rate, int log_offset, void* log_ctx)
        {
            if (s == null) s = (SwrContext*)Alloc(8);
            lock (s_Lock) s_Resamplers[(IntPtr)s] = av_get_channel_layout_nb_channels((ulong)out_ch_layout);
            return s;
        }

        public static int swr_init(SwrContext* s)
        {
            lock (s_Lock) return s != null && s_Resamplers.ContainsKey((IntPtr)s) && s_Resamplers[(IntPtr)s] > 0 ? 0 : AVERROR(EINVAL);
        }

        /// <summary>Writes min(in_count, out_count) silent samples, interleaved, to out[0]; returns how many.</summary>
        public static int swr_convert(SwrContext* s, byte** @out, int out_count, byte** @in, int in_count)
        {
            int channels;
            lock (s_Lock)
            {
                if (s == null || !s_Resamplers.TryGetValue((IntPtr)s, out channels)) return AVERROR(EINVAL);
            }
            // Always writes 4-byte float zeros, interleaved into out[0], whatever out_sample_fmt
            // says, and returns min(in_count, out_count); FFmpeg's count follows the rate ratio
            // and buffered samples, and planar output fills one plane per channel.
            int samples = Math.Min(out_count, in_count);
            float* dst = (float*)@out[0];
            for (int i = 0; i < samples * channels; i++) dst[i] = 0f;
            return samples;
        }

        public static void swr_free(SwrContext** s)
        {
            if (s == null || *s == null) return;
            lock (s_Lock) s_Resamplers.Remove((IntPtr)(*s));
            av_free(*s);
            *s = null;
        }

        // ---- libswscale ----

        public static SwsContext* sws_getContext(int srcW, int srcH, AVPixelFormat srcFormat, int dstW, int dstH, AVPixelFormat dstFormat,
            int flags, SwsFilter* srcFilter, SwsFilter* dstFilter, double* param)
        {
            // Only an RGBA target of positive size gets a context; source size, source format,
            // flags and filters are ignored.
            if (dstW <= 0 || dstH <= 0 || dstFormat != AVPixelFormat.AV_PIX_FMT_RGBA) return null;
            var c = (SwsContext*)Alloc(8);
            lock (s_Lock) s_Scalers[(IntPtr)c] = new[] { dstW, dstH };
            return c;
        }

        /// <summary>Fills the destination rows of the slice with opaque black RGBA; returns the slice height.</summary>
        public static int sws_scale(SwsContext* c, byte*[] srcSlice, int[] srcStride, int srcSliceY, int srcSliceH, byte*[] dst, int[] dstStride)
        {
            int[] size;
            lock (s_Lock)
            {
                if (!s_Scalers.TryGetValue((IntPtr)c, out size)) return AVERROR(EINVAL);
            }
            // Rows are filled by source row number and srcSliceH is returned, so nothing is
            // scaled: with srcH 1080 and dstH 540, a whole-frame call fills rows 0 to 539 and
            // returns 1080, where FFmpeg returns the 540 output rows.
            for (int y = srcSliceY; y < srcSliceY + srcSliceH && y < size[1]; y++)
            {
                byte* row = dst[0] + y * dstStride[0];
                for (int x = 0; x < size[0]; x++)
                {
                    row[x * 4] = row[x * 4 + 1] = row[x * 4 + 2] = 0;
                    row[x * 4 + 3] = 255;
                }
            }
            return srcSliceH;
        }

        public static void sws_freeContext(SwsContext* c)
        {
            if (c == null) return;
            lock (s_Lock) s_Scalers.Remove((IntPtr)c);
            av_free(c);
        }

        // ---- the stand-in's own state ----

        sealed class Decoder
        {
            public readonly Queue<long[]> Pending = new Queue<long[]>();
            public bool Draining;
            public readonly byte*[] Planes = new byte*[8];

            public Decoder(AVCodecContext* ctx)
            {
                if (ctx->codec_type == AVMediaType.AVMEDIA_TYPE_VIDEO)
                {
                    int w = Math.Max(1, ctx->width), h = Math.Max(1, ctx->height);
                    Planes[0] = (byte*)Alloc(w * h);
                    Planes[1] = (byte*)Alloc(((w + 1) / 2) * ((h + 1) / 2));
                    Planes[2] = (byte*)Alloc(((w + 1) / 2) * ((h + 1) / 2));
                }
                else
                    for (int i = 0; i < ctx->channels && i < 8; i++) Planes[i] = (byte*)Alloc(AudioFrameSamples * 4);
            }

            public void Free()
            {
                for (int i = 0; i < Planes.Length; i++) { av_free(Planes[i]); Planes[i] = null; }
            }
        }

        sealed class StreamInfo
        {
            public AVMediaType Type;
            public double Seconds;
            public long Frames;
            public int Width, Height, Channels, SampleRate;
            /// <summary>Video: 1/90000 s; audio: one sample.</summary>
            public int TimeBase { get { return Type == AVMediaType.AVMEDIA_TYPE_AUDIO ? SampleRate : 90000; } }
            public long DurationInTimeBase { get { return (long)Math.Round(Seconds * TimeBase); } }
            public double FrameSeconds { get { return Type == AVMediaType.AVMEDIA_TYPE_AUDIO ? AudioFrameSamples / (double)SampleRate : Seconds / Frames; } }
        }

        struct PacketInfo
        {
            public int Stream;
            public long Pts, Duration;
            public double Seconds;
        }

        sealed class Demuxer
        {
            public readonly List<StreamInfo> Streams = new List<StreamInfo>();
            public readonly List<PacketInfo> Packets = new List<PacketInfo>();
            public double Duration;
            public int Cursor;

            // per track while walking an MP4
            string m_Handler;
            long m_Samples, m_TrackScale, m_TrackDuration;
            int m_Width, m_Height, m_Channels, m_Rate;

            public static Demuxer Read(Stream s)
            {
                var head = new byte[12];
                if (s.Read(head, 0, 12) < 12) return null;
                var d = new Demuxer();
                // Only AVI and files whose first box is ftyp are read; anything else ends as
                // AVERROR_INVALIDDATA, where FFmpeg probes many formats.
                if (Ascii(head, 0) == "RIFF" && Ascii(head, 8) == "AVI ") { if (!d.ReadAvi(s)) return null; }
                else if (Ascii(head, 4) == "ftyp") d.Walk(s, 0, s.Length);
                else return null;
                // Streams lacking length, frames, size, rate or channels are dropped, as are
                // tracks other than vide and soun, so stream indices can differ from FFmpeg's,
                // which lists every track.
                d.Streams.RemoveAll(st => st.Seconds <= 0 || (st.Type == AVMediaType.AVMEDIA_TYPE_VIDEO ? st.Frames <= 0 || st.Width <= 0 || st.Height <= 0 : st.SampleRate <= 0 || st.Channels <= 0));
                if (d.Streams.Count == 0) return null;
                foreach (var st in d.Streams) d.Duration = Math.Max(d.Duration, st.Seconds);
                d.MakePackets();
                return d;
            }

            void MakePackets()
            {
                for (int i = 0; i < Streams.Count; i++)
                {
                    var st = Streams[i];
                    if (st.Type == AVMediaType.AVMEDIA_TYPE_VIDEO)
                        for (long f = 0; f < st.Frames; f++)
                        {
                            // Frames are spread evenly over the track here; FFmpeg times each from
                            // the stts entries, so a variable-rate file gets other timestamps.
                            long pts = (long)Math.Round(f * st.Seconds / st.Frames * st.TimeBase);
                            long next = (long)Math.Round((f + 1) * st.Seconds / st.Frames * st.TimeBase);
                            Packets.Add(new PacketInfo { Stream = i, Pts = pts, Duration = next - pts, Seconds = pts / (double)st.TimeBase });
                        }
                    else
                        for (long pts = 0; pts < st.DurationInTimeBase; pts += AudioFrameSamples)
                            Packets.Add(new PacketInfo { Stream = i, Pts = pts, Duration = Math.Min(AudioFrameSamples, st.DurationInTimeBase - pts), Seconds = pts / (double)st.TimeBase });
                }
                Packets.Sort((a, b) => a.Seconds != b.Seconds ? a.Seconds.CompareTo(b.Seconds) : a.Stream.CompareTo(b.Stream));
            }

            bool ReadAvi(Stream s)
            {
                // RIFF AVI, LIST hdrl, avih: microseconds per frame, ..., total frames, ..., width, height.
                var b = new byte[64];
                s.Position = 12;
                if (s.Read(b, 0, 64) < 64 || Ascii(b, 0) != "LIST" || Ascii(b, 8) != "hdrl" || Ascii(b, 12) != "avih") return false;
                long usPerFrame = BitConverter.ToUInt32(b, 20);
                // AVI yields only this video stream, timed from avih; FFmpeg lists every stream in
                // the file, audio included.
                var st = new StreamInfo { Type = AVMediaType.AVMEDIA_TYPE_VIDEO, Frames = BitConverter.ToUInt32(b, 36), Width = BitConverter.ToInt32(b, 52), Height = BitConverter.ToInt32(b, 56) };
                st.Seconds = st.Frames * usPerFrame / 1e6;
                Streams.Add(st);
                return true;
            }

            void Walk(Stream s, long pos, long end)
            {
                var b = new byte[16];
                while (pos + 8 <= end)
                {
                    s.Position = pos;
                    if (s.Read(b, 0, 8) < 8) return;
                    long size = U32(b, 0), header = 8;
                    string type = Ascii(b, 4);
                    if (size == 1) { s.Read(b, 8, 8); size = U32(b, 8) << 32 | U32(b, 12); header = 16; }
                    else if (size == 0) size = end - pos;
                    if (size < header) return;
                    long body = pos + header, next = Math.Min(pos + size, end);
                    switch (type)
                    {
                        case "moov": case "mdia": case "minf": case "stbl":
                            Walk(s, body, next);
                            break;
                        case "trak":
                            m_Handler = null; m_Samples = m_TrackScale = m_TrackDuration = 0; m_Width = m_Height = m_Channels = m_Rate = 0;
                            Walk(s, body, next);
                            EndTrack();
                            break;
                        case "tkhd":
                            // width and height (16.16 fixed point) end the box.
                            var w = ReadAt(s, next - 8, 8);
                            m_Width = (int)(U32(w, 0) >> 16);
                            m_Height = (int)(U32(w, 4) >> 16);
                            break;
                        case "mdhd":
                            // version 0: 32-bit times; version 1: 64-bit creation/modification times and duration.
                            var t = ReadAt(s, body, 32);
                            bool v1 = t[0] == 1;
                            m_TrackScale = U32(t, v1 ? 20 : 12);
                            m_TrackDuration = v1 ? U32(t, 24) << 32 | U32(t, 28) : U32(t, 16);
                            break;
                        case "hdlr":
                            m_Handler = Ascii(ReadAt(s, body + 8, 4), 0);
                            break;
                        case "stts":
                            long entries = U32(ReadAt(s, body + 4, 4), 0);
                            for (long i = 0; i < entries && body + 8 + i * 8 + 8 <= next; i++) m_Samples += U32(ReadAt(s, body + 8 + i * 8, 4), 0);
                            break;
                        case "stsd":
                            // the first sample entry; an audio entry holds channelcount (at 24) and samplerate (16.16, at 32)
                            if (body + 8 + 36 <= next)
                            {
                                var e = ReadAt(s, body + 8, 36);
                                m_Channels = (e[24] << 8) | e[25];
                                m_Rate = (int)(U32(e, 32) >> 16);
                            }
                            break;
                    }
                    pos += size;
                }
            }

            void EndTrack()
            {
                double seconds = m_TrackScale > 0 ? m_TrackDuration / (double)m_TrackScale : 0;
                if (m_Handler == "vide")
                    Streams.Add(new StreamInfo { Type = AVMediaType.AVMEDIA_TYPE_VIDEO, Seconds = seconds, Frames = m_Samples, Width = m_Width, Height = m_Height });
                else if (m_Handler == "soun")
                    Streams.Add(new StreamInfo { Type = AVMediaType.AVMEDIA_TYPE_AUDIO, Seconds = seconds, Channels = m_Channels, SampleRate = m_Rate > 0 ? m_Rate : (int)m_TrackScale });
            }

            static byte[] ReadAt(Stream s, long pos, int n)
            {
                var b = new byte[n];
                s.Position = pos;
                s.Read(b, 0, n);
                return b;
            }
            static long U32(byte[] b, int i) { return (long)b[i] << 24 | (long)b[i + 1] << 16 | (long)b[i + 2] << 8 | b[i + 3]; }
            static string Ascii(byte[] b, int i) { return Encoding.ASCII.GetString(b, i, 4); }
        }
    }
}
