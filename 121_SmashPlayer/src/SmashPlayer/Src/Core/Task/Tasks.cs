using FTThreading;
using SmashPlayer.Src.Core.Base;
using SmashPlayer.Src.Core.FFmpeg;

namespace SmashPlayer.Src.Core.Task
{
    /// <summary>
    /// A job a work site runs on a thread of its own; running it again stops the last run first, Stop waits for it.
    /// </summary>
    public abstract class MediaTask
    {
        public string id { get; private set; }
        private BaseThread thread;

        protected MediaTask(string id)
        {
            this.id = id;
        }

        protected void Start(BaseThread newThread)
        {
            Stop();
            thread = newThread;
            thread.Run();
        }

        public bool isRunning { get { return thread != null && thread.isRunning; } }

        public void Stop()
        {
            if (thread == null)
                return;
            thread.Stop();
            thread = null;
        }
    }

    /// <summary>Opens the media; the decoder gets the result with the load's id.</summary>
    public class LoadMediaTask : MediaTask
    {
        private readonly IDecoder decoder;

        public LoadMediaTask(string id, IDecoder decoder) : base(id)
        {
            this.decoder = decoder;
        }

        public void Run(string filePath, int initID)
        {
            Start(new FFmpegLoadThread(id, decoder, filePath, initID));
        }
    }

    /// <summary>Decodes onto the bus while playing, from the seek time given (negative: from where the input is).</summary>
    public class PlayDecodingTask : MediaTask
    {
        private readonly IDecoder decoder;
        private readonly IDataBus dataBus;

        public PlayDecodingTask(string id, IDecoder decoder, IDataBus dataBus) : base(id)
        {
            this.decoder = decoder;
            this.dataBus = dataBus;
        }

        public void Run(int seekID, float seekTimeMs)
        {
            Start(new FFmpegPlayDecodingThread(id, dataBus, decoder, seekID, seekTimeMs));
        }
    }

    /// <summary>Seeks while paused and decodes the one packet shown there.</summary>
    public class SeekDecodingTask : MediaTask
    {
        private readonly IDecoder decoder;
        private readonly IDataBus dataBus;

        public SeekDecodingTask(string id, IDecoder decoder, IDataBus dataBus) : base(id)
        {
            this.decoder = decoder;
            this.dataBus = dataBus;
        }

        public void Run(int seekID, float seekTimeMs)
        {
            Start(new FFmpegSeekDecodingThread(id, dataBus, decoder, seekID, seekTimeMs));
        }
    }

    /// <summary>Decodes the first frame after a load, for the decoder's first-frame event.</summary>
    public class GetFirstFrameTask : MediaTask
    {
        private readonly IDecoder decoder;

        public GetFirstFrameTask(string id, IDecoder decoder, IDataBus dataBus) : base(id)
        {
            this.decoder = decoder;
        }

        public void Run()
        {
            Start(new FFmpegGetFirstFrameThread(id, decoder));
        }
    }
}
