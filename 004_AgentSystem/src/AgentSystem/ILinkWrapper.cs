/*
 * Transport abstraction: listen as a server, connect as a client that reports to a notifier, or
 * close the link.
 */
using System;

namespace AgentSystem
{
    public delegate string GetIPAddress();

    public interface ILinkWrapper
    {
        void StartServer(string ip, int binPort, Type notifyerType);
        void ConnectToServer(string ip, int port, INetMsgNotifyer notifyer);
        void Close();
    }
}
