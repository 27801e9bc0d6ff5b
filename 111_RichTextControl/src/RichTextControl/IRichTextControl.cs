using RichText.Core.Fnt;
using RichText.Core.Tags;
using UnityEngine;
using RichText.Core;
using RichText.Core.Tags.OutlineTag;

namespace RichTextControl
{
    /// <summary>
    /// 富文本控件接口
    /// </summary>
    public interface IRichTextControl
    {
        /// <summary>
        /// 富文本
        /// </summary>
        string text { get; set; }
        /// <summary>
        /// 字体
        /// </summary>
        string font { get; set; }
        /// <summary>
        /// 颜色
        /// </summary>
        Color color { get; set; }
        /// <summary>
        /// 字号
        /// </summary>
        int size { get; set; }
        /// <summary>
        /// 对齐方式
        /// </summary>
        TextAnchor alignment { get; set; }
        /// <summary>
        /// 横向自动换行
        /// </summary>
        HorizontalWrapMode HorizontalOverflow { get; set; }
        /// <summary>
        /// 竖向自动换行
        /// </summary>
        VerticalWrapMode VerticalOverflow { get; set; }
        /// <summary>
        /// 字体样式(加粗,倾斜)
        /// </summary>
        FontStyle fontStyle { get; set; }
        /// <summary>
        /// 字间隔
        /// </summary>
        float CharSpacing { get; set; }
        /// <summary>
        /// 行间隔
        /// </summary>
        /// 行间距：相同段落两行文字间的距离
        float lineSpacing { get; set; }

        /// <summary>
        /// 字体管理器
        /// </summary>
        IFontManager FontManager { get; }
        /// <summary>
        /// 是否开启点击超链接事件，默认为false
        /// </summary>
        bool UrlTrigger { get; set; }

        /// <summary>
        /// 超链接的点击事件
        /// </summary>
        UrlClickedEvent UrlClickedEvent { get; }

        /// <summary>
        /// The text without markup, as opposed to text, which holds the rich text.
        /// </summary>
        string PlainText { get; }

        /// <summary>
        /// Receives notifications about virtual characters; it can be set at runtime.
        /// </summary>
        IVirtualCharsNotify VirtualCharsNotify { get; set; }

        /// <summary>
        /// 指定坐标是否覆盖文本 
        /// </summary>
        /// <param name="localMousePos"></param>
        /// <returns></returns>
        bool IsOverlayText(Vector2 localMousePos);
        /// <summary>
        /// 获取光标位置
        /// </summary>
        /// <param name="localMousePos"></param>
        /// <returns></returns>
        int GetCaretPosition(Vector2 localMousePos);
        /// <summary>
        /// 获取指定索引字符的位置
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        Vector2 GetCharacterPos(int index);
        /// <summary>
        /// 获取指定索引字符的边框
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        Vector2 GetCharacterSize(int index);
    }
}
