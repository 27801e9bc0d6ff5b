namespace UICommon.Fonts
{
    /// <summary>
    /// 字体定义
    /// </summary>
    interface IFontDescription
    {
        /// <summary>
        /// 字体标签
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// 字体对应资源路径
        /// Resources/font
        /// </summary>
        string Asset { get; set; }

        /// <summary>
        /// AssetBundle包路径
        /// </summary>
        string AssetBundle { get; set; }
    }
}
