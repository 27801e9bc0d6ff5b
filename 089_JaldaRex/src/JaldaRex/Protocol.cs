using ProtoBuf;

namespace JaldaRex
{
    // The room server's protobuf messages, as RoomServerManager builds and reads them. Every message travels as a
    // CommonProtocol (a common header, the PPT header and the command's own message as Data), framed by a 4-byte
    // big-endian length.

    [ProtoContract]
    public class CommonProtocol
    {
        [ProtoMember(1)] public CommonHeader CommHeader { get; set; }
        [ProtoMember(2)] public PPTCommonHeader PPTHeader { get; set; }
        [ProtoMember(3)] public byte[] Data { get; set; }

        [ProtoContract]
        public class CommonHeader
        {
            [ProtoMember(1)] public uint CommandId { get; set; }
            [ProtoMember(2)] public uint Version { get; set; }
            [ProtoMember(3)] public uint SeqId { get; set; }
            [ProtoMember(4)] public string FromUid { get; set; }
            [ProtoMember(5)] public uint BizType { get; set; }
        }

        [ProtoContract]
        public class PPTCommonHeader
        {
            [ProtoMember(1)] public string PPTShellId { get; set; }
            [ProtoMember(2)] public uint PPTShellType { get; set; }
            [ProtoMember(3)] public string ControllerId { get; set; }
            [ProtoMember(4)] public uint ControllerType { get; set; }
        }
    }

    /// <summary>A controller's registration (0x10), sent on to the PPT shell.</summary>
    [ProtoContract]
    public class ControllerRegister
    {
        [ProtoMember(1)] public string SecureCode { get; set; }
        [ProtoMember(2)] public string UserName { get; set; }
        [ProtoMember(3)] public string Password { get; set; }
        [ProtoMember(4)] public string AccessToken { get; set; }
        [ProtoMember(5)] public string Nonce { get; set; }
        [ProtoMember(6)] public string Mac { get; set; }
    }

    /// <summary>The PPT shell's answer to a controller's registration (0x11).</summary>
    [ProtoContract]
    public class ControllerRegisterResult
    {
        [ProtoMember(1)] public uint ResultCode { get; set; }
    }

    /// <summary>The PPT shell's registration (0x20): the room's secure code and the signed-in user.</summary>
    [ProtoContract]
    public class PPTShellRegister
    {
        [ProtoMember(1)] public string SecureCode { get; set; }
        [ProtoMember(2)] public string UserName { get; set; }
        [ProtoMember(3)] public string Password { get; set; }
        [ProtoMember(4)] public string AccessToken { get; set; }
        [ProtoMember(5)] public string Nonce { get; set; }
        [ProtoMember(6)] public string Mac { get; set; }
    }

    /// <summary>The server's answer to the registration (0x21): 1 registered, 2 to 7 the failures.</summary>
    [ProtoContract]
    public class PPTShellRegisterResult
    {
        [ProtoMember(1)] public uint ResultCode { get; set; }
    }

    public static class PPTShellUnRegisterResultModule
    {
        /// <summary>The server's answer to the unregistration (0x23): 1 done, 2 failed.</summary>
        [ProtoContract]
        public class PPTShellUnRegisterResult
        {
            [ProtoMember(1)] public uint ResultCode { get; set; }
        }
    }

    /// <summary>A transfer from the controller (0x30): EventId 1 carries a dentry id as Data.</summary>
    [ProtoContract]
    public class ControllerTransfer
    {
        [ProtoMember(1)] public uint Encrypt { get; set; }
        [ProtoMember(2)] public byte[] Data { get; set; }
        [ProtoMember(3)] public uint EventId { get; set; }
    }

    /// <summary>The PPT shell's answer to a transfer (0x80000030): 1 received, 2 not.</summary>
    [ProtoContract]
    public class ControllerTransferAck
    {
        [ProtoMember(1)] public uint ErrorCode { get; set; }
    }

    public static class ControllerStatusModule
    {
        /// <summary>The controller's state (0x50): 1 disconnected, 2 playing, 3 paused, 4 transfer done.</summary>
        [ProtoContract]
        public class ControllerStatus
        {
            [ProtoMember(1)] public uint StatusCode { get; set; }
        }
    }
}
