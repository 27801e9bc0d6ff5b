using System;

namespace AgentSystem
{
    /// <summary>
    /// The agent system's end of a link connection (one a client on the server, the one to the server on a
    /// client). Link events arrive on the link's threads and are handed to the agent system's next frame.
    /// </summary>
    public class AgentNetMsgNotifyer : INetMsgNotifyer
    {
        Action<byte[]> send;
        Action kickout;
        GetIPAddress getIp;
        public int playerId;

        public string Ip { get { return getIp?.Invoke(); } }

        public void OnOpen()
        {
            AgentSystem.Post(() => AgentSystem.singleton.OnLinkOpen(this));
        }

        public void OnClose()
        {
            AgentSystem.Post(() => AgentSystem.singleton.OnLinkClose(this));
        }

        public void OnMessage(byte[] msg)
        {
            AgentSystem.Post(() => AgentSystem.singleton.OnLinkMessage(this, msg));
        }

        public void RegisterSend(Action<byte[]> send)
        {
            this.send = send;
        }

        public void RegisterKickout(Action kickout)
        {
            this.kickout = kickout;
        }

        public void RegisterGetIp(GetIPAddress getIp)
        {
            this.getIp = getIp;
        }

        public void Send(byte[] msg)
        {
            send?.Invoke(msg);
        }

        public void Kickout()
        {
            kickout?.Invoke();
        }
    }
}
