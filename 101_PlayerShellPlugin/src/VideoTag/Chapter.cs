using System;

namespace VideoTag
{
    /// <summary>A chapter mark of a video: its title and where it begins (milliseconds), kept in the video's tag file.</summary>
    [Serializable]
    public class Chapter
    {
        public string Title { get; set; }
        public long BeginTime { get; set; }
    }
}
