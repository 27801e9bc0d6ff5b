// Stand-in for the room server of the room manager (Handlers/RoomHandler.cs hands out its address): the TCP side that
// 089's RoomServerManager registers with and the controller app pairs through. It listens on this machine (the address
// the room manager was reached at, a free port) and speaks 089's own messages: JaldaRex.CommonProtocol (serialized by
// ProtobufHelper), each framed by a 4-byte big-endian length.
//   PREG (0x20) PPTShellRegister  -> PREGRES (0x21) PPTShellRegisterResult: 1 registered; 3 a PPT shell the room manager
//        did not hand this server's address, 7 another secure code, 6 no access token, 4 registered on another connection
//   PUNREG (0x22)                 -> PUNREGRES (0x23): 1 unregistered, 2 not registered here
//   HRT (0xff)                    -> HRT_ACK (0x100000FF) with the request's sequence number
//   CREG (0x10) from a controller -> passed on to the PPT shell it names (ControllerRegisterResult 3 to the controller when
//        that shell is not registered); everything else a controller sends (CTSF 0x30, CST 0x50, ...) goes on to its PPT
//        shell, everything a PPT shell sends besides the above (CREGRES 0x11, CTSFACK 0x80000030, ...) to the controller
//        its header names. A controller's connection closing sends its PPT shell a ControllerStatus 1 (disconnected).
// Each message received is written as a line "COMMAND PPTSHELLID CONTROLLERID" to DATA/room/roomserver.log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using JaldaRex;

namespace LocalServer
{
    public sealed class RoomServer
    {
        private static RoomServer _instance;
        private static readonly object Gate = new object();

        private readonly TcpListener _listener;
        private readonly string _log;
        private readonly Dictionary<string, string> _secureCodes = new Dictionary<string, string>();
        private readonly Dictionary<string, Peer> _shells = new Dictionary<string, Peer>();
        private readonly Dictionary<string, Peer> _controllers = new Dictionary<string, Peer>();

        public IPAddress Address { get; private set; }
        public int Port { get; private set; }

        private RoomServer(IPAddress address, string folder)
        {
            _log = Path.Combine(folder, "roomserver.log");
            _listener = new TcpListener(address, 0);
            _listener.Start();
            Address = address;
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true, Name = "RoomServer" }.Start();
        }

        /// <summary>The room server of this program, started on first use at address, logging into folder.</summary>
        public static RoomServer Get(IPAddress address, string folder)
        {
            lock (Gate)
                return _instance ?? (_instance = new RoomServer(address, folder));
        }

        /// <summary>The secure code a PPT shell registers with (made when the room manager first hands it out).</summary>
        public string SecureCode(string pptShellId)
        {
            lock (Gate)
            {
                string code;
                if (!_secureCodes.TryGetValue(pptShellId, out code))
                    _secureCodes[pptShellId] = code = new Random().Next(100000, 999999).ToString();
                return code;
            }
        }

        private void Accept()
        {
            while (true)
            {
                Socket socket;
                try { socket = _listener.AcceptSocket(); }
                catch (Exception) { return; }
                var peer = new Peer(socket);
                new Thread(() => Serve(peer)) { IsBackground = true, Name = "RoomServer peer" }.Start();
            }
        }

