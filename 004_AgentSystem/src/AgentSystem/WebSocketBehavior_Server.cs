/*
 * Per-connection server behavior. On each new session it creates a notifier from the static
 * MsgNotifyerType and registers send, kick-out and client-address callbacks on it. It then
 * forwards the session's open, close and message events. MsgNotifyerType must be set before any
 * session opens.
 */
using System.Net.Sockets;
using System;
using WebSocketSharp.Server;
using WebSocketSharp;

namespace AgentSystem
{
    class WebSocketBehavior_Server : WebSocketBehavior
    {
        public static Type MsgNotifyerType;

        INetMsgNotifyer netMsgNotifyer;

        protected override void OnOpen()
        {
            // Activator needs the type to implement INetMsgNotifyer and have a public
            // parameterless constructor; otherwise opening the session throws.
            netMsgNotifyer = (INetMsgNotifyer)Activator.CreateInstance(MsgNotifyerType);
            netMsgNotifyer.RegisterSend(SendMessage);
            netMsgNotifyer.RegisterKickout(KickOut);
            netMsgNotifyer.RegisterGetIp(GetIp);
            netMsgNotifyer.OnOpen();
        }

        void SendMessage(byte[] msg)
        {
            Send(msg);
        }
    
        void KickOut()
        {
            CloseByKickOut();
        }

        // The company's websocket-sharp build closed a kicked session itself; the package closes it through the sessions.
        void CloseByKickOut()
        {
            Sessions.CloseSession(ID);
        }

        string GetIp()
        {
            // Remote address of this session's client, without the port.
            return Context.UserEndPoint.Address.ToString();
        }

        protected override void OnClose(CloseEventArgs e)
        {
            netMsgNotifyer?.OnClose();
        }
        protected override void OnMessage(MessageEventArgs e)
        {
            netMsgNotifyer?.OnMessage(e.RawData);
        }
    }
}
