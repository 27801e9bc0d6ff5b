/*
 * Coded picture buffer properties: three bitrates, a buffer size and a delay value.
 */
namespace FFmpeg.AutoGen
{
    public struct AVCPBProperties
    {
        public int max_bitrate;

        public int min_bitrate;

        public int avg_bitrate;

        public int buffer_size;

        public ulong vbv_delay;
    }
}