        private void Serve(Peer peer)
        {
            try
            {
                CommonProtocol message;
                while ((message = ReadFrame(peer.Stream)) != null)
                    Handle(peer, message);
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            finally
            {
                Closed(peer);
                peer.Socket.Close();
            }
        }

        private void Handle(Peer peer, CommonProtocol message)
        {
            var ppt = message.PPTHeader ?? new CommonProtocol.PPTCommonHeader();
            uint command = message.CommHeader != null ? message.CommHeader.CommandId : 0;
            Log(Name(command) + " " + ppt.PPTShellId + " " + ppt.ControllerId);
            lock (Gate)
            {
                switch (command)
                {
                    case 0x20:
                        var register = Deserialize<PPTShellRegister>(message.Data);
                        string code;
                        Peer shell;
                        uint result = !_secureCodes.TryGetValue(ppt.PPTShellId ?? "", out code) ? 3u
                            : register.SecureCode != code ? 7u
                            : string.IsNullOrEmpty(register.AccessToken) ? 6u
                            : _shells.TryGetValue(ppt.PPTShellId, out shell) && shell != peer ? 4u : 1u;
                        if (result == 1)
                        {
                            _shells[ppt.PPTShellId] = peer;
                            peer.PPTShellId = ppt.PPTShellId;
                        }
                        peer.Send(Answer(message, 0x21, new PPTShellRegisterResult { ResultCode = result }));
                        break;
                    case 0x22:
                        bool registered = peer.PPTShellId != null && peer.PPTShellId == ppt.PPTShellId;
                        if (registered)
                        {
                            _shells.Remove(peer.PPTShellId);
                            peer.PPTShellId = null;
                        }
                        peer.Send(Answer(message, 0x23, new PPTShellUnRegisterResultModule.PPTShellUnRegisterResult { ResultCode = registered ? 1u : 2u }));
                        break;
                    case 0xff:
                        peer.Send(Answer<object>(message, 0x100000FF, null));
                        break;
                    case 0x100000FF:
                        break;
                    case 0x10:
                        peer.ControllerId = ppt.ControllerId ?? "";
                        _controllers[peer.ControllerId] = peer;
                        if (ppt.PPTShellId != null) peer.PPTShellIds.Add(ppt.PPTShellId);
                        if (!Relay(_shells, ppt.PPTShellId, message))
                            peer.Send(Answer(message, 0x11, new ControllerRegisterResult { ResultCode = 3 }));
                        break;
                    default:
                        if (peer.ControllerId != null)
                            Relay(_shells, ppt.PPTShellId, message);
                        else
                            Relay(_controllers, ppt.ControllerId, message);
                        break;
                }
            }
        }

        private void Closed(Peer peer)
        {
            lock (Gate)
            {
                Peer known;
                if (peer.PPTShellId != null && _shells.TryGetValue(peer.PPTShellId, out known) && known == peer)
                    _shells.Remove(peer.PPTShellId);
                if (peer.ControllerId != null && _controllers.TryGetValue(peer.ControllerId, out known) && known == peer)
                {
                    _controllers.Remove(peer.ControllerId);
                    foreach (var shell in _shells.Values)
                    {
                        var status = new CommonProtocol
                        {
                            CommHeader = new CommonProtocol.CommonHeader { CommandId = 0x50, Version = 3, FromUid = "" },
                            PPTHeader = new CommonProtocol.PPTCommonHeader { PPTShellId = shell.PPTShellId, PPTShellType = 2, ControllerId = peer.ControllerId, ControllerType = 1 },
                            Data = ProtobufHelper.Serialize(new ControllerStatusModule.ControllerStatus { StatusCode = 1 }),
                        };
                        if (peer.PPTShellIds.Contains(shell.PPTShellId)) shell.Send(status);
                    }
                }
            }
            Log("CLOSED " + peer.PPTShellId + " " + peer.ControllerId);
        }

        private static bool Relay(Dictionary<string, Peer> peers, string id, CommonProtocol message)
        {
            Peer to;
            if (id == null || !peers.TryGetValue(id, out to)) return false;
            to.Send(message);
            return true;
        }

        /// <summary>The server's answer to a message: same PPT header and sequence number, its own command and data.</summary>
        private static CommonProtocol Answer<T>(CommonProtocol request, uint command, T data) where T : class
        {
            return new CommonProtocol
            {
                CommHeader = new CommonProtocol.CommonHeader { CommandId = command, Version = 3, SeqId = request.CommHeader.SeqId, FromUid = "" },
                PPTHeader = request.PPTHeader,
                Data = data != null ? ProtobufHelper.Serialize(data) : new byte[0],
            };
        }

        private void Log(string line)
        {
            lock (_log)
                File.AppendAllText(_log, line + Environment.NewLine);
        }

        private static string Name(uint command)
        {
            switch (command)
            {
                case 0x10: return "CREG";
                case 0x11: return "CREGRES";
                case 0x12: return "CUNREG";
                case 0x20: return "PREG";
                case 0x22: return "PUNREG";
                case 0x30: return "CTSF";
                case 0x80000030: return "CTSFACK";
                case 0x50: return "CST";
                case 0xff: return "HRT";
                case 0x100000FF: return "HRT_ACK";
                default: return "0x" + command.ToString("x");
            }
        }

        public static T Deserialize<T>(byte[] data)
        {
            return ProtoBuf.Serializer.Deserialize<T>(new MemoryStream(data ?? new byte[0]));
        }

        /// <summary>The message framed: 4-byte big-endian length, then the serialized CommonProtocol.</summary>
        public static byte[] Frame(CommonProtocol message)
        {
            byte[] body = ProtobufHelper.Serialize(message);
            byte[] frame = new byte[4 + body.Length];
            frame[0] = (byte)(body.Length >> 24);
            frame[1] = (byte)(body.Length >> 16);
            frame[2] = (byte)(body.Length >> 8);
            frame[3] = (byte)body.Length;
            body.CopyTo(frame, 4);
            return frame;
        }

        /// <summary>The next framed message, or null when the connection has ended.</summary>
        public static CommonProtocol ReadFrame(Stream stream)
        {
            byte[] length = ReadExactly(stream, 4);
            if (length == null) return null;
            byte[] body = ReadExactly(stream, (length[0] << 24) | (length[1] << 16) | (length[2] << 8) | length[3]);
            return body == null ? null : Deserialize<CommonProtocol>(body);
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] data = new byte[count];
            for (int read = 0; read < count;)
            {
                int n = stream.Read(data, read, count - read);
                if (n <= 0) return null;
                read += n;
            }
            return data;
        }

        private sealed class Peer
        {
            public readonly Socket Socket;
            public readonly NetworkStream Stream;
            public string PPTShellId;
            public string ControllerId;
            /// <summary>The PPT shells a controller has talked to.</summary>
            public readonly HashSet<string> PPTShellIds = new HashSet<string>();

            public Peer(Socket socket)
            {
                Socket = socket;
                Stream = new NetworkStream(socket);
            }

            public void Send(CommonProtocol message)
            {
                byte[] frame = Frame(message);
                lock (this)
                {
                    try { Stream.Write(frame, 0, frame.Length); }
                    catch (IOException) { }
                    catch (ObjectDisposedException) { }
                }
            }
        }
    }
}
