using System.Collections.Generic;
using FFmpeg.AutoGen;
using FTThreading;
using SmashPlayer.Src.Common;
using SmashPlayer.Src.Core.Base;

namespace SmashPlayer.Src.Library.FFmpeg
{
    /// <summary>
    /// Keeps the data buses of the open media. The first registration sets FFmpeg up (its libraries' folder on the
    /// path, the formats registered) and the main-thread dispatcher the decoding threads post their results through.
    /// </summary>
    public class DecoderMgr : Singleton<DecoderMgr>
    {
        private readonly List<DataBus> dataBuses = new List<DataBus>();
        private bool ffmpegRegistered;

        public int count { get { return dataBuses.Count; } }

        public void Register(DataBus dataBus)
        {
            Loom.Initialize();
            if (!ffmpegRegistered)
            {
                ffmpegRegistered = true;
                FFmpegBinariesHelper.RegisterFFmpegBinaries();
                ffmpeg.av_register_all();
            }
            if (dataBus != null && !dataBuses.Contains(dataBus))
                dataBuses.Add(dataBus);
        }

        public void DeRegister(DataBus dataBus)
        {
            dataBuses.Remove(dataBus);
        }
    }
}
