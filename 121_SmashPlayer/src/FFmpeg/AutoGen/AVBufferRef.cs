/*
 * Native buffer reference: underlying buffer pointer, data pointer and byte size.
 */
namespace FFmpeg.AutoGen
{
    public unsafe struct AVBufferRef
    {
        public AVBuffer* buffer;

        public sbyte* data;

        public int size;
    }
}
