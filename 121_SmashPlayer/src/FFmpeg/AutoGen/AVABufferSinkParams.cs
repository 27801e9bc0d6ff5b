/*
 * Native struct of pointers to lists of audio sample formats, channel layouts, channel counts and
 * sample rates.
 */
namespace FFmpeg.AutoGen
{
    public unsafe struct AVABufferSinkParams
    {
        public AVSampleFormat* sample_fmts;

        public long* channel_layouts;

        public int* channel_counts;

        public int all_channel_counts;

        public int* sample_rates;
    }
}
