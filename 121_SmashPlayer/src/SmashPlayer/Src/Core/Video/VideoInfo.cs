/*
 * Video stream metadata adding pixel size to StreamInfo; ToString gives, with a leading space,
 * e.g. " Duration(s):12.5 width:1920 height:1080".
 */
using System.Text;
using SmashPlayer.Src.Core.Base;

namespace SmashPlayer.Src.Core.Video
{
    public class VideoInfo : StreamInfo
    {
        public int width { get; set; }

        public int height { get; set; }


        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append(" Duration(s):");
            sb.Append(durationS);
            sb.Append(" width:");
            sb.Append(width);
            sb.Append(" height:");
            sb.Append(height);
            return sb.ToString();
        }
    }
}
