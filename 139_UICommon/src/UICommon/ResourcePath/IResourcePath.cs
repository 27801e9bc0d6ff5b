namespace UICommon.ResourcePath
{
    /// <summary>
    /// 各种资源对应路径
    /// </summary>
    public interface IResourcePath
    {
        /// <summary>
        /// 原始配置文件资源
        /// </summary>
        string RuntimeRoot { get; }

        /// <summary>
        /// xml配置文件资源
        /// </summary>
        string RuntimeConfigurationRoot { get; }

        /// <summary>
        /// 编辑原始配置文件路径
        /// </summary>
        string ConfigurationRoot { get; }
        /// <summary>
        /// 编辑器资源路径
        /// </summary>
        string EditorRoot { get; }

        /// <summary>
        /// 字体资源路径
        /// </summary>
        string FontRoot { get; }
    }
}
