/*
 * Native struct holding one pointer to a list of pixel formats.
 */
namespace FFmpeg.AutoGen
{
    public unsafe struct AVBufferSinkParams
    {
        public AVPixelFormat* pixel_fmts;
    }
}
