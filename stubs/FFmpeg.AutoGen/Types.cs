// Stand-in for FFmpeg.AutoGen (the C# bindings of FFmpeg's libavformat, libavcodec, libavutil, libswresample and
// libswscale), 3.x/4.x API as 121_SmashPlayer calls it: the structs with the fields the callers read, the enums with the
// values they name. The structs are allocated by the stand-in functions in ffmpeg.cs; opaque ones are empty.
namespace FFmpeg.AutoGen
{
    public enum AVMediaType
    {
        AVMEDIA_TYPE_UNKNOWN = -1,
        AVMEDIA_TYPE_VIDEO = 0,
        AVMEDIA_TYPE_AUDIO = 1,
        AVMEDIA_TYPE_DATA = 2,
        AVMEDIA_TYPE_SUBTITLE = 3,
        AVMEDIA_TYPE_ATTACHMENT = 4,
        AVMEDIA_TYPE_NB = 5,
    }

    public enum AVPixelFormat
    {
        AV_PIX_FMT_NONE = -1,
        AV_PIX_FMT_YUV420P = 0,
        AV_PIX_FMT_RGB24 = 2,
        AV_PIX_FMT_RGBA = 26,
    }

    public enum AVSampleFormat
    {
        AV_SAMPLE_FMT_NONE = -1,
        AV_SAMPLE_FMT_U8 = 0,
        AV_SAMPLE_FMT_S16 = 1,
        AV_SAMPLE_FMT_S32 = 2,
        AV_SAMPLE_FMT_FLT = 3,
        AV_SAMPLE_FMT_DBL = 4,
        AV_SAMPLE_FMT_FLTP = 8,
    }

    public struct AVRational
    {
        public int num;
        public int den;
    }

    /// <summary>
    /// Only the fields the callers read are declared, so this struct, like the others here, has
    /// neither FFmpeg's size nor its field offsets and works only with memory the stub functions
    /// allocate.
    /// </summary>
    public unsafe struct AVFormatContext
    {
        public uint nb_streams;
        public AVStream** streams;
        /// <summary>In AV_TIME_BASE units (microseconds); AV_NOPTS_VALUE when unknown.</summary>
        public long duration;
        public long start_time;
    }

    public unsafe struct AVStream
    {
        public int index;
        public AVRational time_base;
        public long start_time;
        /// <summary>In time_base units.</summary>
        public long duration;
        public long nb_frames;
        public AVRational avg_frame_rate;
        public AVCodecParameters* codecpar;
    }

    public struct AVCodecParameters
    {
        public AVMediaType codec_type;
        public int format;
        public int width;
        public int height;
        public ulong channel_layout;
        public int channels;
        public int sample_rate;
        public int frame_size;
    }

    public struct AVCodecContext
    {
        public AVMediaType codec_type;
        public AVRational time_base;
        public int width;
        public int height;
        public AVPixelFormat pix_fmt;
        public int sample_rate;
        public int channels;
        public AVSampleFormat sample_fmt;
        public int frame_size;
        public ulong channel_layout;
    }

    public struct AVCodec
    {
        public AVMediaType type;
    }

    public unsafe struct AVPacket
    {
        public long pts;
        public long dts;
        public byte* data;
        public int size;
        public int stream_index;
        public int flags;
        public long duration;
        public long pos;
    }

    public unsafe struct byte_ptrArray8
    {
        public byte* _0, _1, _2, _3, _4, _5, _6, _7;

        /// <summary>
        /// There is no range check here, nor in int_array8: an index past 7 reads or writes beyond
        /// the struct, where FFmpeg.AutoGen's indexers throw ArgumentOutOfRangeException.
        /// </summary>
        public byte* this[uint i]
        {
            get { fixed (byte** p = &_0) return p[i]; }
            set { fixed (byte** p = &_0) p[i] = value; }
        }

        public byte*[] ToArray()
        {
            return new[] { _0, _1, _2, _3, _4, _5, _6, _7 };
        }
    }

    public unsafe struct int_array8
    {
        public int _0, _1, _2, _3, _4, _5, _6, _7;

        public int this[uint i]
        {
            get { fixed (int* p = &_0) return p[i]; }
            set { fixed (int* p = &_0) p[i] = value; }
        }

        public int[] ToArray()
        {
            return new[] { _0, _1, _2, _3, _4, _5, _6, _7 };
        }
    }

    public unsafe struct AVFrame
    {
        public byte_ptrArray8 data;
        public int_array8 linesize;
        public int width;
        public int height;
        public int nb_samples;
        public int format;
        public int key_frame;
        public long pts;
        public long pkt_dts;
        public long best_effort_timestamp;
        public long pkt_duration;
        public int sample_rate;
        public ulong channel_layout;
        public int channels;
    }

    // Opaque to the callers.
    public struct AVInputFormat { }
    public struct AVDictionary { }
    /// <summary>
    /// AVOption, AVCodecParserContext and SwsFilter, like AVInputFormat, have readable fields in
    /// FFmpeg.AutoGen but none here.
    /// </summary>
    public struct AVOption { }
    public struct AVBuffer { }
    public struct AVCodecParserContext { }
    public struct SwrContext { }
    public struct SwsContext { }
    public struct SwsFilter { }
}
