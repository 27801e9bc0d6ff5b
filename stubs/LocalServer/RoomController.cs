// Stand-in for the controller app (the phone that pairs with 089's PPT shell): it reads the PPT shell's id from the
// pairing URL the shell shows (..."?ppt_shell_id=ID"), asks the room manager (Handlers/RoomHandler.cs) for the room
// server's connection and talks to the shell through the room server (RoomServer.cs) in 089's messages: registers
// (CREG), sends a dentry id (CTSF, event 1) and its state (CST). Examples and tests play the controller with it.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using JaldaRex;
using Newtonsoft.Json.Linq;

namespace LocalServer
{
    public sealed class RoomController : IDisposable
    {
        private readonly TcpClient _client;
        private readonly NetworkStream _stream;
        private uint _seq;

        public readonly string PPTShellId;
        public readonly string ControllerId;

        /// <summary>roomManager: http://HOST/room/ (where the shell's RoomManagerHost points); pairingUrl: what the shell showed.</summary>
        public RoomController(string roomManager, string pairingUrl, string controllerId)
        {
            int at = pairingUrl.IndexOf("ppt_shell_id=", StringComparison.Ordinal);
            if (at < 0) throw new ArgumentException("no ppt_shell_id in " + pairingUrl);
            PPTShellId = pairingUrl.Substring(at + "ppt_shell_id=".Length);
            ControllerId = controllerId;
            using (var web = new WebClient())
            {
                web.Headers["Authorization"] = "MAC id=\"" + controllerId + "\",nonce=\"0:0\",mac=\"\"";
                var connection = JObject.Parse(web.DownloadString(roomManager.TrimEnd('/') + "/v0.1/c/pptshells/" + PPTShellId + "/connection"));
                _client = new TcpClient((string)connection["ip"], int.Parse((string)connection["port"]));
            }
            _client.ReceiveTimeout = 10000;
            _stream = _client.GetStream();
        }

        /// <summary>Registers with the PPT shell; the result code of its answer (1 accepted, 3 no such shell).</summary>
        public uint Register(string userName, string accessToken)
        {
            Send(0x10, new ControllerRegister { SecureCode = "", UserName = userName, AccessToken = accessToken, Nonce = "", Mac = "" });
            return RoomServer.Deserialize<ControllerRegisterResult>(Receive(0x11).Data).ResultCode;
        }

        /// <summary>Sends the PPT shell a dentry id to load; the error code of its answer (1 received).</summary>
        public uint Transfer(string dentryId)
        {
            Send(0x30, new ControllerTransfer { Encrypt = 1, Data = Encoding.UTF8.GetBytes(dentryId), EventId = 0x01 });
            return RoomServer.Deserialize<ControllerTransferAck>(Receive(0x80000030).Data).ErrorCode;
        }

        /// <summary>Tells the PPT shell the controller's state (1 disconnected, 2 playing, 3 paused, 4 transfer done).</summary>
        public void Status(uint statusCode)
        {
            Send(0x50, new ControllerStatusModule.ControllerStatus { StatusCode = statusCode });
        }

        private void Send<T>(uint command, T data)
        {
            byte[] frame = RoomServer.Frame(new CommonProtocol
            {
                CommHeader = new CommonProtocol.CommonHeader { CommandId = command, Version = 3, SeqId = _seq++, FromUid = "" },
                PPTHeader = new CommonProtocol.PPTCommonHeader { PPTShellId = PPTShellId, PPTShellType = 2, ControllerId = ControllerId, ControllerType = 1 },
                Data = ProtobufHelper.Serialize(data),
            });
            _stream.Write(frame, 0, frame.Length);
        }

        /// <summary>The next message of the command (others are skipped).</summary>
        private CommonProtocol Receive(uint command)
        {
            while (true)
            {
                var message = RoomServer.ReadFrame(_stream);
                if (message == null) throw new InvalidOperationException("the room server closed the connection");
                if (message.CommHeader != null && message.CommHeader.CommandId == command) return message;
            }
        }

        public void Dispose()
        {
            _client.Close();
        }
    }
}
