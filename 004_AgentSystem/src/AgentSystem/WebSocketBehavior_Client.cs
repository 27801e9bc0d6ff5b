/*
 * Client-side WebSocket that forwards open, close and binary message events to an INetMsgNotifyer.
 * On open, it hands the notifier a delegate for sending bytes back. Events are ignored while no
 * notifier is set.
 */
using WebSocketSharp;
using WebSocketSharp.Server;
using System;

namespace AgentSystem
{
    class WebSocketBehavior_Client : WebSocket
    {
        public INetMsgNotifyer netMsgNotifyer;

        public WebSocketBehavior_Client(string url, params string[] protocols) : base(url, protocols)
        {
            OnOpen += ClientOnOpen;
            OnMessage += ClientOnMessage;
            OnClose += ClientOnClose;
        }

        public void ConnectToServer()
        {
            try
            {
                // Connection failures are logged rather than rethrown, so the caller gets no
                // exception.
                Connect();
            }
            catch (Exception e)
            {
                log4net.ActionLogger.Error("Connect to server failed, because of:" + e.Message);
            }

        }

        void ClientOnOpen(object sender, EventArgs e)
        {
            log4net.ActionLogger.Info("Connect to server success!");
            netMsgNotifyer?.OnOpen();
            // The send delegate is registered only after the socket opens, so the notifier cannot
            // send before then.
            netMsgNotifyer?.RegisterSend(SendMessage);
        }
        void SendMessage(byte[] msg)
        {
            Send(msg);
        }
        void ClientOnClose(object sender, EventArgs e)
        {
            log4net.ActionLogger.Info("Connected with server have closed!");
            netMsgNotifyer?.OnClose();
        }

        void ClientOnMessage(object sender, MessageEventArgs e)
        {
            netMsgNotifyer?.OnMessage(e.RawData);
        }
    }
}
