/*
 * Decoded video frame carrying its width, height and raw pixel bytes; Reset clears these along
 * with the base packet fields.
 */
using SmashPlayer.Src.Core.Base;

namespace SmashPlayer.Src.Core.Video
{
    /// <summary>
    ///     Video Packet.
    /// </summary>
    public class VideoPacket : Packet
    {
        public int width;

        public int height;

        public byte[] buffer;

        public override void Reset()
        {
            base.Reset();
            width = 0;
            height = 0;
            buffer = null;
        }

        public override string ToString()
        {
            return base.ToString();
        }
    }
}
