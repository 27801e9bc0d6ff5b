// Part of the Unity engine stand-in: Ping, an ICMP echo sent at once on a worker (the system's ping). isDone turns
// true when a reply comes, with time its round trip in ms; a host that does not answer leaves it false, as Unity's.
using System.Threading;

namespace UnityEngine
{
    public sealed class Ping
    {
        private volatile bool _isDone;
        private volatile int _time = -1;

        public Ping(string address)
        {
            ip = address;
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    using (var ping = new System.Net.NetworkInformation.Ping())
                    {
                        var reply = ping.Send(address, 4000);
                        if (reply != null && reply.Status == System.Net.NetworkInformation.IPStatus.Success)
                        {
                            _time = (int)reply.RoundtripTime;
                            _isDone = true;
                        }
                    }
                }
                catch (System.Exception)
                {
                    // No reply: isDone stays false.
                }
            });
        }

        public string ip { get; private set; }
        public bool isDone { get { return _isDone; } }
        public int time { get { return _time; } }
    }
}
