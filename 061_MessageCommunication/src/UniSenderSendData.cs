using System;
using System.Runtime.InteropServices;

namespace MessageCommunication
{
    /// <summary>
    /// The sending half of UniSender: a message goes to a window as WM_COPYDATA holding one IPC packet (an IPC_Head,
    /// then the data), with the message type in dwData.
    /// </summary>
    public partial class UniSender
    {
        /// <summary>The head of an IPC packet: protocol version, packet size (head and data), main and sub command.</summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct IPC_Head
        {
            public ushort wVersion;
            public ushort wPacketSize;
            public ushort wMainCmdID;
            public ushort wSubCmdID;
        }

        /// <summary>
        /// Sends size bytes at data to the window hwnd as the command cmd/subCmd of type msgType, and frees data (the
        /// callers hand over a block of their own). Data beyond IPC_BUFFER is not sent. True when the window took it.
        /// </summary>
        public bool SendData(IntPtr hwnd, ushort cmd, ushort subCmd, IntPtr data, ushort size, int msgType)
        {
            try
            {
                if (size > IPC_BUFFER)
                {
                    Common._Log.Info(this, string.Format("SendData: {0} bytes exceed the IPC buffer of {1}", size, IPC_BUFFER));
                    return false;
                }

                int headSize = Marshal.SizeOf(typeof(IPC_Head));
                IPC_Head head = new IPC_Head
                {
                    wVersion = IPC_VER,
                    wPacketSize = (ushort)(headSize + size),
                    wMainCmdID = cmd,
                    wSubCmdID = subCmd,
                };
                IntPtr packet = Marshal.AllocHGlobal(headSize + size);
                try
                {
                    Marshal.StructureToPtr(head, packet, false);
                    byte[] bytes = new byte[size];
                    if (size > 0)
                    {
                        Marshal.Copy(data, bytes, 0, size);
                        Marshal.Copy(bytes, 0, packet + headSize, size);
                    }
                    COPYDATASTRUCT cds = new COPYDATASTRUCT
                    {
                        dwData = new IntPtr(msgType),
                        cbData = headSize + size,
                        lpData = packet,
                    };
                    return UniCore.SendMessage(hwnd, WM_COPYDATA, 0, ref cds) != IntPtr.Zero;
                }
                finally
                {
                    Marshal.FreeHGlobal(packet);
                }
            }
            finally
            {
                if (data != IntPtr.Zero)
                    Marshal.FreeHGlobal(data);
            }
        }
    }
}
