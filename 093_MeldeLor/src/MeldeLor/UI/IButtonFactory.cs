/*
 * Contract for producing the array of message box buttons in one call.
 */
namespace MeldeLor.UI
{
    public interface IButtonFactory
    {
        /// <summary>
        /// 生成按键
        /// </summary>
        IMessageBoxButton[] CreateButtons();
    }
}
