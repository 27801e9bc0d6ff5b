using MeldeLor.UI;

namespace UICommon.UI
{
    /// <summary>
    /// 消息提示框
    /// </summary>
    public interface IMessageBox
    {
        /// <summary>
        /// 显示消息确认框
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="message">提示语</param>
        /// <param name="type">消息类型</param>
        /// <param name="callBack">回调方法</param>
        /// <param name="icon">显示的图标</param>
        void Show(string title, string message, MessageBoxDefaultType type, System.Action<int> callBack, MessageBoxIcon icon = default(MessageBoxIcon));
    }
}
