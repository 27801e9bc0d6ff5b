/*
 * Registers this machine's presentation shell with a room server and then keeps a TCP signalling
 * session open with it. GetServerVerificationInfo loads or creates a machine key in the registry
 * and makes sure the user is logged in. Three chained HTTP requests then fetch the shell id, the
 * controller id and the connection info, with each callback starting the next request. The last
 * callback calls PPTShellRegister, which connects the SocketClient and sends PREG. Outgoing
 * messages become a protobuf CommonProtocol behind a 4-byte big-endian length. Incoming chunks
 * queued on socket threads are drained every frame in Update and dispatched by command id, which
 * updates the shared registration, controller and heartbeat flags and starts or stops the
 * heartbeat coroutine.
 */
using System;
using System.Text;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using LitJson;
using Newtonsoft.Json;
using BestHTTP;
using TempAPPCommon;
using Newtonsoft.Json.Linq;
using System.IO;


namespace JaldaRex
{
    /// <summary>
    /// A Unity singleton component, so Awake, Update and OnDestroy drive its lifetime: Awake
    /// creates the socket client, Update pumps received messages on the main thread, and OnDestroy
    /// unregisters and closes the socket.
    /// </summary>
    public class RoomServerManager : MonoSingletonBase<RoomServerManager>
    {
        /// <summary>
        /// RoomServer的服务请求类型
        /// </summary>
        public enum RoomServerCommand
        {
            CREG,       //Controller注册，Controller->Server
            CREGRES,    //Controller反馈PPTShell注册结果，Controller->Server
            CUNREG,     //Controller注销，Controller->Server
            CUNREGRES,  //Controller反馈PPTShell注销结果，server->Controller
            PREG,       //PPTShell注册，PPTShell->Server
            PREGRES,    //Server响应PPTShell注册结果，Server->PPTShell
            PUNREG,     //PPTShell注销，PPTShell->Server
            PUNREGRES,  //Server响应PPTShell注销结果，Server->PPTShell
            CTSF,       //Controller发送文件Msg概要数据到Server，Controller->Server
            CTBC,       //Controller发送文件的二进制数据到Server，Controller->Server
            CTSFACK,    //Server发给Controll对CTBC的响应，Server->Controller
            PTSF,       //Server发送文件Msg概要数据到PPTShell，Server->PPTShell
            PTBC,       //Server发送文件二进制数据到PPTShell，Server->PPTShell
            PTSFACK,    //PPTShell发给Server对PTBC的响应，PPTShell->Server
            CST,        //Controller发送自己的状态给Server，Controller->Server
            PST,        //Server发送Controller状态到给PPTShell，Serevr->PPTShell
            HRT,        //HeartBeat请求消息，双向
            HRT_ACK     //HeartBeat响应消息，双向
        }
        /// <summary>
        /// 请求服务发送数据的结构体
        /// </summary>
        public class SendDataHeaderInfo
        {
            public RoomServerCommand command;
            public string pptID;
            public uint pptShellType;
            public string controllerID;
            public uint controllerType;
            /// <summary>
            /// For CTSF this is the payload placed in ControllerTransfer.Data. For CTSFACK it must
            /// hold at least 4 bytes, because CreateBufData reads an Int32 error code from offset
            /// 0.
            /// </summary>
            public byte[] dataContent;
            public uint msgSeqID;       //与之对应的请求消息序列号
        }

        /// <summary>
        /// The default value is passed to HostConfig.RoomManagerHost in Awake, and the result
        /// serves as the host of every REST request and of the reachability test URL.
        /// </summary>
        private string roomServerHost = "ppt-roommanager.example";
        private string serverUrl_Debug = "http://ppt-webuploader-debug.example/#/?ppt_shell_id={0}";
        /// <summary>
        /// The {0} placeholder is filled with the shell id in OnPPTIDCallback to produce
        /// textForEncoding.
        /// </summary>
        private string serverUrl = "http://ppt-webuploader.example/#/?ppt_shell_id={0}";

        /// <summary>
        /// Persisted under the current user's registry key, so every run on the same machine sends
        /// the same key in both POST bodies.
        /// </summary>
        private string machine_key = "";

        private string pptShellId = string.Empty;
        /// <summary>
        /// Between GetControllerID and OnControllerIDCallback this holds the request path, not an
        /// id; the callback replaces it with the controller_id value from the response.
        /// </summary>
        private string controllerId = string.Empty;

        /// <summary>
        /// Stays null until OnConnectionInfoCallback fills it; PPTShellRegister does nothing while
        /// it is null, and the PREG body reads its secure code.
        /// </summary>
        private RoomConnectionInfo connInfo = null;

