/*
 * Native bit-stream filter descriptor; callbacks and the next link are held as raw IntPtr values.
 */
namespace FFmpeg.AutoGen
{
    public unsafe struct AVBitStreamFilter
    {
        public sbyte* name;

        public int priv_data_size;

        public System.IntPtr filter;

        public System.IntPtr close;

        public System.IntPtr next;
    }
}
