/*
 * Static shortcuts that send a message through the shared MsgDispatcher<object> instance, either
 * on a given channel or on the UI or LabAction channel, with an optional payload that defaults to
 * null.
 */
using LabFramework;
namespace RalvoRo
{
    public class VLabMsgUtil
    {
        public static void SendMsgByChannel(LabEvent.MsgChannel channel, string msgName, object msg = null)
        {
            LabEvent.MsgDispatcher<object>.Instance.SendMsgByChannel(channel, msgName, msg);
        }

        public static void SendMsgUI(string msgName, object msg = null)
        {
            SendMsgByChannel(LabEvent.MsgChannel.UI, msgName, msg);
        }

        /// <summary>
        /// 给LabAction 模块发送消息
        /// </summary>
        public static void SendMsgLabAction(string msgName, object msg = null)
        {
            SendMsgByChannel(LabEvent.MsgChannel.LabAction, msgName, msg);
        }
    }
}
