namespace MeldeLor.UI.Calendar.Localization
{
    /// <summary>
    /// 翻译
    /// </summary>
    public class Translation
    {
        /// <summary>
        /// 语言
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// 文本
        /// </summary>
        public string Text { get; set; }
    }
}
