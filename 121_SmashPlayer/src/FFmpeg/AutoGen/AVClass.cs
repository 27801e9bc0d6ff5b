/*
 * Native class descriptor with a name, an option table, a version, two offset fields and a
 * category; each callback is held as a raw IntPtr rather than a delegate.
 */
namespace FFmpeg.AutoGen
{
    public unsafe struct AVClass
    {
        public sbyte* class_name;

        public System.IntPtr item_name;

        public AVOption* option;

        public int version;

        public int log_level_offset_offset;

        public int parent_log_context_offset;

        public System.IntPtr child_next;

        public System.IntPtr child_class_next;

        public AVClassCategory category;

        public System.IntPtr get_category;

        public System.IntPtr query_ranges;
    }
}