        //RoomServer信令是否注册成功
        private bool isPPTShellRegister = false;
        //Controller端是否连接上
        private bool isConnectController = false;
        //是否收到HRT_ACK
        private bool isReceiverHRTAck = false;
        //标志是否有收到心跳信息（心跳消息）
        private bool isHRT = false;
        //消息序列码:Controller请求PPTShell发送文件，这个值是自增的
        private uint msgSeqID = 0;
        /// <summary>
        /// Only the heartbeat and heartbeat-ack headers read this value, for both the shell type
        /// and the controller type.
        /// </summary>
        private uint type = 2u;     //1表示控制端，2表示PPT客户端
        /// <summary>
        /// Created once, on the first successful registration result; later successful results call
        /// Start on this same task instead of creating a second heartbeat loop.
        /// </summary>
        private Task taskSendHRT = null;
        //发送PPT播放清单的URI
        public string textForEncoding = string.Empty;
        //PPTShell注册失败的错误信息，若成功没有错误，则为String.Empty
        public string pptShellRegisterErrorMsg = string.Empty;

        /// <summary>
        /// 事件：PPTShell注册到RoomServer上成功，供上层调用
        /// </summary>
        /// <param name="textForEncoding"></param>
        public delegate void OnPPTShellRegisterSuccuss(string textForEncoding);//PPTShell播放清单的URI
        /// <summary>
        /// Raised from ParseReceiveData only when the registration result code is 0x01, passing the
        /// URL built from the shell id.
        /// </summary>
        public event OnPPTShellRegisterSuccuss onPPTShellRegisterSuccuss;

        /// <summary>
        /// 事件：PPTShell注销到RoomServer上成功（PPTShell退出或者断网），供上层调用
        /// </summary>
        public delegate void OnPPTShellUnRegisterSuccuss();
        public event OnPPTShellUnRegisterSuccuss onPPTShellUnRegisterSuccuss;

        /// <summary>
        /// 事件：Cotroller注册到RoomServer上成功，供上层调用
        /// </summary>
        /// <param name="serialized"></param>
        /// <param name="controllerRegMsg"></param>
        public delegate void OnControllerRegisterSuccess(bool serialized, ControllerRegister controllerRegMsg);
        /// <summary>
        /// Raised for every 0x10 message, even when the body fails to parse; in that case
        /// serialized is false and the message argument is the default value.
        /// </summary>
        public event OnControllerRegisterSuccess onControllerRegisterSuccess;

        /// <summary>
        /// 事件：Controlle端断开连接 (若连接不上，控制端显示连接失败，若连上了，则会调用此方法)
        /// </summary>
        public delegate void OnControllerDisconnect();
        /// <summary>
        /// Raised only when status 0x01 arrives while isConnectController is still true, so a
        /// disconnect already reported through ControllerDisconnect does not fire it.
        /// </summary>
        public event OnControllerDisconnect onControllerDisconnect;
        /// <summary>
        /// 事件:通知PPTShell加载Dentry
        /// </summary>
        public delegate void OnTransferDentryIdData(string dentryId);
        /// <summary>
        /// Receives the UTF-8 text of a CTSF payload that parsed successfully, after the ack has
        /// been queued for sending.
        /// </summary>
        public event OnTransferDentryIdData onTransferDentryIdData;
        /// <summary>
        /// PPTShell是否注册上服务器
        /// </summary>
        public bool IsPPTShellRegister
        {
            get
            {
                return this.isPPTShellRegister;
            }
        }
        /// <summary>
        /// Controller是否与RoomServer连上
        /// </summary>
        public bool IsConnectController
        {
            get
            {
                return this.isConnectController;
            }
        }

        private IPAddress ip;
        private SocketClient socketClient;

        private void Awake()
        {
            // Created here so that Update and OnDestroy can rely on a non-null client; the socket
            // itself is opened later, in PPTShellRegister.
            socketClient = new SocketClient();
            roomServerHost = HostConfig.RoomManagerHost(roomServerHost);
            // The reachability check used by SendHRT targets this same room-manager host.
            NetworkConnTest.Url = "http://" + roomServerHost + "/";
        }

        void Update()
        {
            // Runs once per frame, so every handler and event triggered by a received message runs
            // on Unity's main thread.
            UpdateReceiveMessage();
        }

        private void OnDestroy()
        {
            // PUNREG is sent whether or not registration succeeded. Dispose then waits up to 5
            // seconds for the pending send to finish before it shuts the socket, which gives the
            // unregister message a chance to leave.
            if (socketClient != null)
            {
                SendDataHeaderInfo header = new SendDataHeaderInfo();
                header.command = RoomServerCommand.PUNREG;
                header.pptID = pptShellId;
                header.pptShellType = 2;
                header.controllerID = controllerId;
                header.controllerType = 2;
                this.SendData(header);
                socketClient.Dispose();
            }
        }
        //PC端房间服务器验证信息 Step1
        public void GetServerVerificationInfo()
        {
            // Step 1 reuses the stored machine key when there is one. Otherwise it generates a new
            // key with GenerateCheckCode(64) and writes it back, so later runs reuse that key.
            machine_key = RegeditTool.GetRegisterValue(@"SOFTWARE\DefaultCompany\3DPPT", "Machine_Key", RegeditTool.RegistryKeyRoot.CurrentUser);
            if (string.IsNullOrEmpty(machine_key))
            {
                machine_key = MathMethods.GenerateCheckCode(64);
                RegeditTool.CreateRegisterKey("Machine_Key", machine_key, @"SOFTWARE\DefaultCompany\3DPPT", RegeditTool.RegistryKeyRoot.CurrentUser);
            }

            // When the user is not logged in, the chain resumes from the login-complete handler
            // instead of continuing directly; either way it proceeds to
            // GetPCPlatformVerificationInfo with the same key.
            if (!LoginModule.Instance.isLogin)
            {
                LoginModule.Instance.onLoginComplete += () =>
                {
                    GetPCPlatformVerificationInfo(machine_key);
                };
                LoginModule.Instance.CLogin("<LOGIN_ACCOUNT>", "<LOGIN_PASSWORD_HASH>");
            }
            else
            {
                GetPCPlatformVerificationInfo(machine_key);
            }

        }

