// Stand-in for the M2Mqtt library (uPLibrary.Networking.M2Mqtt), written from 034's calls: an MQTT 3.1.1 client over
// TCP that connects (with a user name and password), subscribes, unsubscribes and disconnects, answers the broker's
// QoS 1 and 2 handshakes and pings, and raises MqttMsgPublishReceived (on its reading thread, as M2Mqtt does) for each
// message published to a subscribed topic. The broker is "host" or "host:port" (port 1883 by default).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using uPLibrary.Networking.M2Mqtt.Messages;

namespace uPLibrary.Networking.M2Mqtt
{
    public class MqttClient
    {
        private const int DefaultPort = 1883;
        private const ushort KeepAliveSeconds = 60;
        private readonly string _host;
        private readonly int _port;
        private TcpClient _tcp;
        private Stream _stream;
        private readonly object _writeLock = new object();
        private ushort _lastId;
        private readonly Dictionary<ushort, ManualResetEvent> _acks = new Dictionary<ushort, ManualResetEvent>();
        private readonly HashSet<ushort> _qos2Received = new HashSet<ushort>();
        private readonly ManualResetEvent _connAck = new ManualResetEvent(false);
        private byte _connectReturn = 0xFF;
        private Timer _pinger;

        public event MqttMsgPublishEventHandler MqttMsgPublishReceived;

        public delegate void MqttMsgPublishEventHandler(object sender, MqttMsgPublishEventArgs e);

        public MqttClient(string brokerHostName)
        {
            // M2Mqtt's MqttClient(string) takes the whole string as the host name and connects on
            // port 1883, with the port given only through its other constructors; this stub
            // instead splits a trailing ":port" off the string.
            int colon = brokerHostName.LastIndexOf(':');
            int port;
            if (colon > 0 && int.TryParse(brokerHostName.Substring(colon + 1), out port))
            {
                _host = brokerHostName.Substring(0, colon);
                _port = port;
            }
            else
            {
                _host = brokerHostName;
                _port = DefaultPort;
            }
        }

        public bool IsConnected { get; private set; }

        public string ClientId { get; private set; }

        /// <summary>Connects with a clean session; returns the broker's CONNACK code (0: accepted).</summary>
        public byte Connect(string clientId, string username, string password)
        {
            ClientId = clientId;
            _tcp = new TcpClient(_host, _port);
            _stream = _tcp.GetStream();
            new Thread(ReadLoop) { IsBackground = true, Name = "MqttClient " + clientId }.Start();

            var body = new MemoryStream();
            WriteString(body, "MQTT");
            body.WriteByte(4);
            byte flags = 0x02;
            if (username != null) flags |= 0x80;
            if (password != null) flags |= 0x40;
            body.WriteByte(flags);
            body.WriteByte(KeepAliveSeconds >> 8);
            body.WriteByte(KeepAliveSeconds & 0xFF);
            WriteString(body, clientId);
            if (username != null) WriteString(body, username);
            if (password != null) WriteString(body, password);
            Send(0x10, body.ToArray());

            if (!_connAck.WaitOne(TimeSpan.FromSeconds(30))) throw new IOException("no CONNACK from " + _host + ":" + _port);
            IsConnected = _connectReturn == 0;
            // The stub sends PINGREQ on a fixed timer every 30 s (KeepAliveSeconds * 500 ms),
            // whether or not other packets went out. Dispatch has no case for PINGRESP, so a
            // broker that stops answering is never detected here. M2Mqtt pings only after a
            // keep-alive period with no traffic, and closes the connection when no PINGRESP
            // arrives.
            if (IsConnected)
                _pinger = new Timer(_ => { try { Send(0xC0, new byte[0]); } catch (Exception) { } }, null, KeepAliveSeconds * 500, KeepAliveSeconds * 500);
            return _connectReturn;
        }

        /// <summary>Subscribes to the topics with their QoS; returns once the broker has acknowledged (the message id).</summary>
        public ushort Subscribe(string[] topics, byte[] qosLevels)
        {
            ushort id = NextId();
            var body = new MemoryStream();
            body.WriteByte((byte)(id >> 8));
            body.WriteByte((byte)id);
            for (int i = 0; i < topics.Length; i++)
            {
                WriteString(body, topics[i]);
                body.WriteByte(qosLevels[i]);
            }
            // This stub blocks until the SUBACK arrives and throws IOException after 30 s without
            // one. M2Mqtt's Subscribe queues the packet and returns the message id at once, then
            // reports the SUBACK through its MqttMsgSubscribed event.
            SendAndWait(0x82, body.ToArray(), id);
            return id;
        }

        public ushort Unsubscribe(string[] topics)
        {
            ushort id = NextId();
            var body = new MemoryStream();
            body.WriteByte((byte)(id >> 8));
            body.WriteByte((byte)id);
            foreach (var t in topics) WriteString(body, t);
            // As in Subscribe, the stub waits for the UNSUBACK (30 s, then IOException). M2Mqtt
            // returns the id at once and raises MqttMsgUnsubscribed when the acknowledgement
            // comes.
            SendAndWait(0xA2, body.ToArray(), id);
            return id;
        }

        public void Disconnect()
        {
            try
            {
                Send(0xE0, new byte[0]);
            }
            finally
            {
                Close();
            }
        }

