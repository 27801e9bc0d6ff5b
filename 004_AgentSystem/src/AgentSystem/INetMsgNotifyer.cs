using System;

namespace AgentSystem
{
    /// <summary>
    /// One end of a link (ILinkWrapper): told when the connection opens, closes or brings bytes, and handed the
    /// link's send, kick-out and client-address calls (kick-out and address on the server's side only).
    /// </summary>
    public interface INetMsgNotifyer
    {
        void OnOpen();
        void OnClose();
        void OnMessage(byte[] msg);
        void RegisterSend(Action<byte[]> send);
        void RegisterKickout(Action kickout);
        void RegisterGetIp(GetIPAddress getIp);
    }
}
