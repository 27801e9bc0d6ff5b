namespace UICommon.Inspector
{
    /// <summary>
    /// 资源类型
    /// </summary>
    public enum InspectorResourceType
    {
        /// <summary>
        /// 未知
        /// </summary>
        None,

        /// <summary>
        /// 图片
        /// </summary>
        Sprite,

        /// <summary>
        /// gif
        /// </summary>
        Gif,

        /// <summary>
        /// 视频
        /// </summary>
        Video,
        /// <summary>
        /// 音频
        /// </summary>
        Audio
    }
}