        //PC端房间服务器验证信息 Step2
        private void GetPCPlatformVerificationInfo(string pc_machine_key)
        {
            GetPPTShellID(pc_machine_key);
        }
        //PC端房间服务器验证信息 Step3
        private void GetPPTShellID(string machine_key)
        {
            // Builds the one-field JSON body {"machine_key": key}; the doubled braces are
            // string.Format escapes for literal braces.
            string httpPostData = string.Format(@"{{""machine_key"":""{0}""}}", machine_key);
            string url = "/v0.1/c/pptshells";
            // The POST response goes to OnPPTIDCallback, which starts the next request in the
            // chain.
            NetworkRequest request = new NetworkRequest(this.roomServerHost, url, OnPPTIDCallback, BestHTTP.HTTPMethods.Post);
            request.data = httpPostData;
            request.Headers.Add("orgname", "ORG_ESP_APP_PROD");
            request.AddLoginHeader();
            request.Connect();
        }
        //PC端房间服务器验证信息 Step4
        private void OnPPTIDCallback(HTTPResponse response, params object[] args)
        {
            string result = response.DataAsText;
            // A body that is not a JSON object, or one without ppt_shell_id, throws here and the
            // registration chain stops at this step.
            JToken json = JToken.Parse(result);
            pptShellId = ((JObject)json)["ppt_shell_id"].ToString();
            textForEncoding = string.Format(serverUrl, pptShellId);
            // Passes the machine_key field instead of a parameter; it was set in step 1 before any
            // request was sent.
            GetControllerID(machine_key, pptShellId);
        }
        //PC端房间服务器验证信息 Step5
        private void GetControllerID(string machine_key, string pptShellId)
        {
            // The controller endpoint is nested under the shell id obtained in step 4.
            controllerId = string.Format("/v0.1/c/pptshells/{0}/controller", pptShellId);
            string httpPostData = string.Format(@"{{""machine_key"":""{0}""}}", machine_key);
            NetworkRequest request = new NetworkRequest(this.roomServerHost,
                                                        controllerId,
                                                        OnControllerIDCallback,
                                                        BestHTTP.HTTPMethods.Post);
            request.data = httpPostData;
            request.Headers.Add("orgname", "ORG_ESP_APP_PROD");
            request.AddLoginHeader();
            request.Connect();
        }

        //PC端房间服务器验证信息 Step6
        private void OnControllerIDCallback(HTTPResponse response, params object[] args)
        {
            string result = response.DataAsText;
            // This response is parsed with LitJson rather than Newtonsoft, and the controller_id
            // value replaces the request path held in controllerId.
            LitJson.JsonData json = LitJson.JsonMapper.ToObject(result);
            controllerId = json["controller_id"].ToString();
            GetConnectionInfo(pptShellId);
        }
        //PC端房间服务器验证信息 Step7
        private void GetConnectionInfo(string pptShellId)
        {
            // A GET request whose response provides the TCP endpoint and secure code needed for
            // socket registration.
            string url = string.Format("/v0.1/c/pptshells/{0}/connection", pptShellId);
            NetworkRequest request = new NetworkRequest(this.roomServerHost,
                                                        url,
                                                        OnConnectionInfoCallback,
                                                        BestHTTP.HTTPMethods.Get
                                                        );
            request.AddLoginHeader();
            request.Headers.Add("orgname", "ORG_ESP_APP_PROD");
            request.Connect();
        }

        //PC端房间服务器验证信息 Step8
        private void OnConnectionInfoCallback(HTTPResponse response, params object[] args)
        {
            string result = response.DataAsText;
            JToken json = JToken.Parse(result);
            // All four values are stored as strings; SocketClient later parses the ip with
            // IPAddress.Parse and the port with int.Parse.
            connInfo = new RoomConnectionInfo();
            connInfo.domain = ((JObject)json)["domain"].ToString();
            connInfo.ip = ((JObject)json)["ip"].ToString();
            connInfo.port = ((JObject)json)["port"].ToString();
            connInfo.secureCode = ((JObject)json)["secure_code"].ToString();
            // The end of the HTTP chain; from here on, registration continues over the TCP socket.
            this.PPTShellRegister();
        }

