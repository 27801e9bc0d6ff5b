/*
 * Declares capability interfaces that views can implement: merging with another ICombinable, and
 * setting bold, italic, font size, colour from a string or a hyperlink.
 */
using System.Linq;

namespace ViewComponent
{
    public interface ICombinable
    {
        bool Combine(ICombinable from);
    }

    public interface IBoldable // bold: 黑体 / 粗体
    {
        void SetBold(bool bold);
    }

    public interface IItalicable // italic: 斜体
    {
        void SetItalic(bool italic);
    }

    public interface ISizeable // 字号
    {
        void SetSize(int size);
    }

    public interface IColorable // 颜色
    {
        void SetColor(string colorStr);
    }

    public interface IHyperlinkable // 超链接
    {
        void SetHyperlink(string url);
    }
}
