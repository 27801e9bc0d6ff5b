/*
 * Native per-use bit-stream filter state linking private data, its filter, a parser and argument
 * text.
 */
namespace FFmpeg.AutoGen
{
    public unsafe struct AVBitStreamFilterContext
    {
        public void* priv_data;

        public AVBitStreamFilter* filter;

        public AVCodecParserContext* parser;

        public System.IntPtr next;

        public sbyte* args;
    }
}