        #region 消息传输
        public void PPTShellRegister()
        {
            // Returns early when connection info is missing or registration already succeeded, so
            // a repeated call cannot open a second socket while registered.
            if (connInfo == null || this.isPPTShellRegister)
            {
                return;
            }
            socketClient.connectCompleteCallback = () =>
            {
                // Built inside the connect callback, so PREG is sent only after EndConnect
                // succeeds and before the receive loop starts.
                SendDataHeaderInfo headerInfo = new SendDataHeaderInfo();
                headerInfo.command = RoomServerCommand.PREG;
                headerInfo.pptID = pptShellId;
                headerInfo.pptShellType = 2;        //PPTShell和Controller在同一台机器上写在静态目录中
                headerInfo.controllerID = controllerId;
                headerInfo.controllerType = 2;      //PPTShell和Controller在同一台机器上写在静态目录中

                this.SendData(headerInfo);
            };
            // connected on a pool thread, which calls the callback: set before connecting
            socketClient.AsynConnect(connInfo);
        }

        public void PPTShellUnRegister()
        {
            // Does nothing when unregistered. Sending PUNREG does not clear the flag: only a 0x23
            // reply with result code 1 does that.
            if (this.isPPTShellRegister)
            {
                SendDataHeaderInfo headerInfo = new SendDataHeaderInfo();
                headerInfo.command = RoomServerCommand.PUNREG;
                headerInfo.pptID = pptShellId;
                headerInfo.pptShellType = 2;        //PPTShell和Controller在同一台机器上写在静态目录中
                headerInfo.controllerID = controllerId;
                headerInfo.controllerType = 2;      //PPTShell和Controller在同一台机器上写在静态目录中

                this.SendData(headerInfo);
            }
        }
        /// <summary>
        /// PPTShell收到描述文件，透传
        /// </summary>
        /// <param name="data"></param>
        public void PPTShellReceiverTransferData(byte[] data)
        {
            // The whole array is decoded, so the caller must pass exactly the transferred bytes,
            // which is ControllerTransfer.Data.
            string dentryId = Encoding.UTF8.GetString(data, 0, data.Length);
            if (this.onTransferDentryIdData != null)
            {
                this.onTransferDentryIdData(dentryId);
            }
        }

        /// <summary>
        /// 发送心跳消息
        /// </summary>
        /// <returns></returns>
        private IEnumerator SendHRT()
        {
            // Each cycle waits 60 seconds, checks reachability, sends HRT, and then waits 3
            // seconds for ParseReceiveData to set isReceiverHRTAck. For example, an ack missing
            // from the first cycle is noticed about 63 seconds after the start, and
            // re-verification begins about 66 seconds after the start.
            while (true)
            {
                if (isPPTShellRegister)
                {
                    yield return new UnityEngine.WaitForSeconds(60f);

                    //检查PPT外网能否访问
                    if (!NetworkConnTest.CheckServeStatus())
                    {
                        // When the server cannot be reached, the heartbeat task is stopped, and
                        // continue returns to the top of the loop.
                        StopSendHRT();
                        continue;
                    }
                    SendDataHeaderInfo headerInfo = new SendDataHeaderInfo();
                    headerInfo.command = RoomServerCommand.HRT;
                    headerInfo.pptID = pptShellId;
                    headerInfo.pptShellType = this.type;
                    headerInfo.controllerID = controllerId;
                    headerInfo.controllerType = this.type;
                    this.SendData(headerInfo);

                    yield return new UnityEngine.WaitForSeconds(3);
                    if (this.isReceiverHRTAck)
                    {
                        // The flag is cleared so that the next cycle counts only an ack that
                        // arrives after its own HRT.
                        this.isReceiverHRTAck = false;
                    }
                    else
                    {
                        // After a missing ack, the coroutine asks to unregister and waits 3
                        // seconds. If the flag is still set after that, it stays registered; if
                        // not, it reruns the whole verification chain starting at step 1.
                        this.PPTShellUnRegister();
                        //发送心跳没有接受到，则尝试再次注册
                        yield return new UnityEngine.WaitForSeconds(3);
                        if (!isPPTShellRegister)
                        {
                            GetServerVerificationInfo();
                        }
                    }
                }
            }
        }

        public void StopSendHRT()
        {
            // Has no effect before the first successful registration. The task object is kept, so
            // a later 0x21 success can restart it.
            if (this.taskSendHRT != null)
            {
                this.taskSendHRT.Stop();
            }
        }

        private void SendData(SendDataHeaderInfo headerInfo)
        {
            byte[] data = this.CreateSendDataContent(headerInfo);
            // AsynSend drops the frame when the socket is not connected, although the frame is
            // still built and msgSeqID still advances.
            socketClient.AsynSend(data);
        }

        private byte[] CreateSendDataContent(SendDataHeaderInfo headerInfo)
        {
            uint commandID;
            // 创建公共的CommonProtocol
            CommonProtocol commonProtocol = new CommonProtocol();
            // The body is created first, because CreateBufData also produces the command id that
            // the common header needs.
            commonProtocol.Data = CreateBufData(headerInfo, out commandID);
            commonProtocol.CommHeader = this.CreateCommonHeader(headerInfo, commandID);
            commonProtocol.PPTHeader = this.CreatePPTHeader(headerInfo);
            byte[] commonData = ProtobufHelper.Serialize<CommonProtocol>(commonProtocol);

            //序列化，最终发送的数据流
            byte[] LengthByte = Int2Bytes(commonData.Length);
            byte[] data = new byte[4 + commonData.Length];
            // Int2Bytes always returns 4 bytes, so the copy offset is 0.
            LengthByte.CopyTo(data, 4 - LengthByte.Length);
            commonData.CopyTo(data, 4);

            return data;
        }

