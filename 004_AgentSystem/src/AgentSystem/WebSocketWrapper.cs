using WebSocketSharp.Server;
using WebSocketSharp;
using log4net;
using System;

namespace AgentSystem
{
    class WebSocketWrapper : ILinkWrapper
    {
        WebSocketServer wssv;
        WebSocketBehavior_Client wscl;
        public void Close()
        {
            wssv?.Stop();
            wscl?.Close();
        }

        public void StartServer(string ip, int binPort, Type notifyerType)
        {
            // Only the port is used; the ip argument plays no part in binding.
            wssv = new WebSocketServer(binPort);
            // Set before the service is added so every session's OnOpen can build its notifier
            // from it.
            WebSocketBehavior_Server.MsgNotifyerType = notifyerType;
            wssv.AddWebSocketService<WebSocketBehavior_Server>("/Connect");
            wssv.Start();
            if (wssv.IsListening)
            {
                ActionLogger.Info("Listening on port {0}, and providing WebSocket services:", wssv.Port);
                foreach (var path in wssv.WebSocketServices.Paths)
                    ActionLogger.Info("- {0}", path);
                
            }
        }

        public void ConnectToServer(string ip, int port, INetMsgNotifyer notifyer)
        {
            wscl = new WebSocketBehavior_Client("ws://" +ip+":"+ port + "/Connect");
            wscl.netMsgNotifyer = notifyer;
            wscl.ConnectToServer();
        }
    }
}
