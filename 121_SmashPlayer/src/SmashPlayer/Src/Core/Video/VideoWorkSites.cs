/*
 * Video work site that adds a first-frame step to initialisation. On decoder init success it
 * starts GetFirstFrameTask instead of reporting success. Only when the decoder reports the first
 * frame does it forward OnInitSuccess to its dispatcher and raise onGetFirstFrame with that frame.
 * Close stops the task before the base close.
 */
using SmashPlayer.Src.Common;
using SmashPlayer.Src.Core.Base;
using SmashPlayer.Src.Core.Task;

namespace SmashPlayer.Src.Core.Video
{
    public class VideoWorkSites : WorkSites, IDecoderGetFirstFrameEventDispatcher
    {
        public OnVoidHandler<VideoPacket> onGetFirstFrame;

        private GetFirstFrameTask getFirstFrameTask;

        public VideoWorkSites(IDecoder decoder, DataBus dataBus, IDatabase database) : base(decoder, dataBus, database)
        {
            var videoDataBus = dataBus as VideoDataBus;
            // Rejects a data bus that is not a VideoDataBus.
            if (videoDataBus == null) throw new System.ArgumentNullException("videoDataBus");

            // Registering here routes the decoder's OnGetFirstFrame callback back to this class.
            decoder.getFirstFrameEventDispatcher = this;
            getFirstFrameTask = new GetFirstFrameTask("getFirstFrameTask_" + workSitesID, decoder, dataBus);
        }

        #region ISmashDecoder

        /// <summary>
        /// The base handler is not called here; success is reported from OnGetFirstFrame instead.
        /// </summary>
        public override void OnInitSuccess()
        {
            getFirstFrameTask.Run();
        }

        #endregion

        #region override Close

        public override void Close()
        {
            getFirstFrameTask.Stop();
            base.Close();
        }

        #endregion


        #region IDecoderGetFirstFrameEventDispatcher Implementation

        public void OnGetFirstFrame(Packet packet)
        {
            if (eventDispatcher != null)
                eventDispatcher.OnInitSuccess();

            var videoPacket = packet as VideoPacket;
            if (videoPacket != null && onGetFirstFrame != null)
                onGetFirstFrame(videoPacket);
        }

        #endregion
    }
}