        private CommonProtocol.PPTCommonHeader CreatePPTHeader(SendDataHeaderInfo headerInfo)
        {
            CommonProtocol.PPTCommonHeader pptHeader = new CommonProtocol.PPTCommonHeader();
            pptHeader.PPTShellId = headerInfo.pptID;
            // The shell type is fixed at 2 here, whatever value headerInfo.pptShellType holds.
            pptHeader.PPTShellType = 2;
            pptHeader.ControllerId = headerInfo.controllerID;
            pptHeader.ControllerType = headerInfo.controllerType;
            return pptHeader;
        }

        private CommonProtocol.CommonHeader CreateCommonHeader(SendDataHeaderInfo headerInfo, uint commandID)
        {
            CommonProtocol.CommonHeader commHeader = new CommonProtocol.CommonHeader();
            commHeader.CommandId = commandID;
            commHeader.Version = 3;
            commHeader.FromUid = "";
            commHeader.BizType = 0;

            //请求消息时，这个值包含在头部信息commonHeader.SeqId中;
            //消息响应时，这个值包含在Body中的Data的messageSequenceId中
            switch (headerInfo.command)
            {
                case RoomServerCommand.CREG:
                case RoomServerCommand.CREGRES:
                case RoomServerCommand.CUNREG:
                case RoomServerCommand.CUNREGRES:
                case RoomServerCommand.PREG:
                case RoomServerCommand.PREGRES:
                case RoomServerCommand.PUNREG:
                case RoomServerCommand.PUNREGRES:
                case RoomServerCommand.CTSF:
                case RoomServerCommand.CTBC:
                case RoomServerCommand.PTSF:
                case RoomServerCommand.PTBC:
                case RoomServerCommand.CST:
                case RoomServerCommand.PST:
                case RoomServerCommand.HRT:
                    // Messages that start an exchange carry this instance's running counter.
                    commHeader.SeqId = this.msgSeqID;
                    break;
                case RoomServerCommand.CTSFACK:
                case RoomServerCommand.PTSFACK:
                case RoomServerCommand.HRT_ACK:
                    // Acks echo the sequence id of the message they answer, copied from the
                    // received header in ParseReceiveData.
                    commHeader.SeqId = headerInfo.msgSeqID;
                    break;
            }
            // The counter advances for every frame built, acks included. For example, if PREG goes
            // out with 0 and an HRT_ACK is built next, the following HRT carries 2.
            this.msgSeqID++;
            return commHeader;
        }