        private void Close()
        {
            IsConnected = false;
            if (_pinger != null) _pinger.Dispose();
            if (_tcp != null) _tcp.Close();
        }

        private ushort NextId()
        {
            lock (_acks)
            {
                _lastId = (ushort)(_lastId == ushort.MaxValue ? 1 : _lastId + 1);
                return _lastId;
            }
        }

        private void SendAndWait(byte header, byte[] body, ushort id)
        {
            var done = new ManualResetEvent(false);
            lock (_acks) _acks[id] = done;
            Send(header, body);
            if (!done.WaitOne(TimeSpan.FromSeconds(30))) throw new IOException("no acknowledgement of message " + id);
        }

        private void Send(byte header, byte[] body)
        {
            var packet = new MemoryStream();
            packet.WriteByte(header);
            int length = body.Length;
            do
            {
                byte b = (byte)(length % 128);
                length /= 128;
                if (length > 0) b |= 0x80;
                packet.WriteByte(b);
            } while (length > 0);
            packet.Write(body, 0, body.Length);
            lock (_writeLock)
            {
                _stream.Write(packet.ToArray(), 0, (int)packet.Length);
                _stream.Flush();
            }
        }

        private static void WriteString(Stream s, string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text ?? "");
            s.WriteByte((byte)(bytes.Length >> 8));
            s.WriteByte((byte)bytes.Length);
            s.Write(bytes, 0, bytes.Length);
        }

        private void ReadLoop()
        {
            try
            {
                while (true)
                {
                    int header = _stream.ReadByte();
                    if (header < 0) break;
                    int length = 0, multiplier = 1, b;
                    do
                    {
                        b = _stream.ReadByte();
                        if (b < 0) throw new EndOfStreamException();
                        length += (b & 0x7F) * multiplier;
                        multiplier *= 128;
                    } while ((b & 0x80) != 0);
                    var body = new byte[length];
                    for (int read = 0; read < length;)
                    {
                        int n = _stream.Read(body, read, length - read);
                        if (n <= 0) throw new EndOfStreamException();
                        read += n;
                    }
                    Dispatch((byte)header, body);
                }
            }
            catch (Exception)
            {
            }
            IsConnected = false;
            _connAck.Set();
        }

        private void Dispatch(byte header, byte[] body)
        {
            switch (header >> 4)
            {
                case 2: // CONNACK
                    _connectReturn = body.Length > 1 ? body[1] : (byte)0xFF;
                    _connAck.Set();
                    break;
                case 3: // PUBLISH
                    int qos = (header >> 1) & 3;
                    int topicLength = (body[0] << 8) | body[1];
                    string topic = Encoding.UTF8.GetString(body, 2, topicLength);
                    int pos = 2 + topicLength;
                    ushort id = 0;
                    if (qos > 0)
                    {
                        id = (ushort)((body[pos] << 8) | body[pos + 1]);
                        pos += 2;
                    }
                    var message = new byte[body.Length - pos];
                    Array.Copy(body, pos, message, 0, message.Length);
                    bool deliver = true;
                    if (qos == 1) Send(0x40, new[] { (byte)(id >> 8), (byte)id });
                    else if (qos == 2)
                    {
                        lock (_qos2Received) deliver = _qos2Received.Add(id);
                        Send(0x50, new[] { (byte)(id >> 8), (byte)id });
                    }
                    if (deliver)
                    {
                        var handler = MqttMsgPublishReceived;
                        if (handler != null) handler(this, new MqttMsgPublishEventArgs(topic, message, (header & 0x08) != 0, (byte)qos, (header & 1) != 0));
                    }
                    break;
                case 6: // PUBREL
                    ushort relId = (ushort)((body[0] << 8) | body[1]);
                    lock (_qos2Received) _qos2Received.Remove(relId);
                    Send(0x70, new[] { (byte)(relId >> 8), (byte)relId });
                    break;
                case 9: // SUBACK
                case 11: // UNSUBACK
                    ushort ackId = (ushort)((body[0] << 8) | body[1]);
                    ManualResetEvent done;
                    lock (_acks)
                    {
                        if (_acks.TryGetValue(ackId, out done)) _acks.Remove(ackId);
                    }
                    if (done != null) done.Set();
                    break;
            }
        }
    }
}

namespace uPLibrary.Networking.M2Mqtt.Messages
{
    public class MqttMsgBase
    {
        public const byte QOS_LEVEL_AT_MOST_ONCE = 0x00;
        public const byte QOS_LEVEL_AT_LEAST_ONCE = 0x01;
        public const byte QOS_LEVEL_EXACTLY_ONCE = 0x02;
    }

    public class MqttMsgPublishEventArgs : EventArgs
    {
        public MqttMsgPublishEventArgs(string topic, byte[] message, bool dupFlag, byte qosLevel, bool retain)
        {
            Topic = topic;
            Message = message;
            DupFlag = dupFlag;
            QosLevel = qosLevel;
            Retain = retain;
        }

        public string Topic { get; private set; }
        public byte[] Message { get; private set; }
        public bool DupFlag { get; private set; }
        public byte QosLevel { get; private set; }
        public bool Retain { get; private set; }
    }
}
