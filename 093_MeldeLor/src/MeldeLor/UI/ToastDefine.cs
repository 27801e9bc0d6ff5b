namespace MeldeLor.UI
{
    /// <summary>
    /// Default layout sizes in UI units and the font size in points.
    /// </summary>
    internal class ToastDefine
    {
        /// <summary>
        /// toast 默认宽度
        /// </summary>
        public const float LabelWidth = 150;

        /// <summary>
        /// toast 默认高度
        /// </summary>
        public const float LabelHeight = 25;

        /// <summary>
        /// 默认字体大小
        /// </summary>
        public const int LabelFont = 14;

        /// <summary>
        /// 图片宽度
        /// </summary>
        public const float IconWidth = 16;

        /// <summary>
        /// 图片高度
        /// </summary>
        public const float IconHeight = 16;

        /// <summary>
        /// 左外边距
        /// </summary>
        public const int PaddingLeft = 8;

        /// <summary>
        /// 右外边距
        /// </summary>
        public const int PaddingRight = 8;

        /// <summary>
        /// 上外边距
        /// </summary>
        public const int PaddingTop = 8;

        /// <summary>
        /// 下外边距
        /// </summary>
        public const int PaddingBottom = 8;

        /// <summary>
        /// 元素之间的间隔
        /// </summary>
        public const float Spacing = 8f;
    }
}
