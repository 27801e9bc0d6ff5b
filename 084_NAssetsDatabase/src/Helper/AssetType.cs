namespace NAssetsDatabase.Helper
{
    /// <summary>
    /// Enum类型的Macro
    /// </summary>
    public enum AssetType
    {
        /// <summary>
        /// 未知类型
        /// </summary>
        Unknown,
        /// <summary>
        /// 贴图
        /// </summary>
        Texture,
        /// <summary>
        /// 视频
        /// </summary>
        Vedio,
        /// <summary>
        /// 音频
        /// </summary>
        Audio,
        /// <summary>
        /// 动图
        /// </summary>
        Gif,
        /// <summary>
        /// 文本
        /// </summary>
        SubtitleText,
        /// <summary>
        /// Material has no summary comment, unlike the other values.
        /// </summary>
        Material,
        /// <summary>
        /// ab
        /// </summary>
        AssetBundle,
        /// <summary>
        /// 背景音乐
        /// </summary>
        BackgroundMuisc
    }
}
