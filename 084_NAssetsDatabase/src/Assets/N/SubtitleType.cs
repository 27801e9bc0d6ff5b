namespace NAssetsDatabase.Assets.N
{
    /// <summary>
    /// Unknown comes first, so a default value means the format is not known.
    /// </summary>
    public enum SubtitleType
    {
        /// <summary>
        /// 未知类型
        /// </summary>
        Unknown,

        /// <summary>
        /// 歌词格式
        /// </summary>
        Lrc,

        /// <summary>
        /// SRT格式
        /// </summary>
        Srt
    }
}
