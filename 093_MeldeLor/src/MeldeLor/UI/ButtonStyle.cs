/*
 * Lists button looks: none, icon with text, icon only, text only.
 */
namespace MeldeLor.UI
{
    /// <summary>
    /// 按键样式
    /// </summary>
    public enum ButtonStyle
    {
        None = 0,
        IconAndText = 1,
        IconOnly = 2,
        TextOnly = 3,
    }
}
