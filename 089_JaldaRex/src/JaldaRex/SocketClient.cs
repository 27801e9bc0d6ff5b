/*
 * A TCP client built on the Socket Begin/End asynchronous calls. After a connect succeeds, it
 * invokes the caller's callback and then keeps one receive outstanding; each completed receive is
 * wrapped in a Message and enqueued under a lock for the main thread to drain. Sends do not block,
 * but an event tracks whether one is in progress so that Dispose can wait for it.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace JaldaRex
{
    /// <summary>
    /// Socket请求类(TCP) 
    /// </summary>
    public class SocketClient : IDisposable
    {
        /// <summary>
        /// Replaced by a new socket on every AsynConnect call.
        /// </summary>
        private Socket tcpClient = null;

        /// <summary>
        /// Invoked directly by ConnectComplete on a thread-pool thread, so it must be assigned
        /// before AsynConnect is called.
        /// </summary>
        public ConnectCompleteCallback connectCompleteCallback;
        public delegate void ConnectCompleteCallback();

        private Queue<Message> messageQueue;
        // unset while a send is under way: Dispose lets it go out before shutting the socket
        private readonly System.Threading.ManualResetEvent sendDone = new System.Threading.ManualResetEvent(true);

        // filled on the socket's receive threads: lock it while reading it
        public Queue<Message> MessageQueue
        {
            get
            {
                return this.messageQueue;
            }
        }

        public SocketClient()
        {
            messageQueue = new Queue<Message>();
        }

        public void AsynConnect(string ip, int port)
        {
            // Only IPv4 is supported, and an unparsable address throws before any socket is
            // created.
            IPEndPoint ipend = new IPEndPoint(IPAddress.Parse(ip), port);
            tcpClient = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            tcpClient.BeginConnect(ipend, new AsyncCallback(ConnectComplete), null);
        }

        public void AsynConnect(RoomConnectionInfo connInfo)
        {
            string ip = connInfo.ip;
            // A port string that is not numeric makes int.Parse throw here.
            int port = int.Parse(connInfo.port);
            IPEndPoint ipend = new IPEndPoint(IPAddress.Parse(ip), port);
            tcpClient = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            tcpClient.BeginConnect(ipend, new AsyncCallback(ConnectComplete), null);
        }

        private void ConnectComplete(IAsyncResult asyncResult)
        {
            try
            {
                // When the connect fails, the method returns without calling the callback and
                // without starting the receive loop.
                tcpClient.EndConnect(asyncResult);
            }
            catch (Exception)
            {
                return;
            }
            connectCompleteCallback();
            AsynRecive(tcpClient);
        }

        /// <summary>  
        /// 异步发送  
        /// </summary>  
        public void AsynSend(byte[] data)
        {
            if (this.tcpClient != null && this.tcpClient.Connected)
            {
                // Resetting the event before BeginSend lets Dispose wait until EndSend has
                // completed.
                sendDone.Reset();
                this.tcpClient.BeginSend(data, 0, data.Length, SocketFlags.None, asyncResult =>
                {
                    int send = tcpClient.EndSend(asyncResult);
                    sendDone.Set();
                }, null);
            }
        }

        private void AsynRecive(Socket tcpClient)
        {
            // Each receive gets a new 4096-byte buffer, so a queued message keeps its own bytes
            // while the next receive fills a different array.
            byte[] data = new byte[4096];
            tcpClient.BeginReceive(data, 0, data.Length, SocketFlags.None, asyncResult =>
            {
                ReceiveData(asyncResult, data);
            }, null);
        }

        private void ReceiveData(IAsyncResult ar, byte[] data)
        {
            try
            {
                int length = tcpClient.EndReceive(ar);
                // A zero-byte read means the peer closed the connection; both branches shut the
                // socket down, and no further receive is started.
                if (length > 0)
                {
                    Message message = new Message();
                    message.Data = data;
                    message.Length = length;
                    lock (this.messageQueue) this.messageQueue.Enqueue(message);
                    AsynRecive(tcpClient);
                }
                else
                {
                    if (tcpClient.Available == 0)
                    {
                        tcpClient.Shutdown(SocketShutdown.Both);
                    }
                    else
                    {
                        tcpClient.Shutdown(SocketShutdown.Both);
                    }
                }
            }
            catch (Exception)
            {
                // Any receive error closes the socket and ends the receive loop.
                tcpClient.Close();
            }
        }

        public void Dispose()
        {
            if (this.tcpClient != null && this.tcpClient.Connected)
            {
                // Waits up to 5 seconds for an in-flight send, then sets a 5-second linger so
                // queued data can still be sent during Close.
                sendDone.WaitOne(5000);
                LingerOption lingerOption = new LingerOption(true, 5);
                this.tcpClient.LingerState = lingerOption;
                if (this.tcpClient.Connected)
                {
                    this.tcpClient.Shutdown(SocketShutdown.Both);
                }
                this.tcpClient.Close();
            }

            this.messageQueue.Clear();
            // After Dispose, MessageQueue returns null.
            this.messageQueue = null;
        }

        /// <summary>
        /// Only the first Length bytes of Data are valid.
        /// </summary>
        public class Message
        {
            public byte[] Data;
            public int Length;
        }
    }
}