        private byte[] CreateBufData(SendDataHeaderInfo headerInfo, out uint commandID)
        {
            // Commands that have no body case leave this as an empty array, so their frame carries
            // only headers.
            byte[] bufData = new byte[0];
            commandID = 0xff;
            switch (headerInfo.command)
            {
                case RoomServerCommand.CREG:
                    ControllerRegister controllerRegMsg = new ControllerRegister();
                    controllerRegMsg.SecureCode = "";
                    controllerRegMsg.UserName = LoginModule.Instance.GetUsername();
                    controllerRegMsg.Password = LoginModule.Instance.GetPassword();
                    controllerRegMsg.AccessToken = LoginModule.Instance.GetAccessToken();
                    controllerRegMsg.Nonce = MathMethods.GetNonce();
                    // The MAC is computed from the login MAC key, the login host, the token path,
                    // this message's nonce and the POST method.
                    controllerRegMsg.Mac = MathMethods.EncryptMac(LoginModule.Instance.GetMackey(), LoginModule.Instance.login_prefix_host, "/v0.93/tokens", controllerRegMsg.Nonce, "POST");
                    bufData = ProtobufHelper.Serialize<ControllerRegister>(controllerRegMsg);
                    commandID = 0x10;
                    break;
                case RoomServerCommand.CREGRES:
                    ControllerRegisterResult controllerRegResult = new ControllerRegisterResult();
                    controllerRegResult.ResultCode = 1;
                    bufData = ProtobufHelper.Serialize<ControllerRegisterResult>(controllerRegResult);
                    commandID = 0x11;
                    break;
                case RoomServerCommand.CUNREG:
                    commandID = 0x12;
                    break;
                case RoomServerCommand.CUNREGRES:
                    commandID = 0x13;
                    break;
                case RoomServerCommand.PREG:
                    PPTShellRegister pptShellRegMsg = new PPTShellRegister();
                    // connInfo is non-null here, because PREG is only sent from the connect
                    // callback that PPTShellRegister installs after its null check.
                    pptShellRegMsg.SecureCode = connInfo.secureCode;
                    pptShellRegMsg.UserName = LoginModule.Instance.GetUsername();
                    pptShellRegMsg.Password = LoginModule.Instance.GetPassword();
                    pptShellRegMsg.AccessToken = LoginModule.Instance.GetAccessToken();
                    pptShellRegMsg.Nonce = MathMethods.GetNonce();
                    pptShellRegMsg.Mac = MathMethods.EncryptMac(LoginModule.Instance.GetMackey(), LoginModule.Instance.login_prefix_host, "/v0.93/tokens", pptShellRegMsg.Nonce, "POST");
                    bufData = ProtobufHelper.Serialize<PPTShellRegister>(pptShellRegMsg);
                    commandID = 0x20;
                    break;
                case RoomServerCommand.PREGRES:
                    commandID = 0x21;
                    break;
                case RoomServerCommand.PUNREG:
                    commandID = 0x22;
                    break;
                case RoomServerCommand.PUNREGRES:
                    commandID = 0x23;
                    break;
                case RoomServerCommand.CTSF:
                    ControllerTransfer controllerTransferMsg = new ControllerTransfer();
                    controllerTransferMsg.Encrypt = 1;
                    controllerTransferMsg.Data = headerInfo.dataContent;
                    controllerTransferMsg.EventId = 0x01;       //0x01：表示传输PPT播放文件Dentry_Id
                    bufData = ProtobufHelper.Serialize<ControllerTransfer>(controllerTransferMsg);
                    commandID = 0x30;
                    break;
                case RoomServerCommand.CTBC:
                    commandID = 0x131;
                    break;
                case RoomServerCommand.CTSFACK:
                    ControllerTransferAck controllerTransferAckMsg = new ControllerTransferAck();
                    // The error code is read back with BitConverter, matching the
                    // BitConverter.GetBytes call in the 0x30 handler, so the byte order is the
                    // same on both sides.
                    controllerTransferAckMsg.ErrorCode = (uint)(BitConverter.ToInt32(headerInfo.dataContent, 0));
                    bufData = ProtobufHelper.Serialize<ControllerTransferAck>(controllerTransferAckMsg);
                    // The transfer acks use the request id with the top bit set, for example 0x30
                    // | 0x80000000 for CTSF. The heartbeat ack instead uses 0x100000FF.
                    commandID = 0x80000030;
                    break;
                case RoomServerCommand.PTSF:
                    commandID = 0x31;
                    break;
                case RoomServerCommand.PTBC:
                    commandID = 0x132;
                    break;
                case RoomServerCommand.PTSFACK:
                    commandID = 0x80000031;
                    break;
                case RoomServerCommand.CST:
                    commandID = 0x50;
                    break;
                case RoomServerCommand.PST:
                    commandID = 0x51;
                    break;
                case RoomServerCommand.HRT:
                    commandID = 0xff;
                    break;
                case RoomServerCommand.HRT_ACK:
                    commandID = 0x100000FF;
                    break;
            }
            return bufData;
        }
        #endregion

        #region 信令接收消息的处理
        private static byte[] result = new byte[1024];
        /// <summary>
        /// Locks the same queue object that SocketClient.ReceiveData locks while enqueuing, so the
        /// two threads never touch the queue at once. Handlers run while the lock is held.
        /// </summary>
        private void UpdateReceiveMessage()
        {
            if (this.socketClient != null)
            {
                //接受网络信息，并处理
                lock (this.socketClient.MessageQueue)
                {
                    while (this.socketClient.MessageQueue.Count != 0)
                    {
                        SocketClient.Message message = this.socketClient.MessageQueue.Dequeue();
                        // Each message is one completed receive of at most 4096 bytes.
                        // ParseReceiveData skips its first 4 bytes without reading them and parses
                        // the rest as one frame.
                        ParseReceiveData(message.Data, message.Length);
                    }
                }
            }
        }

