/*
 * Sends UTF-8 text to other windows through a process-wide singleton. SendDataToProcess targets a
 * process's main window with message type 0. SendAIData targets a given handle or, when that is
 * zero, the default handle stored by SetMsgHwnd, and uses MSG_2DPPT unless a type is given. Both
 * encode the string and copy it into unmanaged memory. They then pass the pointer, byte count,
 * socket command and send sub-command to SendData.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

namespace MessageCommunication
{

    public partial class UniSender
    {
        #region 单例

        /// <summary>
        /// Double-checked locking: the outer test skips the lock once the instance exists. The
        /// inner test stops a second thread that waited on the lock from creating another instance.
        /// </summary>
        public static UniSender Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (locker)
                    {
                        if (instance == null)
                        {
                            instance = new UniSender();
                        }
                    }
                }
                return instance;
            }
        }

        private UniSender()
        {
        }

        #endregion

        #region 字段

        private IntPtr _recieverwnd;

        public const ushort IPC_VER = 1;
        /// <summary>
        /// 0x004A is the standard Windows WM_COPYDATA message id.
        /// </summary>
        private const UInt32 WM_COPYDATA = 0x004A;
        private const ushort IPC_CMD_GF_SOCKET = 0x0001;
        private const ushort IPC_SUB_GF_SOCKET_SEND = 0x1;

        //判断客户端是否就绪
        private const int IPC_SUB_GF_CLIENT_READY = 0x0001;
        //客户端控制
        private const Int32 IPC_CMD_GF_CONTROL = 0x0002;

        //数据缓冲定义
        private const int IPC_BUFFER = 10240;

        private string _recieverclsname = "101PPT";
        private static bool sendOnce = false;

        private static UniSender instance = null;
        private static object locker = new object();

        AndroidCommunicator _androidCommunicator;


		#endregion

		/// <summary>
		/// StructLayout Size pads the one-byte inner struct to IPC_BUFFER, 10240 bytes, so
		/// IPC_Buffer marshals as a block of that size while declaring only its first byte.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct IPC_Buffer
		{
			public _cbBuffer cbBuffer;

			[UnsafeValueType]
			[StructLayout(LayoutKind.Sequential, Size = IPC_BUFFER)]
			public struct _cbBuffer
			{
				public Byte FixedElementField;
			}
		}

		/// <summary>
		/// 向其他进程Post消息
		/// </summary>
		public void SendDataToProcess(Process process, string msg)
        {
            // A null process sends nothing and logs nothing.
            if (process == null)
            {
                return;
            }

            byte[] buffer = Encoding.UTF8.GetBytes(msg);
            // The unmanaged block is twice the UTF-8 length, but only the encoded bytes are
            // copied. For "abc", 6 bytes are allocated, 3 are filled, and 3 is the length sent.
            IntPtr ptCmdBuffer = Marshal.AllocHGlobal(2 * buffer.Length);
            Marshal.Copy(buffer, 0, ptCmdBuffer, buffer.Length);

            Common._Log.Info(string.Format("给进程 {0} 发送数据：{1}", process.ProcessName, msg));

            SendData(process.MainWindowHandle, UniSender.IPC_CMD_GF_SOCKET, UniSender.IPC_SUB_GF_SOCKET_SEND
                , ptCmdBuffer, (ushort)buffer.Length, 0);
        }   

        private IntPtr Hwnd101 = IntPtr.Zero;

        /// <summary>
        /// 设置101进程句柄
        /// </summary>
        /// <param name="hwnd"></param>
        public void SetMsgHwnd(IntPtr hwnd)
        {
            Common._Log.Info(this, string.Format("Set 101 Message Hwnd = <{0}>!", hwnd));
            Hwnd101 = hwnd;
        }

        /// <summary>
        /// 发送信息到AI窗口
        /// </summary>
        /// <param name="msg">数据内容</param>
        /// <param name="hwnd">窗口句柄</param>
        /// <param name="withLog">是否输出日志</param>
        /// <param name="msgType">消息类型</param>
        public void SendAIData(string msg, IntPtr hwnd, bool withLog = true, int msgType = -1)
        {
            //默认消息发给默认的句柄
            if (hwnd == IntPtr.Zero)
            {
                // Hwnd101 stays zero until SetMsgHwnd runs; in that case the check below skips
                // sending.
                hwnd = Hwnd101;
            }
            if(withLog)
                Common._Log.Info(this, $"Send hwnd:{hwnd}, Data:{msg}");

            if (!string.IsNullOrEmpty(msg) && hwnd != IntPtr.Zero)
            {
                byte[] buffer = Encoding.UTF8.GetBytes(msg);
                IntPtr ptCmdBuffer = Marshal.AllocHGlobal(2 * buffer.Length);
                Marshal.Copy(buffer, 0, ptCmdBuffer, buffer.Length);

                // -1 is the sentinel for no type given; it becomes MSG_2DPPT, 2000.
                if(msgType == -1)
                {
                    msgType = (int)MessageType.MSG_2DPPT;
                }

                SendData(hwnd, UniSender.IPC_CMD_GF_SOCKET, UniSender.IPC_SUB_GF_SOCKET_SEND, ptCmdBuffer, (ushort)buffer.Length, msgType);
            }
            else
            {
                if(withLog)
                    Common._Log.Info($"Send Callback failure,hwnd:{hwnd}");
            }
        }
    }

    public enum MessageType
    {
        MSG_NONE = 1, // 默认消息类型
        MSG_2DPPT = 2000,
    }

}
