using System.Xml.Serialization;

namespace NS_Sequence
{
    ///<summary>
    /// 关键帧基类: one key on a track. Extensions derive their keyframe types from it (found by
    /// KeyFrameFactory), and the XML files keep them with their public fields.
    ///</summary>
    public class Track_KeyFrame
    {
        public delegate void KeyFrameLoadFinish(Track_KeyFrame key);

        //所在帧
        public int keyframe;

        //所属track
        [XmlIgnore]
        public SequenceTrackBase track;

        //加载完成回调: every Load ends by calling it once
        [XmlIgnore]
        public KeyFrameLoadFinish CB_LoadFinish;

        //资源关键帧(音频、动画), set by their Load
        [XmlIgnore]
        public bool isMedia = false;

        /// <summary>
        /// A key with nothing to fetch is loaded at once.
        /// </summary>
        public virtual void Load()
        {
            if (CB_LoadFinish != null)
                CB_LoadFinish(this);
        }

        public virtual void Destroy()
        {
        }
    }
}