        private void ParseReceiveData(byte[] data, int dataLength)
        {
            // Rejects chunks too short to contain the length prefix and lengths that go beyond the
            // buffer.
            if (data == null || dataLength < 4 || dataLength > data.Length)
            {
                UnityEngine.Debug.Log("##Mingzhe UnityLog## 接收数据长度异常: " + dataLength);
                return;
            }
            byte[] dataMessage = new byte[dataLength - 4];
            Buffer.BlockCopy(data, 4, dataMessage, 0, dataLength - 4);
            CommonProtocol commonProtocol;
            bool serialized = DeSerialize<CommonProtocol>(dataMessage, out commonProtocol);
            // DeSerialize returns the default value on failure, so a null result means the frame
            // could not be parsed.
            if (commonProtocol == null)
            {
                UnityEngine.Debug.Log("##Mingzhe UnityLog## commonProtocol序列化失败");
                return;
            }
            SendDataHeaderInfo headerInfo = new SendDataHeaderInfo();
            // Command ids not listed here are ignored without a reply.
            switch (commonProtocol.CommHeader.CommandId)
            {
                // A controller registration is answered with CREGRES, and the controller is marked
                // connected only when its body parsed.
                case 0x10:
                    ControllerRegister controllerReg;
                    serialized = DeSerialize<ControllerRegister>(commonProtocol.Data, out controllerReg);
                    if (serialized)
                    {
                        headerInfo.command = RoomServerCommand.CREGRES;
                        headerInfo.pptID = commonProtocol.PPTHeader.PPTShellId;
                        headerInfo.pptShellType = 2;        //PPTShell和Controller在同一台机器上写在静态目录中
                        headerInfo.controllerID = commonProtocol.PPTHeader.ControllerId;
                        headerInfo.controllerType = commonProtocol.PPTHeader.ControllerType;
                        this.isConnectController = true;
                        this.SendData(headerInfo);
                    }
                    if (this.onControllerRegisterSuccess != null)
                    {
                        this.onControllerRegisterSuccess(serialized, controllerReg);
                    }
                    break;
                // The registration result decides whether the heartbeat loop runs and whether the
                // register-success event fires.
                case 0x21:
                    PPTShellRegisterResult pptShellRegResult;
                    serialized = DeSerialize<PPTShellRegisterResult>(commonProtocol.Data, out pptShellRegResult);

                    if (serialized)
                    {
                        this.ParsePPTShellRegCode(pptShellRegResult.ResultCode);
                        if (this.isPPTShellRegister)
                        {
                            if (this.taskSendHRT == null)
                            {
                                taskSendHRT = Task.CreateTask(this.SendHRT(), true);

                            }
                            else
                            {
                                this.taskSendHRT.Start();
                            }

                            if (onPPTShellRegisterSuccuss != null)
                            {
                                onPPTShellRegisterSuccuss(textForEncoding);
                            }

                        }
                        else
                        {
                            // On any result other than 0x01, the upload URL is cleared so that
                            // callers do not use it.
                            textForEncoding = string.Empty;
                            isPPTShellRegister = false;
                        }
                    }
                    else
                    {
                        UnityEngine.Debug.Log("##Mingzhe UnityLog## PPTShell注册消息反序列化异常");
                    }
                    break;
                case 0x23:
                    PPTShellUnRegisterResultModule.PPTShellUnRegisterResult pptShellUnRegResult;
                    serialized = DeSerialize<PPTShellUnRegisterResultModule.PPTShellUnRegisterResult>(commonProtocol.Data, out pptShellUnRegResult);

                    if (serialized)
                    {
                        this.ParsePPTShellUnRegCode(pptShellUnRegResult.ResultCode);
                        if (!this.isPPTShellRegister)
                        {
                            // A successful unregister result stops the heartbeat before the
                            // unregister event is raised.
                            this.taskSendHRT.Stop();
                            if (onPPTShellUnRegisterSuccuss != null)
                            {
                                onPPTShellUnRegisterSuccuss();
                            }
                        }
                    }
                    else
                    {
                        UnityEngine.Debug.Log("##Mingzhe UnityLog## PPTShell注销消息反序列化异常");
                    }
                    break;
                case 0x30:
                    UnityEngine.Debug.Log("##Mingzhe UnityLog## 接收--CTSF");
                    ControllerTransfer controllerTransferMgs;
                    serialized = DeSerialize<ControllerTransfer>(commonProtocol.Data, out controllerTransferMgs);
                    // The ack uses 1 for a transfer body that parsed and 2 for one that did not.
                    // It is sent as 4 bytes and echoes the sequence id of the request.
                    int errorCode = -1;
                    if (serialized)
                    {
                        errorCode = 1;      //描述文件内存流接受成功
                    }
                    else
                    {
                        errorCode = 2;      //描述文件内存流接受失败
                        UnityEngine.Debug.Log("##Mingzhe UnityLog## Controller传输消息反序列化异常，接收失败");
                    }
                    headerInfo.command = RoomServerCommand.CTSFACK;
                    headerInfo.pptID = commonProtocol.PPTHeader.PPTShellId;
                    headerInfo.pptShellType = 2;        //PPTShell和Controller在同一台机器上写在静态目录中
                    headerInfo.controllerID = commonProtocol.PPTHeader.ControllerId;
                    headerInfo.controllerType = commonProtocol.PPTHeader.ControllerType;
                    headerInfo.dataContent = BitConverter.GetBytes(errorCode);
                    headerInfo.msgSeqID = commonProtocol.CommHeader.SeqId;
                    this.SendData(headerInfo);

                    // The payload is passed on only after the ack has been queued, and only when
                    // the transfer body parsed.
                    if (errorCode == 1)
                    {
                        this.PPTShellReceiverTransferData(controllerTransferMgs.Data);
                    }
                    break;
                case 0x50:
                    ControllerStatusModule.ControllerStatus controllerStatusMsg;
                    serialized = DeSerialize<ControllerStatusModule.ControllerStatus>(commonProtocol.Data, out controllerStatusMsg);
                    if (serialized)
                    {
                        // Only status 0x01 changes any state; the other codes are accepted and
                        // ignored.
                        this.ParseControllerStatusCode(controllerStatusMsg.StatusCode);
                    }
                    else
                    {
                        UnityEngine.Debug.Log("##Mingzhe UnityLog## Controller状态消息反序列化异常");
                    }
                    break;
                case 0xff:
                    // A heartbeat from the other side is answered at once with HRT_ACK, carrying
                    // the sequence id it arrived with.
                    headerInfo.command = RoomServerCommand.HRT_ACK;
                    headerInfo.pptID = this.pptShellId;
                    headerInfo.pptShellType = this.type;
                    headerInfo.controllerID = this.controllerId;
                    headerInfo.controllerType = this.type;
                    headerInfo.msgSeqID = commonProtocol.CommHeader.SeqId;
                    this.SendData(headerInfo);
                    this.isHRT = true;
                    break;
                case 0x100000FF:
                    // SendHRT reads and clears this flag 3 seconds after each HRT it sends.
                    this.isReceiverHRTAck = true;
                    break;
            }
        }

