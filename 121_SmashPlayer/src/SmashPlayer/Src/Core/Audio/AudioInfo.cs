/*
 * Audio stream details adding channel count and sample rate to the base stream info; ToString
 * prints duration in seconds, channels and sample rate on one line, each with a label.
 */
using System.Text;
using SmashPlayer.Src.Core.Base;
using UnityEngine;

namespace SmashPlayer.Src.Core.Audio
{
    public class AudioInfo : StreamInfo
    {
        public int channels { get; set; }
        public int sampleRate { get; set; }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(" Duration(s):");
            sb.Append(durationS);
            sb.Append(" Channels:");
            sb.Append(channels);
            sb.Append(" SampleRate:");
            sb.Append(sampleRate);
            return sb.ToString();
        }
    }
}
