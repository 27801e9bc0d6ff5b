    /*
     * Read-only view over a VideoInfo. Each property reads through to the wrapped object at call
     * time, so later changes to it show here, while callers get no setters.
     */
    using System;

namespace SmashPlayer.Src.Core.Video
{
    public class MediaVideoInfo
    {
        private VideoInfo _videoInfo;

        public MediaVideoInfo(VideoInfo videoInfo)
        {
            // Rejecting null here means the getters never dereference a null _videoInfo.
            if (videoInfo == null)
                throw new ArgumentNullException("videoInfo");
            _videoInfo = videoInfo;
        }

        public string filePath
        {
            get { return _videoInfo.filePath; }
        }

        public bool hasDuration
        {
            get { return _videoInfo.hasDuration; }
        }

        public float durationS
        {
            get { return _videoInfo.durationS; }
        }

        public int width
        {
            get { return _videoInfo.width; }
        }

        public int height
        {
            get { return _videoInfo.height; }
        }
    }
}