        /// <summary>
        /// 解析Controller发送过来的状态消息。
        /// </summary>
        /// <param name="statusCode"></param>
        private void ParseControllerStatusCode(uint statusCode)
        {
            switch (statusCode)
            {
                case 0x01:      //Controller已经断开连接
                    //上层的控制端是否调用ControllerDisconnect告诉服务器器Controller断开啦，避免调用两次
                    if (this.isConnectController && this.onControllerDisconnect != null)
                    {
                        this.onControllerDisconnect();
                    }
                    this.isConnectController = false;
                    break;
                case 0x02:      //Controller正在播放
                    break;
                case 0x03:      //Controller暂停播放
                    break;
                case 0x04:      //Controller正确传输结束
                    break;
            }
        }

        /// <summary>
        /// 解析服务器返回的PPTShell注册结果码（为功能日志和debug分析问题用）
        /// </summary>
        /// <param name="resultCode"></param>
        private void ParsePPTShellRegCode(uint resultCode)
        {
            // Codes 0x02 through 0x07 all clear the registration flag and set a readable error
            // message. An unknown code leaves both the flag and the message unchanged.
            switch (resultCode)
            {
                case 0x01:  //PPTShell注册成功
                    isPPTShellRegister = true;
                    pptShellRegisterErrorMsg = string.Empty;
                    break;
                case 0x02:  //PPTShell注册失败
                    isPPTShellRegister = false;
                    pptShellRegisterErrorMsg = "PPTShell注册失败";
                    break;
                case 0x03:  //未识别的PPTShell
                    isPPTShellRegister = false;
                    pptShellRegisterErrorMsg = "未识别的PPTShell";
                    break;
                case 0x04:  //PPTShell已注册
                    isPPTShellRegister = false;
                    pptShellRegisterErrorMsg = "PPTShell 已注册";
                    break;
                case 0x05:  //用户登录效验失败
                    isPPTShellRegister = false;
                    pptShellRegisterErrorMsg = "用户登录效验失败";
                    break;
                case 0x06:  //登陆效验参数异常
                    isPPTShellRegister = false;
                    pptShellRegisterErrorMsg = "登陆效验参数异常";
                    break;
                case 0x07:  //直播间信息效验失败
                    isPPTShellRegister = false;
                    pptShellRegisterErrorMsg = "直播间信息效验失败";
                    break;
            }
        }

        /// <summary>
        /// 解析服务器返回的PPTShell注销结果码（为功能日志和debug分析问题用)
        /// </summary>
        /// <param name="resultCode"></param>
        private void ParsePPTShellUnRegCode(uint resultCode)
        {
            // Only code 0x01 clears the registration flag; 0x02 and unknown codes leave it set.
            switch (resultCode)
            {
                case 0x01:  //PPTShell注销成功
                    isPPTShellRegister = false;
                    break;
                case 0x02:  //PPTShell注销失败
                    break;
            }
        }

        /// <summary>
        /// PC端断开网络
        /// </summary>
        public void PCDisConnectNet()
        {
            // Only local state changes here: nothing is sent to the server and the socket is left
            // as it is.
            this.isPPTShellRegister = false;
            this.isConnectController = false;
            this.StopSendHRT();
        }

        public void ControllerDisconnect()
        {
            // Clearing the flag here means a later controller status 0x01 will not raise
            // onControllerDisconnect again.
            this.isConnectController = false;
        }
        #endregion


        #region 对消息的序列化工具集合
        /// <summary>
        /// int总共占用4个字节，对应Bytes的数组长度为4
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private byte[] Int2Bytes(int value)
        {
            // Big-endian order, most significant byte first. For example, 300 becomes 00 00 01 2C.
            byte[] buffer = new byte[4];
            buffer[0] = (byte)((value >> 24) & 0xFF);
            buffer[1] = (byte)((value >> 16) & 0xFF);
            buffer[2] = (byte)((value >> 8) & 0xFF);
            buffer[3] = (byte)(value & 0xFF);

            return buffer;
        }

        private bool DeSerialize<T>(byte[] msg, out T result)
        {
            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    // The bytes are copied into a stream and rewound so that protobuf-net reads
                    // them from the start. A null array or malformed bytes end in the catch block,
                    // which logs the error and returns false with the default value.
                    ms.Write(msg, 0, msg.Length);
                    ms.Position = 0;

                    result = ProtoBuf.Serializer.Deserialize<T>(ms);
                    return true;
                }
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.Log("反序列化失败: " + e.ToString());
                result = default(T);
                return false;
            }
        }
        #endregion
    }
}
