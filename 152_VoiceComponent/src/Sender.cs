using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace VoiceComponent
{
    /// <summary>
    /// Sends text to another program's window (WM_COPYDATA on Windows). In the stand-in window system of this
    /// platform (see stubs/ProcessPlugin) a window is a local UDP port, and a message one datagram of UTF-8 text.
    /// </summary>
    public class Sender
    {
        private static Sender _instance;
        private readonly UdpClient _client = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));

        public static Sender Instance
        {
            get { return _instance ?? (_instance = new Sender()); }
        }

        public void SendDataToHandle(IntPtr hwnd, string data)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(data ?? "");
            lock (_client) _client.Send(bytes, bytes.Length, new IPEndPoint(IPAddress.Loopback, hwnd.ToInt32()));
        }
    }
}
