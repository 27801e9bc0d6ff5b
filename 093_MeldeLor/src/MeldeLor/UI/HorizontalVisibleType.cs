/*
 * Visibility modes Show, Auto and Hide, stored as 0, 1 and 2.
 */
namespace MeldeLor.UI
{
    /// <summary>
    /// 水平方向的显示方式
    /// </summary>
    public enum HorizontalVisibleType
    {
        Show = 0,
        Auto = 1,
        Hide = 2,
    }
}
