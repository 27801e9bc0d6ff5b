/*
 * Native chapter record: id, start and end in units of its time_base, plus metadata.
 */
namespace FFmpeg.AutoGen
{
    public unsafe struct AVChapter
    {
        public int id;

        public AVRational time_base;

        public long start;

        public long end;

        public AVDictionary* metadata;
    }
}
